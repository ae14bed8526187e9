/*
 * Reads one parameter row by Code from the @TALLANIX_PARAM table and wraps its key and its type
 * letter. A, N and D map to enum members; any other letter, including the empty string that ISNULL
 * yields for a NULL type column, becomes Unknown.
 */
using SwissAddonFramework.Utils;
using System;
using System.Data.Common;
using System.Linq;

namespace JalteTix.Logic.Designer
{
    class DesignerParameter
    {

        /// <summary>
        /// Each enum value is the character code of its letter: Alpha is 65, Numeric 78 and Date
        /// 68, while Unknown is -1.
        /// </summary>
        public enum DataTypeEnum
        {
            Unknown = -1,
            //alphanumeric (including date and time)
            Alpha = (byte)'A',

            //numeric
            Numeric = (byte)'N',

            //dates
            Date = (byte)'D',
        } 

        //PROPERTIES
        public string Code { get; private set; }
        public string Key { get; private set; }
        public DataTypeEnum DataType { get; private set; }

        //CONSTRUCTOR
        private DesignerParameter(string code, string key, string ptype)
        {
            this.Code = code;
            this.Key = key;

            switch (ptype)
            {
                case "A":
                    this.DataType = DataTypeEnum.Alpha;
                    break;
                case "N":
                    this.DataType = DataTypeEnum.Numeric;
                    break;
                case "D":
                    this.DataType = DataTypeEnum.Date;
                    break;
                default:
                    this.DataType = DataTypeEnum.Unknown;
                    break;
            }
        }

        //Read data from DB
        public static DesignerParameter Get(string code)
        {
            // A null code becomes empty, and each single quote is doubled so the value stays
            // inside the quoted SQL literal; for example, a'b becomes a''b.
            string safeCode = (code ?? string.Empty).Replace("'", "''");
            string sqlQuery = QueryUtils.FormatQuery($@"
                SELECT
                    Code
                    ,ISNULL(U_Key,'') AS [Key]
                    ,ISNULL(U_PType,'') AS [PType]
                FROM [@TALLANIX_PARAM]
                WHERE Code = '{safeCode}'");

            DesignerParameter retVal = null;
            using (DbDataReader rs = SQL.ExecuteReader(sqlQuery))
            {
                // Only the first row is used, and Get returns null when no row matches. The new
                // object keeps the caller's code, not the escaped one.
                if (rs.Read())
                {
                    // Because of ISNULL in the query, these casts receive strings rather than
                    // DBNull.
                    string key = (string)rs["Key"];
                    string ptype = (string)rs["PType"];

                    retVal = new DesignerParameter(code, key, ptype);
                }
            }

            return retVal;
        }



    }
}
