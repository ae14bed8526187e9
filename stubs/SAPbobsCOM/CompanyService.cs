// Stand-in for the ERP client's DI API (SAPbobsCOM.CompanyService): the company's administration settings
// (OADM: date template and separators).
using System;

namespace SAPbobsCOM
{
    public class CompanyService
    {
        private readonly Company company;

        internal CompanyService(Company company)
        {
            this.company = company;
        }

        /// <summary>The service of the user-defined object with this code.</summary>
        public GeneralService GetGeneralService(string pServiceCode)
        {
            return new GeneralService(company, pServiceCode);
        }

        public AdminInfo GetAdminInfo()
        {
            AdminInfo info = new AdminInfo();
            using (Npgsql.NpgsqlCommand cmd = company.CreateCommand("SELECT \"DateFormat\", \"DateSep\", \"DecSep\", \"ThousSep\" FROM \"OADM\""))
            using (Npgsql.NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (r.Read())
                {
                    info.DateTemplate = (BoDateTemplate)Convert.ToInt32(Convert.ToString(r[0]));
                    info.DateSeparator = Convert.ToString(r[1]);
                    info.DecimalSeparator = Convert.ToString(r[2]);
                    info.ThousandsSeparator = Convert.ToString(r[3]);
                }
            }
            return info;
        }
    }

    public class AdminInfo
    {
        public BoDateTemplate DateTemplate { get; set; }
        public string DateSeparator { get; set; }
        public string DecimalSeparator { get; set; }
        public string ThousandsSeparator { get; set; }
    }

    /// <summary>OADM.DateFormat: the company's date template.</summary>
    public enum BoDateTemplate
    {
        dt_DDMMYY = 0,
        dt_DDMMCCYY = 1,
        dt_MMDDYY = 2,
        dt_MMDDCCYY = 3,
        dt_CCYYMMDD = 4,
        dt_DDMonthYYYY = 5,
        dt_YYMMDD = 6
    }
}
