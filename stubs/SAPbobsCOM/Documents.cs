// Stand-in for the ERP client's DI API (SAPbobsCOM.Documents) for the drafts the client saves (oDrafts: ODRF with
// its lines DRF1): added (the client's Save as Draft), read by key and removed; and for sales orders (oOrders: ORDR): read by key, user fields updated.
using System;

namespace SAPbobsCOM
{
    public class Documents
    {
        private readonly Company company;
        private readonly string table;
        private UserFields userFields;

        internal Documents(Company company) : this(company, "ODRF")
        {
        }

        internal Documents(Company company, string table)
        {
            this.company = company;
            this.table = table;
            DocEntry = -1;
        }

        /// <summary>The document's U_ fields (CUFD rows of its table); Update writes the ones given a value.</summary>
        public UserFields UserFields { get { return userFields ?? (userFields = new UserFields(company, table)); } }

        public int Update()
        {
            if (DocEntry < 0)
            {
                company.SetError(-2028, "No matching records found");
                return -2028;
            }
            foreach (Field f in UserFields.Fields.All)
            {
                if (f.Changed)
                {
                    company.ExecuteNonQuery("UPDATE \"" + table + "\" SET \"" + f.Name + "\" = @p0 WHERE \"DocEntry\" = @p1", f.Value, DocEntry);
                }
            }
            return 0;
        }

        public int DocEntry { get; private set; }
        public int DocNum { get; private set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public DateTime DocDate { get; set; }
        /// <summary>The object type of the document a draft is for (e.g. 13 A/R invoice).</summary>
        public BoObjectTypes DocObjectCode { get; set; }

        /// <summary>Adds the document as a draft (ODRF) with the next DocEntry/DocNum (its key for GetNewObjectKey).</summary>
        public int Add()
        {
            int entry = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"ODRF\""));
            company.ExecuteNonQuery("INSERT INTO \"ODRF\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\") VALUES (@p0, @p0, @p1, @p2, @p3, @p4)",
                entry, ((int)DocObjectCode).ToString(), CardCode ?? "", CardName ?? "", DocDate == DateTime.MinValue ? DateTime.Today : DocDate);
            company.NewObjectKey = entry.ToString();
            DocEntry = entry;
            return 0;
        }

        public bool GetByKey(int DocEntry)
        {
            using (Npgsql.NpgsqlCommand cmd = company.CreateCommand("SELECT \"DocNum\", \"CardCode\" FROM \"" + table + "\" WHERE \"DocEntry\" = @p0", DocEntry))
            using (Npgsql.NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                DocNum = r.IsDBNull(0) ? 0 : r.GetInt32(0);
                CardCode = r.IsDBNull(1) ? "" : r.GetString(1);
            }
            this.DocEntry = DocEntry;
            return true;
        }

        public int Remove()
        {
            if (DocEntry < 0)
            {
                company.SetError(-2028, "No matching records found");
                return -2028;
            }
            company.ExecuteNonQuery("DELETE FROM \"DRF1\" WHERE \"DocEntry\" = @p0", DocEntry);
            company.ExecuteNonQuery("DELETE FROM \"ODRF\" WHERE \"DocEntry\" = @p0", DocEntry);
            DocEntry = -1;
            return 0;
        }
    }
}
