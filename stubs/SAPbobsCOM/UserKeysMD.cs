// Stand-in for the ERP client's DI API (SAPbobsCOM.UserKeysMD): a key (index) on a user table's columns, registered
// in OUKD and created as a (unique) index on the table.
using System;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public class UserKeysMD
    {
        private readonly Company company;

        internal UserKeysMD(Company company)
        {
            this.company = company;
            Elements = new UserKeysMD_Elements();
        }

        public string TableName { get; set; }
        public string KeyName { get; set; }
        public BoYesNoEnum Unique { get; set; }
        public UserKeysMD_Elements Elements { get; private set; }

        public int Add()
        {
            try
            {
                string table = TableName.TrimStart('@');
                if (company.ExecuteScalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", table) == null)
                {
                    company.SetError(-1, "User table " + table + " does not exist");
                    return -1;
                }
                if (company.ExecuteScalar("SELECT 1 FROM \"OUKD\" WHERE \"TableName\" = @p0 AND \"KeyName\" = @p1", "@" + table, KeyName) != null)
                {
                    company.SetError(-2035, "Key " + KeyName + " already exists on " + table);
                    return -2035;
                }
                List<string> columns = new List<string>();
                foreach (string alias in Elements.Aliases)
                    if (!string.IsNullOrEmpty(alias))
                        columns.Add("\"U_" + alias + "\"");
                company.ExecuteNonQuery("CREATE " + (Unique == BoYesNoEnum.tYES ? "UNIQUE " : "") + "INDEX \"" + table + "_" + KeyName + "\" ON \"@" + table + "\" (" + string.Join(", ", columns) + ")");
                int id = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"KeyId\"), 0) + 1 FROM \"OUKD\" WHERE \"TableName\" = @p0", "@" + table));
                company.ExecuteNonQuery("INSERT INTO \"OUKD\" (\"TableName\", \"KeyId\", \"KeyName\", \"UniqueKey\") VALUES (@p0, @p1, @p2, @p3)", "@" + table, id, KeyName, Unique == BoYesNoEnum.tYES ? "Y" : "N");
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }
    }

    /// <summary>The key's columns; one current line, Add appends a new current line.</summary>
    public class UserKeysMD_Elements
    {
        internal readonly List<string> Aliases = new List<string> { "" };

        public string ColumnAlias { get { return Aliases[Aliases.Count - 1]; } set { Aliases[Aliases.Count - 1] = value; } }

        public void Add() { Aliases.Add(""); }
    }
}
