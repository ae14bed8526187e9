// Stand-in for the ERP client's DI API (SAPbobsCOM.UserQueries / QueryCategories): saved queries (OUQR) and
// their categories (OQCN).
using System;

namespace SAPbobsCOM
{
    public class QueryCategories
    {
        private readonly Company company;

        internal QueryCategories(Company company)
        {
            this.company = company;
        }

        public string Name { get; set; }

        public int Add()
        {
            try
            {
                int id = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"CategoryId\"), 0) + 1 FROM \"OQCN\""));
                company.ExecuteNonQuery("INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\") VALUES (@p0, @p1)", id, Name);
                company.NewObjectKey = id.ToString();
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }
    }

    public class UserQueries
    {
        private readonly Company company;

        internal UserQueries(Company company)
        {
            this.company = company;
        }

        public int QueryCategory { get; set; }
        public string QueryDescription { get; set; }
        public string Query { get; set; }

        public int Add()
        {
            try
            {
                if (company.ExecuteScalar("SELECT 1 FROM \"OQCN\" WHERE \"CategoryId\" = @p0", QueryCategory) == null)
                {
                    throw new Exception("Query category " + QueryCategory + " does not exist");
                }
                int key = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"IntrnalKey\"), 0) + 1 FROM \"OUQR\""));
                company.ExecuteNonQuery("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QCategory\", \"QName\", \"QString\") VALUES (@p0, @p1, @p2, @p3)", key, QueryCategory, QueryDescription, Query);
                company.NewObjectKey = key.ToString();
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
