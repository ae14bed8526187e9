// Stand-in for the ERP client's DI API (SAPbobsCOM.ChartOfAccounts): an account of OACT with its user fields
// (GetByKey, UserFields, Update writes them back).
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public class ChartOfAccounts
    {
        private readonly Company company;
        private readonly UserFields userFields;

        internal ChartOfAccounts(Company company)
        {
            this.company = company;
            userFields = new UserFields(company, "OACT");
        }

        public string Code { get; private set; }
        public string Name { get; set; }
        public UserFields UserFields { get { return userFields; } }

        public bool GetByKey(string Code)
        {
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT * FROM \"OACT\" WHERE \"AcctCode\" = @p0", Code))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read())
                {
                    company.SetError(-2028, "No matching records found: " + Code);
                    return false;
                }
                this.Code = Code;
                Name = Convert.ToString(r["AcctName"]);
                foreach (Field f in userFields.Fields.All)
                {
                    f.Value = r[f.Name] == DBNull.Value ? null : r[f.Name];
                }
                return true;
            }
        }

        public int Update()
        {
            try
            {
                List<object> values = new List<object> { Code, Name };
                string sets = "\"AcctName\" = @p1";
                foreach (Field f in userFields.Fields.All)
                {
                    values.Add(f.Value);
                    sets += ", \"" + f.Name + "\" = @p" + (values.Count - 1);
                }
                if (company.ExecuteNonQuery("UPDATE \"OACT\" SET " + sets + " WHERE \"AcctCode\" = @p0", values.ToArray()) == 0)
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
}
