// Stand-in for the ERP client's UI API (SAPbouiCOM.Company, SboGuiApi): the logged-in company of the client
// and the connection an add-on makes to the client. The DI company (single sign-on) works on the company
// database named by the connection string.
using System;

namespace SAPbouiCOM
{
    public class Company
    {
        private SAPbobsCOM.Company diCompany;

        /// <summary>The DI company of the logged-in user; connected on first use.</summary>
        public object GetDICompany()
        {
            if (diCompany == null)
            {
                SAPbobsCOM.Company c = new SAPbobsCOM.Company();
                c.ConnectionString = SboGuiApi.ConnectionString;
                if (c.Connect() != 0)
                {
                    throw new Exception("Connection to the company database failed: " + c.GetLastErrorDescription());
                }
                diCompany = c;
            }
            return diCompany;
        }

        public string UserName { get { return ((SAPbobsCOM.Company)GetDICompany()).UserName; } }

        /// <summary>The company's localization (country code of its laws set, CINF.LawsSet).</summary>
        public string Localization
        {
            get
            {
                SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)((SAPbobsCOM.Company)GetDICompany()).GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                rs.DoQuery("SELECT \"LawsSet\" FROM \"CINF\"");
                return rs.EoF ? "" : System.Convert.ToString(rs.Fields.Item(0).Value);
            }
        }
    }

    public class SboGuiApi
    {
        internal static string ConnectionString;

        public void Connect(string sConnectionString)
        {
            ConnectionString = sConnectionString;
            StandIn.Print("CLIENT: add-on connected");
        }

        public Application GetApplication(int ApplicationId = -1)
        {
            if (ConnectionString == null)
            {
                throw new Exception("Not connected to the client (SboGuiApi.Connect was not called)");
            }
            return Application.Current;
        }
    }
}
