// Stand-in for the ERP client's DI API (SAPbobsCOM.SBObob, the "bridge" object): the user's system permissions
// (USR3; superusers have full permission).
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
    }
}
