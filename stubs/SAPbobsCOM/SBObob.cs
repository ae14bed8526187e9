// Stand-in for the ERP client's DI API (SAPbobsCOM.SBObob, the "bridge" object): the user's system permissions
// (USR3; superusers have full permission); exchange rates (ORTT) set.
using System;

namespace SAPbobsCOM
{
    public class SBObob
    {
        private readonly Company company;

        internal SBObob(Company company)
        {
            this.company = company;
        }

        /// <summary>One row, one field: the user's permission on the object (0 none, 1 read-only, 2 full).</summary>
        public Recordset GetSystemPermission(string UserCode, string PermissionID)
        {
            Recordset rs = new Recordset(company);
            rs.DoQuery("SELECT CASE WHEN U.\"SUPERUSER\" = 'Y' THEN '2' ELSE COALESCE(P.\"Permission\", '0') END " +
                       "FROM \"OUSR\" U LEFT JOIN \"USR3\" P ON P.\"UserLink\" = U.\"USERID\" AND P.\"PermId\" = @p1 " +
                       "WHERE U.\"USER_CODE\" = @p0", UserCode, PermissionID);
            return rs;
        }

        /// <summary>The rate of the currency on the day (a day's rate replaces the one it had).</summary>
        public void SetCurrencyRate(string Currency, DateTime RateDate, double Rate, bool RateByCurrency)
        {
            company.ExecuteNonQuery("DELETE FROM \"ORTT\" WHERE \"Currency\" = @p0 AND \"RateDate\" = @p1", Currency, RateDate.Date);
            company.ExecuteNonQuery("INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES (@p0, @p1, @p2)", RateDate.Date, Currency, Rate);
        }
    }
}
