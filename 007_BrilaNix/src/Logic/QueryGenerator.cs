/*
 * Builds the SQL text used to read, count, insert, update and soft-delete rows of one user table,
 * as described by TableMetadata, FieldMetadata and ConfigData. Values are written straight into
 * the query text: numbers go through formatNumber, text goes through escapeQuotes, and empty dates
 * become NULL. Rows are never removed: GetDeleteQuery sets U_DeletedF to Y, the count and select
 * queries leave those rows out, and GetAllRowCountQuery counts every row. The configuration's
 * Filter and OrderBy are appended to the text unchanged.
 */
using BrilaNix.Data;
using LayoutHelper;
using SwissAddonFramework.UI.Components;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BrilaNix.Logic
{
    class QueryGenerator
    {
        TableMetadata _tableMetadata;
        Dictionary<string, FieldMetadata> _fieldMetadata;
        ConfigData _configData;

        /// <summary>
        /// Fields are keyed by FieldName, which is also the key callers use in the data
        /// dictionaries passed to the insert and update queries. A repeated name throws on Add.
        /// </summary>
        public QueryGenerator(TableMetadata tableMetadata, List<FieldMetadata> fieldMetadata, ConfigData configData)
        {
            _tableMetadata = tableMetadata;
            _configData = configData;
            _fieldMetadata = new Dictionary<string, FieldMetadata>();
            foreach (FieldMetadata field in fieldMetadata)
            {
                _fieldMetadata.Add(field.FieldName, field);
            }
        }

        #region "Queries"

        public string GetRowCountQuery()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(QueryUtils.FormatQuery(String.Format("SELECT COUNT(*) FROM [@{0}] WHERE ISNULL([U_DeletedF],'') != 'Y'", _tableMetadata.TableName)));
            // Filter must not be null because Trim is called on it. A blank filter adds nothing,
            // and any other filter is appended after AND without change.
            if(_configData.Filter.Trim().Length > 0)
            {
                string addFilter = " AND " + _configData.Filter;
                sb.Append(addFilter);
            }
            return sb.ToString();
        }

        public string GetSelectQuery()
        {
            StringBuilder sb = new StringBuilder();
            List<string> linkedTables = new List<string>();
            string fromClause = string.Empty;
            string whereClause = string.Empty;
            int i = 0;
            sb.Append("SELECT T0.[Code]");

            foreach (FieldMetadata field in _fieldMetadata.Values)
            {
                // Numeric and decimal fields that have valid values are selected as varchar under
                // their own name, and all other fields are selected as stored.
                if(field.ValidValues != null
                    && (field.DataType == FieldMetadata.DataTypes.Numeric
                        || field.DataType == FieldMetadata.DataTypes.Decimal))
                {
                    sb.Append(String.Format(", CAST(T0.[{0}] AS varchar) AS [{0}]", field.FieldName));
                }
                else
                {
                    sb.Append(String.Format(", T0.[{0}]", field.FieldName));
                }

                if (!String.IsNullOrEmpty(field.LinkedTable))
                {
                    // A description join is made only when the linked table is a select query or
                    // has a description column, and only for fields shown as C2.
                    if (UDTUtils.IsSelectQuery(field.LinkedTable) || !String.IsNullOrEmpty(field.LinkedDescription))
                    {
                        if (field.ShowAs == "C2")
                        {
                            // The alias counter rises only when a join is added, so aliases run
                            // T1, T2 and so on without gaps. Example: field U_Item linked to table
                            // Items, with LinkedField Id and LinkedDescription Label, adds
                            // T1.[Label] AS [U_Item__] and LEFT JOIN [Items] AS T1 ON (T1.[Id] =
                            // T0.[U_Item]).
                            i++;

                            string preffix = "T" + i.ToString();

                            sb.Append(", T" + i + ".[" + field.LinkedDescription + "] AS [" + field.FieldName + "__]");
                            if (UDTUtils.IsSelectQuery(field.LinkedTable))
                            {
                                // A select query is wrapped in parentheses as a derived table,
                                // while a plain table name is put in square brackets.
                                linkedTables.Add("LEFT JOIN (" + field.LinkedTable + ") AS " + preffix + " ON (" + preffix + ".[" + field.LinkedField + "] = T0.[" + field.FieldName + "])");
                            }
                            else
                            {
                                linkedTables.Add("LEFT JOIN [" + field.LinkedTable + "] AS " + preffix + " ON (" + preffix + ".[" + field.LinkedField + "] = T0.[" + field.FieldName + "])");
                            }
                        }
                    }
                }
            }

            fromClause = "\nFROM [@" + _tableMetadata.TableName + "] AS T0";

            whereClause = "\nWHERE ISNULL(T0.[U_DeletedF],'') != 'Y'";
            if(_configData.Filter.Trim().Length > 0)
            {
                whereClause += "\nAND " + _configData.Filter;
            }

            // The joins must follow FROM and come before WHERE, so the final text is assembled in
            // that order here rather than in the first builder.
            StringBuilder str = new StringBuilder();
            str.Append(sb.ToString());
            str.Append(fromClause);
            foreach (string linkedTable in linkedTables)
            {
                str.Append("\n" + linkedTable);
            }
            str.Append(whereClause);
            if (_configData.OrderBy.Trim().Length > 0)
            {
                str.Append(String.Format("\nORDER BY {0}", _configData.OrderBy));
            }

            string query = str.ToString();
            return query;
        }

        public string GetInsertQuery(string code, Dictionary<string, string> data)
        {
            StringBuilder fieldNames = new StringBuilder();
            StringBuilder fieldValues = new StringBuilder();

            fieldNames.Append("[Code],[Name]");
            // The code fills both Code and Name.
            fieldValues.Append(String.Format("'{0}','{1}'", escapeQuotes(code), escapeQuotes(code)));
            string tempFieldName;
            foreach (KeyValuePair<string, string> pair in data)
            {
                // Every key in data must be a field name from the metadata, and an unknown key
                // throws.
                tempFieldName = _fieldMetadata[pair.Key].FieldName;

                fieldNames.Append(String.Format(",[{0}]", tempFieldName));
                if (_fieldMetadata[pair.Key].DataType == FieldMetadata.DataTypes.Numeric || _fieldMetadata[pair.Key].DataType == FieldMetadata.DataTypes.Decimal)
                {
                    fieldValues.Append(String.Format(",{0}", formatNumber(pair.Value)));
                }
                else if(_fieldMetadata[pair.Key].DataType == FieldMetadata.DataTypes.Date && String.IsNullOrEmpty(pair.Value))
                {
                    // An empty date is stored as NULL rather than as an empty string.
                    fieldValues.Append(",NULL");
                }
                else
                {
                    fieldValues.Append(String.Format(",'{0}'", escapeQuotes(pair.Value)));
                }
            }

            string query = QueryUtils.FormatQuery(String.Format("INSERT INTO [@{0}] ({1}) VALUES ({2})", _tableMetadata.TableName, fieldNames.ToString(), fieldValues.ToString()));
            return query;
        }

        public string GetUpdateQuery(string code, Dictionary<string, string> data)
        {
            StringBuilder fieldValues = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in data)
            {
                string temp = "";
                string tempFieldName = _fieldMetadata[pair.Key].FieldName;
                
                if (_fieldMetadata[pair.Key].DataType == FieldMetadata.DataTypes.Numeric || _fieldMetadata[pair.Key].DataType == FieldMetadata.DataTypes.Decimal)
                {
                    temp = String.Format("[{0}]={1}", tempFieldName, formatNumber(pair.Value));
                }
                else if (_fieldMetadata[pair.Key].DataType == FieldMetadata.DataTypes.Date && String.IsNullOrEmpty(pair.Value))
                {
                    temp = String.Format("[{0}]=NULL", tempFieldName, escapeQuotes(pair.Value));
                }
                else
                {
                    temp = String.Format("[{0}]='{1}'", tempFieldName, escapeQuotes(pair.Value));
                }
                // A comma goes before every assignment except the first.
                if (fieldValues.Length != 0)
                {
                    fieldValues.Append(",");
                }
                fieldValues.Append(temp);
            }

            string query = QueryUtils.FormatQuery(String.Format("UPDATE [@{0}] SET {1} WHERE [Code] = '{2}'", _tableMetadata.TableName, fieldValues.ToString(), escapeQuotes(code)));
            return query;
        }

        public string GetDeleteQuery(string code)
        {
            // This is a soft delete: the row stays and is hidden by the U_DeletedF test in the
            // count and select queries.
            string query = QueryUtils.FormatQuery(String.Format("UPDATE [@{0}] SET [U_DeletedF] = 'Y' WHERE [Code] = '{1}'", _tableMetadata.TableName, escapeQuotes(code)));
            return query;
        }

        public string GetLastCodeQuery()
        {
            // Codes are cast to integer so that they sort by value, putting 10 after 9 rather than
            // sorting as text.
            string query = QueryUtils.FormatQuery(String.Format("SELECT TOP 1 CAST([Code] AS INTEGER) FROM [@{0}] ORDER BY CAST([Code] AS INTEGER) DESC", _tableMetadata.TableName));
            return query;
        }

        public string GetAllRowCountQuery()
        {
            string query = QueryUtils.FormatQuery(String.Format("SELECT COUNT(*) FROM [@{0}]", _tableMetadata.TableName));
            return query;
        }

        #endregion
        private string formatNumber(string input)
        {
            decimal parsed;
            // A value that parses as an invariant-culture number is written unquoted, for example
            // 1.5 or -2E3. Anything else, such as 1,5, becomes the quoted and escaped string
            // '1,5', and null becomes ''.
            if (input != null && decimal.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                return input;
            }
            return "'" + escapeQuotes(input) + "'";
        }

        private string escapeQuotes(string input)
        {
            // Null passes through as null; otherwise each single quote is doubled, so a'b becomes
            // a''b.
            if (input == null)
            {
                return null;
            }
            return input.Replace("'", "''");
        }
    }
}
