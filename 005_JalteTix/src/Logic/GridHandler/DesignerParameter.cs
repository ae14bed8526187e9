/*
 * Loads a designer parameter definition by code, or by key and form type, and maps its one-letter
 * type code onto ParamType. A loaded parameter names an item, optionally inside a matrix, on a
 * form. ReadValue reads that item's current text as a string shaped by the type.
 * ConvertToEasyFunctionPlaceholder turns the same location into a placeholder string that the grid
 * write-back passes to the form-data writer. The key-and-form-type lookup finds a parameter code
 * through the join tables and then reuses the lookup by code, and every value placed inside a SQL
 * literal has its single quotes doubled first.
 */
using System;
using System.Data.Common;
using System.Linq;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic.GridHandler
{
    /// <summary>
    /// Helper class to handle Designer parameters
    /// </summary>
    class DesignerParameter
    {
        /// <summary>
        /// ISNULL turns nulls into empty strings, so the string casts on the reader never meet
        /// DBNull; {0} receives the already escaped code.
        /// </summary>
        private const string GetParamQueryTemplate = @"
            SELECT 
	            ISNULL([U_Key],'') AS [Key]
	            ,ISNULL([U_PType],'') AS [PType]
	            ,ISNULL([U_ItemId],'') AS [ItemId]
	            ,ISNULL([U_MatrixId],'') AS [MatrixId]
            FROM [@TALLANIX_PARAM]
            WHERE Code = '{0}'";

        /// <summary>
        /// Member values are the same letters stored in the PType column, though ParseParamType
        /// maps the strings explicitly instead of casting them.
        /// </summary>
        public enum ParamType { Numeric = 'N', Alpha = 'A', Date = 'D', Unknown = 'U' }

        #region CONSTRUCTOR AND PROPERTIES
        public string Code { get; set; }
        public string Key { get; set; }
        public ParamType Type { get; set; }
        public string ItemUID { get; set; }
        public string MatrixUID { get; set; }
        #endregion

        /// <summary>
        /// Returns the current read value from the given Form, otherwise null
        /// Must be cast corresponding to the ParamType
        /// </summary>
        public string ReadValue(Form form)
        {
            // A null form, or a form in Add or Find mode, yields null instead of a value.
            if ((form != null) && (form.Mode != ModeComponent.FormModes.Add)
                && (form.Mode != ModeComponent.FormModes.Find))
            {
                // A set matrix UID takes precedence over the item UID as the item to look up on
                // the form.
                string uid = string.IsNullOrEmpty(MatrixUID) ? ItemUID : MatrixUID;
                Item item = null;

                try
                {
                    // A UID that the lookup cannot resolve on the form is treated as having no
                    // value, not as an error.
                    item = Item.GetFromUID(form, uid);
                }
                catch
                {
                    return null;
                }

                if (item.Type == Item.ItemType.EditText)
                {
                    // Dates are formatted as eight digits, year then month then day. Numbers use
                    // the decimal's default ToString, which follows the current culture. Every
                    // other type returns the raw text.
                    if (Type == ParamType.Date)
                        return ((TextEdit)item).ValueAsDate.ToString("yyyyMMdd");
                    else if (Type == ParamType.Numeric)
                        return ((TextEdit)item).ValueAsDecimal.ToString();
                    else
                        return ((TextEdit)item).Value;
                }
            }
            return null;
        }

        public string ReadDesignValue(Form form)
        {
            return null;
        }

        /// <summary>
        /// Converts the parameter to an EasyFunction PlaceHolder
        /// </summary>
        public string ConvertToEasyFunctionPlaceholder()
        {
            string itemUID = !string.IsNullOrEmpty(MatrixUID) ? MatrixUID : ItemUID; // first must be the matrix uid, otherwise adding a new line with $|xxx.Date| doesn't work!
            // Inside a matrix, ItemUID becomes the middle part; a plain item uses "0". For
            // example, MatrixUID "38" with ItemUID "1" and type Date gives "$[$38.1.Date]", while
            // ItemUID "4" with no matrix and type Alpha gives "$[$4.0.0]".
            string matrixRow = !string.IsNullOrEmpty(MatrixUID) ? ItemUID : "0";

            // Alpha and Unknown types both keep "0" as the read suffix.
            string valueRead = "0"; // normal text
            if (Type == ParamType.Date)
                valueRead = "Date";
            else if (Type == ParamType.Numeric)
                valueRead = "Number";
            // all other are strings (normal text)
            
            string placeHolder = string.Format("$[${0}.{1}.{2}]", itemUID, matrixRow, valueRead);
            return placeHolder;
        }

        #region STATIC METHODS
        /// <summary>
        /// Creates a new DesignerParameter from the database
        /// </summary>
        public static DesignerParameter GetParameter(string code)
        {
            DesignerParameter p = null;

            // Quotes in the code are doubled before it is embedded, so O'X becomes O''X inside the
            // literal.
            string query = QueryUtils.FormatQuery(string.Format(GetParamQueryTemplate, EscapeSqlValue(code)));
            using (DbDataReader reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query))
            {
                // Only the first returned row is used; if no row comes back, the result stays
                // null.
                if (reader.Read())
                {
                    p = new DesignerParameter();
                    p.Code = code;
                    p.Key = (string)reader["Key"];
                    p.Type = ParseParamType((string)reader["PType"]);
                    p.ItemUID = (string)reader["ItemId"];
                    p.MatrixUID = (string)reader["MatrixId"];
                }
            }
            return p;
        }

        public static DesignerParameter GetParameter(string key, string formType)
        {
            DesignerParameter p = null;

            // TOP 1 keeps a single parameter code even when several links match the same form type
            // and key.
            string query = QueryUtils.FormatQuery(string.Format(@"
                SELECT TOP 1 T2.Code
                FROM [@TALLANIX_FORMTYPE] AS T0
                JOIN [@TALLANIX_PARAMFTYPE] AS T1 ON T1.[U_FormType] = T0.[Code]
                JOIN [@TALLANIX_PARAM] AS T2 ON T2.[Code] = T1.[Code]
                WHERE ISNULL(T0.[U_FormType],'') = '{0}'
                AND ISNULL(T2.[U_Key],'') = '{1}'", EscapeSqlValue(formType), EscapeSqlValue(key)));

            object result = SwissAddonFramework.Utils.SQL.ExecuteScalar(query);

            // No matching row leaves the result null. Otherwise the code is loaded in full by a
            // second query through GetParameter(code).
            if (result != null)
            {
                string code = (string)result;
                p = GetParameter(code);
            }
            return p;
        }

        /// <summary>
        /// Extracts the key from a placeholder
        /// E.g. [%KEYWORD]
        /// </summary>
        public static string ExtractKeyFromPlaceHolder(string placeholder)
        {
            string result = string.Empty;
            if (placeholder.StartsWith("[%") && placeholder.EndsWith("]"))
            {
                // Strips the two-character prefix and the closing bracket. For example, "[%QTY]"
                // has length 6, so Substring(2, 3) gives "QTY". Any other shape returns an empty
                // string.
                result = placeholder.Substring(2, placeholder.Length - 3);
            }
            return result;
        }

        private static ParamType ParseParamType(string code)
        {
            ParamType type = ParamType.Unknown;
            // Matching is exact and case-sensitive, so lower-case or empty codes become Unknown.
            switch (code)
            {
                case "N":
                    type = ParamType.Numeric;
                    break;
                case "A":
                    type = ParamType.Alpha;
                    break;
                case "D":
                    type = ParamType.Date;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Null passes through unchanged, and string.Format then inserts it as an empty
            // literal.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
