// Stand-in for the ERP client's DI API (SAPbobsCOM.Contacts): activities of business partners (OCLG), added.
using System;

namespace SAPbobsCOM
{
    public class Contacts
    {
        private readonly Company company;

        internal Contacts(Company company)
        {
            this.company = company;
        }

        public string CardCode { get; set; }
        public string Details { get; set; }

        /// <summary>A new activity with the next number (its key for GetNewObjectKey).</summary>
        public int Add()
        {
            if (string.IsNullOrEmpty(CardCode) || company.ExecuteScalar("SELECT 1 FROM \"OCRD\" WHERE \"CardCode\" = @p0", CardCode) == null)
            {
                company.SetError(-5002, "Business partner not found: " + CardCode);
                return -5002;
            }
            int code = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(CAST(\"ClgCode\" AS integer)), 0) + 1 FROM \"OCLG\""));
            company.ExecuteNonQuery("INSERT INTO \"OCLG\" (\"ClgCode\", \"CardCode\", \"Details\") VALUES (@p0, @p1, @p2)", code.ToString(), CardCode, Details ?? "");
            company.NewObjectKey = code.ToString();
            return 0;
        }
    }
}
