/*
 * Reports active table configurations whose table or fields no longer exist in the database.
 * GetInconsistentUDTHandlers runs two queries: the first builds one UDTHandler per active
 * configuration, keyed by Code, and the second attaches that configuration's fields, each with a
 * missing flag. A handler is returned when its table or at least one field is missing. Disable on
 * a returned handler marks its configuration inactive.
 */
using LayoutHelper;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace BrilaNix.Logic
{
    class InconsistentUDTHandlers
    {
        /// <summary>
        /// The LEFT JOIN leaves the fourth column, O.[TableName], NULL when no table of that name
        /// exists, and TableMissing reads exactly that.
        /// </summary>
        const string GetAllTablesQuery = @"
            SELECT C.[Code], ISNULL(C.[U_NameId],'') AS [NameId], ISNULL(C.[U_TableName],'') AS [TableName], O.[TableName]
            FROM [@COR_CUSTOM_UDTCONF] AS [C]
            LEFT JOIN [OUTB] AS [O] ON (O.[TableName] = ISNULL(C.[U_TableName],''))
            WHERE ISNULL(C.[U_InActive],'') != 'Y'";

        /// <summary>
        /// CU.[AliasID] is NULL when no column matches, a match being a stored field name equal to
        /// U_ plus the AliasID. Code is excluded, and the same inactive filter as in the table
        /// query is applied.
        /// </summary>
        const string GetAllFieldsQuery = @"
            SELECT C.[Code], ISNULL(F.[U_Field],'') AS [Field], CU.[AliasID] 
            FROM [@COR_CUSTOM_UDTCONF] AS [C]
            JOIN [@COR_CUSTOM_UDTFLD] AS [F] ON (F.[Code] = C.[Code])
            LEFT JOIN [CUFD] AS [CU] ON (CU.[TableID] = '@' /**/+ ISNULL(C.[U_TableName],'') AND ('U_' /**/+ CU.[AliasID] = ISNULL(F.[U_Field],'')))
            WHERE ISNULL(F.[U_Field],'') != 'Code'
            AND ISNULL(C.[U_InActive],'') != 'Y'";

        public class UDTHandler
        {
            const string DisableQueryTemplate = @"
                UPDATE [@COR_CUSTOM_UDTCONF]
                SET [U_InActive] = 'Y'
                WHERE [Code] = '{0}'";

            public string Code { get; set; }

            public string NameId { get; set; }

            public string TableName { get; set; }

            public bool TableMissing { get; set; }

            public bool HasMissingFields { get; set; }

            public List<Field> Fields { get; set; }

            public void Disable()
            {
                // Sets U_InActive to Y, which drops this configuration from both queries above on
                // the next run.
                string query = QueryUtils.FormatQuery(String.Format(DisableQueryTemplate, Code == null ? null : Code.Replace("'", "''")));
                SQL.ExecuteNonQuery(query);
            }
        }

        public class Field
        {
            public string FieldName { get; set; }

            public bool FieldMissing { get; set; }
        }

        public static List<UDTHandler> GetInconsistentUDTHandlers()
        {
            Dictionary<string, UDTHandler> udtHandlers = new Dictionary<string, UDTHandler>();

            string query = QueryUtils.FormatQuery(GetAllTablesQuery);

            using (DbDataReader dataReader = SQL.ExecuteReader(query))
            {
                while (dataReader.Read())
                {
                    UDTHandler udtHandler = new UDTHandler();
                    udtHandler.Code = dataReader["Code"].ToString();
                    udtHandler.NameId = dataReader["NameId"].ToString();
                    udtHandler.TableName = dataReader["TableName"].ToString();
                    udtHandler.TableMissing = dataReader.IsDBNull(3);
                    udtHandler.Fields = new List<Field>();
                    // Add throws if two configuration rows share a Code.
                    udtHandlers.Add(udtHandler.Code, udtHandler);
                }
            }

            query = QueryUtils.FormatQuery(GetAllFieldsQuery);
            using (DbDataReader dataReader = SQL.ExecuteReader(query))
            {
                while (dataReader.Read())
                {
                    Field field = new Field
                    {
                        FieldName = dataReader["Field"].ToString(),
                        FieldMissing = dataReader.IsDBNull(2)
                    };
                    string code = dataReader["Code"].ToString();
                    // Both queries filter inactive configurations the same way, so every Code here
                    // was keyed in the first pass. A Code missing from the dictionary would throw.
                    udtHandlers[code].Fields.Add(field);
                }
            }

            // Set the "HasMissingFields" flag
            foreach (KeyValuePair<string, UDTHandler> pair in udtHandlers)
            {
                // One missing field is enough to flag the handler, so the loop stops at the first
                // one.
                foreach (Field field in pair.Value.Fields)
                {
                    if (field.FieldMissing)
                    {
                        pair.Value.HasMissingFields = true;
                        break;
                    }
                }
            }

            // Retrieve the inconsistent handlers
            List<UDTHandler> inconsistentHandlers = new List<UDTHandler>();
            foreach (KeyValuePair<string, UDTHandler> pair in udtHandlers)
            {
                // Example: a handler whose table exists but whose field U_Qty has no matching
                // column has TableMissing false and HasMissingFields true, so it is returned.
                if (pair.Value.TableMissing || pair.Value.HasMissingFields)
                {
                    inconsistentHandlers.Add(pair.Value);
                }
            }
            return inconsistentHandlers;
        }
    }
}
