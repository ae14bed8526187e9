// Stand-in for the ERP client's DI API (SAPbobsCOM.UserTables / UserTable / UserFields): reads and writes the
// rows of a user table ("@NAME": Code, Name and the U_ fields).
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public class UserTables
    {
        private readonly Company company;

        internal UserTables(Company company)
        {
            this.company = company;
        }

        public UserTable Item(object Index)
        {
            string name = Index.ToString().TrimStart('@');
            if (company.ExecuteScalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", name) == null)
            {
                throw new Exception("User table not found: " + name);
            }
            return new UserTable(company, name);
        }
    }

    public class UserTable
    {
        private readonly Company company;
        private readonly UserFields userFields;

        internal UserTable(Company company, string name)
        {
            this.company = company;
            TableName = name;
            userFields = new UserFields(company, "@" + name);
        }

        public string TableName { get; private set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public UserFields UserFields { get { return userFields; } }

        public bool GetByKey(string Code)
        {
            lock (company)
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT * FROM \"@" + TableName + "\" WHERE \"Code\" = @p0", Code))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                this.Code = Convert.ToString(r["Code"]);
                Name = r["Name"] == DBNull.Value ? "" : Convert.ToString(r["Name"]);
                foreach (Field f in userFields.Fields.All)
                {
                    f.Value = r[f.Name] == DBNull.Value ? null : r[f.Name];
                }
                return true;
            }
        }

        public int Add()
        {
            return Write("INSERT INTO \"@" + TableName + "\" (\"Code\", \"Name\"{0}) VALUES (@p0, @p1{1})", true);
        }

        public int Update()
        {
            return Write("UPDATE \"@" + TableName + "\" SET \"Name\" = @p1{0} WHERE \"Code\" = @p0", false);
        }

        /// <summary>As the DI API, a field takes its value also as text (e.g. "12" for a numeric field).</summary>
        private static object OfFieldType(Field f)
        {
            string text = f.Value as string;
            if (text == null || f.Type == BoFieldTypes.db_Alpha || f.Type == BoFieldTypes.db_Memo)
            {
                return f.Value;
            }
            if (text.Trim() == "")
            {
                return null;
            }
            switch (f.Type)
            {
                case BoFieldTypes.db_Numeric: return Convert.ToInt32(text, System.Globalization.CultureInfo.InvariantCulture);
                case BoFieldTypes.db_Float: return Convert.ToDecimal(text, System.Globalization.CultureInfo.InvariantCulture);
                default: return Convert.ToDateTime(text, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private int Write(string pattern, bool insert)
        {
            try
            {
                List<object> values = new List<object> { Code, string.IsNullOrEmpty(Name) ? Code : Name };
                string cols = "", vals = "";
                foreach (Field f in userFields.Fields.All)
                {
                    if (!f.Changed && insert) continue;
                    values.Add(OfFieldType(f));
                    cols += insert ? ", \"" + f.Name + "\"" : ", \"" + f.Name + "\" = @p" + (values.Count - 1);
                    vals += ", @p" + (values.Count - 1);
                }
                string sql = insert ? string.Format(pattern, cols, vals) : string.Format(pattern, cols);
                int n = company.ExecuteNonQuery(sql, values.ToArray());
                if (n == 0)
                {
                    company.SetError(-2028, "No matching records found: " + Code);
                    return -2028;
                }
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }
    }

    public class UserFields
    {
        private readonly UserFieldsFields fields;

        internal UserFields(Company company, string table)
        {
            fields = new UserFieldsFields(company, table);
        }

        public UserFieldsFields Fields { get { return fields; } }
    }

    /// <summary>The U_ fields of one user table row (the DI API's Fields collection of a UserTable).</summary>
    public class UserFieldsFields
    {
        private readonly List<Field> all = new List<Field>();

        internal UserFieldsFields(Company company, string table)
        {
            lock (company)
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"AliasID\", \"TypeID\" FROM \"CUFD\" WHERE \"TableID\" = @p0 ORDER BY \"FieldID\"", table))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    all.Add(new Field("U_" + r.GetString(0), (BoFieldTypes)"AMNDB".IndexOf(r.GetString(1)[0])));
                }
            }
        }

        internal List<Field> All { get { return all; } }
        public int Count { get { return all.Count; } }

        public Field Item(object Index)
        {
            if (Index is int) return all[(int)Index];
            Field f = all.Find(x => x.Name == Index.ToString());
            if (f == null) throw new Exception("Field not found: " + Index);
            return f;
        }
    }
}
