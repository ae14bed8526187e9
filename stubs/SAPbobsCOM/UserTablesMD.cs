// Stand-in for the ERP client's DI API (SAPbobsCOM.UserTablesMD / UserFieldsMD): creates user tables and
// user fields as real tables and columns of the company database and records them in OUTB / CUFD.
using System;

namespace SAPbobsCOM
{
    public class UserTablesMD
    {
        private readonly Company company;

        internal UserTablesMD(Company company)
        {
            this.company = company;
            TableType = BoUTBTableType.bott_NoObject;
        }

        public string TableName { get; set; }
        public string TableDescription { get; set; }
        public BoUTBTableType TableType { get; set; }

        public bool GetByKey(string tableName)
        {
            object descr = company.ExecuteScalar("SELECT \"Descr\" FROM \"OUTB\" WHERE \"TableName\" = @p0", tableName);
            if (descr == null)
            {
                return false;
            }
            TableName = tableName;
            TableDescription = descr.ToString();
            object type = company.ExecuteScalar("SELECT \"ObjectType\" FROM \"OUTB\" WHERE \"TableName\" = @p0", tableName);
            int typeValue;
            TableType = type != null && int.TryParse(type.ToString(), out typeValue) ? (BoUTBTableType)typeValue : BoUTBTableType.bott_NoObject;
            return true;
        }

        public int Add()
        {
            try
            {
                if (string.IsNullOrEmpty(TableName) || TableName.Length > 30)
                {
                    company.SetError(-5002, "Invalid table name: " + TableName);
                    return -5002;
                }
                if (company.ExecuteScalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName) != null)
                {
                    company.SetError(-2035, "Table already exists: " + TableName);
                    return -2035;
                }
                if (TableType == BoUTBTableType.bott_MasterDataLines || TableType == BoUTBTableType.bott_DocumentLines)
                {
                    // Lines of a user-defined object: one row per parent Code and line number.
                    company.ExecuteNonQuery("CREATE TABLE \"@" + TableName + "\" (\"Code\" varchar(50), \"LineId\" integer, \"Object\" varchar(20), \"LogInst\" integer, PRIMARY KEY (\"Code\", \"LineId\"))");
                }
                else if (TableType == BoUTBTableType.bott_MasterData || TableType == BoUTBTableType.bott_Document)
                {
                    // Header of a user-defined object: the client's object columns beside Code and Name.
                    company.ExecuteNonQuery("CREATE TABLE \"@" + TableName + "\" (\"Code\" varchar(50) PRIMARY KEY, \"Name\" varchar(100), \"DocEntry\" integer, \"Canceled\" char(1), \"Object\" varchar(20), \"LogInst\" integer, \"UserSign\" integer, \"Transfered\" char(1), \"CreateDate\" date, \"CreateTime\" smallint, \"UpdateDate\" date, \"UpdateTime\" smallint, \"DataSource\" char(1))");
                }
                else
                {
                    company.ExecuteNonQuery("CREATE TABLE \"@" + TableName + "\" (\"Code\" varchar(50) PRIMARY KEY, \"Name\" varchar(100))");
                }
                company.ExecuteNonQuery("INSERT INTO \"OUTB\" (\"TableName\", \"Descr\", \"ObjectType\") VALUES (@p0, @p1, @p2)", TableName, TableDescription ?? TableName, ((int)TableType).ToString());
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        public int Remove()
        {
            try
            {
                company.ExecuteNonQuery("DROP TABLE \"@" + TableName + "\"");
                company.ExecuteNonQuery("DELETE FROM \"CUFD\" WHERE \"TableID\" = @p0", "@" + TableName);
                company.ExecuteNonQuery("DELETE FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName);
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }
    }

    public class UserFieldsMD
    {
        private readonly Company company;

        internal UserFieldsMD(Company company)
        {
            this.company = company;
            Type = BoFieldTypes.db_Alpha;
            SubType = BoFldSubTypes.st_None;
            EditSize = 10;
            Mandatory = BoYesNoEnum.tNO;
        }

        /// <summary>"@NAME" (or "NAME") for a user table, or the name of a client table.</summary>
        public string TableName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public BoFieldTypes Type { get; set; }
        public BoFldSubTypes SubType { get; set; }
        public int Size { get; set; }
        public int EditSize { get; set; }
        public string DefaultValue { get; set; }
        public BoYesNoEnum Mandatory { get; set; }
        public string LinkedTable { get; set; }
        public int FieldID { get; private set; }
        /// <summary>The field's valid values (UFD1): one current line, Add appends a new current line.</summary>
        public ValidValuesMD ValidValues { get { return validValues; } }
        private readonly ValidValuesMD validValues = new ValidValuesMD();

        private string TableId()
        {
            if (!TableName.StartsWith("@") && company.ExecuteScalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName) != null)
            {
                return "@" + TableName;
            }
            return TableName;
        }

        private string SqlType()
        {
            switch (Type)
            {
                case BoFieldTypes.db_Memo: return "text";
                // up to 4 digits a 16-bit column (the callers read such fields as Int16), else 32-bit
                case BoFieldTypes.db_Numeric: return EditSize > 0 && EditSize <= 4 ? "smallint" : "integer";
                case BoFieldTypes.db_Date: return SubType == BoFldSubTypes.st_Time ? "smallint" : "timestamp";
                case BoFieldTypes.db_Float: return "numeric(19,6)";
                default: return "varchar(" + (EditSize > 0 ? EditSize : Size > 0 ? Size : 10) + ")";
            }
        }

        private static readonly string typeCodes = "AMNDB";
        private static readonly BoFldSubTypes[] subTypes = { BoFldSubTypes.st_None, BoFldSubTypes.st_Time, BoFldSubTypes.st_Sum, BoFldSubTypes.st_Price, BoFldSubTypes.st_Quantity, BoFldSubTypes.st_Rate, BoFldSubTypes.st_Percentage, BoFldSubTypes.st_Measurement, BoFldSubTypes.st_Link, BoFldSubTypes.st_Image, BoFldSubTypes.st_Address, BoFldSubTypes.st_Phone };
        private static readonly string subTypeCodes = " TSPQR%MBI?#";

        public bool GetByKey(string TableName, int FieldID)
        {
            this.TableName = TableName;
            string table = TableId();
            using (Npgsql.NpgsqlCommand cmd = company.CreateCommand("SELECT \"AliasID\", \"Descr\", \"TypeID\", \"EditType\", \"EditSize\", \"Dflt\" FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", table, FieldID))
            using (Npgsql.NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                Name = r.GetString(0);
                Description = r.IsDBNull(1) ? "" : r.GetString(1);
                Type = (BoFieldTypes)typeCodes.IndexOf(r.GetString(2)[0]);
                SubType = subTypes[subTypeCodes.IndexOf(r.GetString(3)[0])];
                EditSize = r.GetInt32(4);
                Size = EditSize;
                DefaultValue = r.IsDBNull(5) ? null : r.GetString(5);
                this.FieldID = FieldID;
                return true;
            }
        }

        public int Add()
        {
            try
            {
                string table = TableId();
                if (company.ExecuteScalar("SELECT 1 FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", table, Name) != null)
                {
                    company.SetError(-2035, "Field already exists: " + table + ".U_" + Name);
                    return -2035;
                }
                string sql = "ALTER TABLE \"" + table + "\" ADD COLUMN \"U_" + Name + "\" " + SqlType();
                if (!string.IsNullOrEmpty(DefaultValue))
                {
                    sql += " DEFAULT '" + DefaultValue.Replace("'", "''") + "'";
                }
                company.ExecuteNonQuery(sql);
                object next = company.ExecuteScalar("SELECT COALESCE(MAX(\"FieldID\") + 1, 0) FROM \"CUFD\" WHERE \"TableID\" = @p0", table);
                FieldID = Convert.ToInt32(next);
                company.ExecuteNonQuery("INSERT INTO \"CUFD\" (\"TableID\", \"FieldID\", \"AliasID\", \"Descr\", \"TypeID\", \"EditType\", \"EditSize\", \"Dflt\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                    table, FieldID, Name, Description ?? Name, typeCodes[(int)Type].ToString(), subTypeCodes[System.Array.IndexOf(subTypes, SubType)].ToString(), EditSize > 0 ? EditSize : Size, DefaultValue);
                int index = 0;
                foreach (string[] v in validValues.Lines)
                    if (!string.IsNullOrEmpty(v[0]))
                        company.ExecuteNonQuery("INSERT INTO \"UFD1\" (\"TableID\", \"FieldID\", \"IndexID\", \"FldValue\", \"Descr\") VALUES (@p0, @p1, @p2, @p3, @p4)", table, FieldID, index++, v[0], v[1]);
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        public int Update()
        {
            try
            {
                string table = TableId();
                if (Type == BoFieldTypes.db_Alpha)
                {
                    company.ExecuteNonQuery("ALTER TABLE \"" + table + "\" ALTER COLUMN \"U_" + Name + "\" TYPE " + SqlType());
                }
                company.ExecuteNonQuery("UPDATE \"CUFD\" SET \"Descr\" = @p2, \"EditSize\" = @p3, \"Dflt\" = @p4 WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1",
                    table, Name, Description ?? Name, EditSize > 0 ? EditSize : Size, DefaultValue);
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        public int Remove()
        {
            try
            {
                string table = TableId();
                company.ExecuteNonQuery("ALTER TABLE \"" + table + "\" DROP COLUMN \"U_" + Name + "\"");
                company.ExecuteNonQuery("DELETE FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", table, Name);
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }
    }

    public class ValidValuesMD
    {
        internal readonly System.Collections.Generic.List<string[]> Lines = new System.Collections.Generic.List<string[]> { new string[2] };

        public string Value { get { return Lines[Lines.Count - 1][0]; } set { Lines[Lines.Count - 1][0] = value; } }
        public string Description { get { return Lines[Lines.Count - 1][1]; } set { Lines[Lines.Count - 1][1] = value; } }

        public void Add() { Lines.Add(new string[2]); }
    }
}
