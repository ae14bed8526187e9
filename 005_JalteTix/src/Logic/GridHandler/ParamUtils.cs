/*
 * Static helpers that turn grid parameter definitions into values and UI aids. Placeholders in a
 * string are replaced with form data for one row, optionally SQL-escaped, and easy-function
 * parameters use this to become a literal, a scalar SELECT result or resolved placeholder text.
 * Designer values use bracket and brace syntax: [a;b;...] lists value/description pairs or holds a
 * SELECT for valid values, and {SELECT ...} defines a choose-from-list query for a text field.
 */
using JalteTix.Logic.EasyFunction;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic.GridHandler
{
    internal class ParamUtils
    {

        private static void ResolvePlaceHolders(ref String input, int row, Form form)
        {
            ResolvePlaceHolders(ref input, row, form, false);
        }

        private static void ResolvePlaceHolders(ref String input, int row, Form form, bool sqlLiteralValues)
        {
            // Special placeholders are resolved in sb first. The list of regular placeholders is
            // taken from the original input, and every occurrence of each one is replaced with the
            // form value for the given row.
            StringBuilder sb = new StringBuilder(input);
            SpecialPlaceHolderParser.ResolveAll(sb);

            List<String> list = PlaceHolderParser.GetPlaceHolders(input);
            foreach (String s in list)
            {
                String val = FormDataHelper.GetFormData(form, row, s);
                if (sqlLiteralValues && val != null)
                {
                    // Doubling single quotes turns it's into it''s, so the value cannot end a SQL
                    // string literal early.
                    val = val.Replace("'", "''");
                }
                sb.Replace(s, val);
            }
            input = sb.ToString();
        }

        public static void ResolveEasyFunctionParameterValue(Form form, int row, GridConfig.EasyFunctionGridParameter parameter)
        {

            // When Parameter contains no placeholders, DesignValue is used: if it starts with
            // "SELECT " in any case it is resolved with quote escaping and run as a scalar query,
            // otherwise the resolved text becomes the value. When Parameter does contain
            // placeholders, Parameter itself is resolved and becomes the value.
            List<String> list = PlaceHolderParser.GetPlaceHolders(parameter.Parameter);
            if (list.Count == 0)
            {
                String designValue = parameter.DesignValue;
                bool isQuery = designValue.ToUpper().StartsWith("SELECT ");
                ResolvePlaceHolders(ref designValue, row, form, isQuery);

                if (isQuery)
                {
                    // Convert.ToString turns a null or DBNull result into an empty string.
                    parameter.Value = Convert.ToString(SQL.ExecuteScalar(designValue));
                }
                else
                {
                    parameter.Value = designValue;
                }
            }
            else
            {
                String key = parameter.Parameter;
                ResolvePlaceHolders(ref key, row, form);
                parameter.Value = key;
            }
        }

        public static String ResolveDesignerParameterValue(Form form, string designValue)
        {
            String result = String.Empty;
            // A brace value gives an empty result. [N;@N;Y;@Y] gives N and [Y;@Y;N;@N] gives Y,
            // which is the first pair's value; any other bracket value gives an empty string.
            // Anything else is returned unchanged.
            if (!designValue.StartsWith("{") || !designValue.EndsWith("}"))
            {
                if (designValue.StartsWith("[") && designValue.EndsWith("]"))
                {
                    if (designValue == "[N;@N;Y;@Y]")
                    {
                        return "N";
                    }
                    else if (designValue == "[Y;@Y;N;@N]")
                    {
                        return "Y";
                    }
                }
                else
                {

                    result = designValue;
                }
            }
            return result;
        }

        public static ValidValues CreateValidValues(String designValue)
        {
            ValidValues result = ValidValues.CreateNew();
            if (designValue.StartsWith("[") && designValue.EndsWith("]"))
            {
                // Strips the outer brackets. For a SELECT in any case, column 0 of each row
                // becomes the value and column 1, if present, the description; otherwise the value
                // is repeated. Query errors are logged, and the values read so far are returned.
                String data = designValue.Substring(1, designValue.Length - 2);
                if (data.ToUpper().StartsWith("SELECT"))
                {
                    try
                    {

                   
                    using (DbDataReader infoReader = SQL.ExecuteReader(data))
                    {
                        while (infoReader.Read())
                        {
                            if (infoReader.FieldCount > 0)
                            {
                                ValidValue validValue = ValidValue.CreateNew();
                                String val1 = infoReader[0].ToString();
                                String val2 = val1;
                                if (infoReader.FieldCount > 1)
                                {
                                    val2 = infoReader[1].ToString();
                                }
                                validValue.Value = val1;
                                validValue.Description = val2;
                                result.Add(validValue);
                            }
                        }
                    }
                    }
                    catch (Exception exc)
                    {
                        JalteTix.ModuleUtils.Log(exc);
                    }
                }
                else
                {
                    // Otherwise the items alternate value and description and are trimmed, and a
                    // trailing unpaired item is dropped. Example: [A;Alpha;B] yields one entry, A
                    // with Alpha.
                    String[] list = data.Split(';');
                    for (int i = 0; i < list.Length; i += 2)
                    {

                        if (i + 1 < list.Length)
                        {
                            String val = list[i];
                            String desc = list[i + 1];


                            ValidValue validValue = ValidValue.CreateNew();
                            validValue.Value = val.Trim();
                            validValue.Description = desc.Trim();
                            result.Add(validValue);
                        }
                    }
                }
            }
            return result;
        }

        public static void AddCFL(TextEdit txt, string designValue)
        {
            // Only brace values get a choose-from-list. The first column from
            // QueryUtils.GetQueryColumns becomes the key, and the key stays empty if that call
            // throws or finds no columns.
            if (designValue.StartsWith("{") && designValue.EndsWith("}"))
            {
                String dataSQL = designValue.Substring(1, designValue.Length - 2);
                String key = String.Empty;
                try
                {
                    List<String> columns = QueryUtils.GetQueryColumns(dataSQL);
                    if (columns != null && columns.Count > 0)
                    {
                        key = columns[0];
                    }
                }
                catch (Exception exc)
                {
                    JalteTix.ModuleUtils.Log(exc);
                }

                ChooseFromList chooseFromList = new ChooseFromList(new ChooseFromList.DefaultSQLQuery(dataSQL), key, true, true, txt);
            }
        }

        public static String GetDataTypeFromPlaceholder(String placeholder)
        {
            String dataType = String.Empty;
            // .0] is matched exactly, while .NUMBER] and .DATE] match in any case; anything else
            // gives an empty string. Example: [Price.number] yields N.
            if (placeholder.EndsWith(".0]"))
            {
                dataType = "0";
            }
            else if (placeholder.ToUpper().EndsWith(".NUMBER]"))
            {
                dataType = "N";
            }
            else if (placeholder.ToUpper().EndsWith(".DATE]"))
            {
                dataType = "D";
            }
            return dataType;
        }
    }
}
