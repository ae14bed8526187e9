// Stand-in for the ERP client's DI API: a master data business object (business partner, item) as one row of its
// table: GetByKey reads the row, the properties read and set its columns, Update writes the changed columns and
// user fields back (inside the company's transaction when one is open).
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public abstract class MasterDataObject
    {
        internal readonly Company company;
        private readonly string table;
        private readonly string keyColumn;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, object> changed = new Dictionary<string, object>();
        private readonly UserFields userFields;
        private string key;

        internal MasterDataObject(Company company, string table, string keyColumn)
        {
            this.company = company;
            this.table = table;
            this.keyColumn = keyColumn;
            userFields = new UserFields(company, table);
        }

        public UserFields UserFields { get { return userFields; } }

        /// <summary>The one-letter code of an enum value: the letter at its position in codes.</summary>
        protected static string Code<T>(T value, string codes)
        {
            return codes.Substring((int)(object)value, 1);
        }

        public bool GetByKey(string Key)
        {
            values.Clear();
            changed.Clear();
            key = null;
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT * FROM \"" + table + "\" WHERE \"" + keyColumn + "\" = @p0", Key))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                for (int i = 0; i < r.FieldCount; i++)
                {
                    values[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                }
            }
            foreach (Field f in userFields.Fields.All)
            {
                object v;
                values.TryGetValue(f.Name, out v);
                f.Value = v;
            }
            key = Key;
            return true;
        }

        internal object Get(string column)
        {
            object v;
            if (changed.TryGetValue(column, out v) || values.TryGetValue(column, out v)) return v;
            return null;
        }

        internal void Set(string column, object value)
        {
            changed[column] = value;
        }

        internal string GetText(string column) { return Convert.ToString(Get(column)); }

        /// <summary>Property n (1..64) of the object: column QryGroupN, 'Y' or 'N'.</summary>
        public void set_Properties(int Index, BoYesNoEnum value)
        {
            Set("QryGroup" + Index, value == BoYesNoEnum.tYES ? "Y" : "N");
        }

        public int Update()
        {
            if (key == null)
            {
                company.SetError(-2028, "No matching records found");
                return -2028;
            }
            try
            {
                List<object> args = new List<object> { key };
                string set = "";
                foreach (KeyValuePair<string, object> c in changed)
                {
                    args.Add(c.Value);
                    set += (set.Length > 0 ? ", " : "") + "\"" + c.Key + "\" = @p" + (args.Count - 1);
                }
                foreach (Field f in userFields.Fields.All)
                {
                    if (!f.Changed) continue;
                    args.Add(f.Value);
                    set += (set.Length > 0 ? ", " : "") + "\"" + f.Name + "\" = @p" + (args.Count - 1);
                }
                if (set.Length > 0)
                {
                    company.ExecuteNonQuery("UPDATE \"" + table + "\" SET " + set + " WHERE \"" + keyColumn + "\" = @p0", args.ToArray());
                }
                foreach (KeyValuePair<string, object> c in changed) values[c.Key] = c.Value;
                changed.Clear();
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
