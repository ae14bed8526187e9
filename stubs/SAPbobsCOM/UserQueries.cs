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
        public int Code { get; private set; }
        /// <summary>One Y/N per user group: whether the group sees the category's queries.</summary>
        public string Permissions { get; set; } = "YYYYYYYYYYYYYYYYYYYY";

        public bool GetByKey(int Code)
        {
            using (Npgsql.NpgsqlCommand cmd = company.CreateCommand("SELECT \"CatName\", \"PermMask\" FROM \"OQCN\" WHERE \"CategoryId\" = @p0", Code))
            using (Npgsql.NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                this.Code = Code;
                Name = r.IsDBNull(0) ? "" : r.GetString(0);
                Permissions = r.IsDBNull(1) ? "" : r.GetString(1);
                return true;
            }
        }

        public int Update()
        {
            if (company.ExecuteNonQuery("UPDATE \"OQCN\" SET \"CatName\" = @p1, \"PermMask\" = @p2 WHERE \"CategoryId\" = @p0", Code, Name, Permissions) == 0)
            {
                company.SetError(-2028, "No matching records found: " + Code);
                return -2028;
            }
            return 0;
        }

        public int Add()
        {
            try
            {
                int id = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"CategoryId\"), 0) + 1 FROM \"OQCN\""));
                company.ExecuteNonQuery("INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\", \"PermMask\") VALUES (@p0, @p1, @p2)", id, Name, Permissions);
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
        public int InternalKey { get; private set; }

        public bool GetByKey(int InternalKey, int QueryCategory)
        {
            using (Npgsql.NpgsqlCommand cmd = company.CreateCommand("SELECT \"QName\", \"QString\" FROM \"OUQR\" WHERE \"IntrnalKey\" = @p0 AND \"QCategory\" = @p1", InternalKey, QueryCategory))
            using (Npgsql.NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                this.InternalKey = InternalKey;
                this.QueryCategory = QueryCategory;
                QueryDescription = r.IsDBNull(0) ? "" : r.GetString(0);
                Query = r.IsDBNull(1) ? "" : r.GetString(1);
                return true;
            }
        }

        public int Update()
        {
            if (company.ExecuteNonQuery("UPDATE \"OUQR\" SET \"QName\" = @p2, \"QString\" = @p3 WHERE \"IntrnalKey\" = @p0 AND \"QCategory\" = @p1", InternalKey, QueryCategory, QueryDescription, Query) == 0)
            {
                company.SetError(-2028, "No matching records found: " + InternalKey);
                return -2028;
            }
            return 0;
        }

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
