// Stand-in for the ERP client's UI API (SAPbouiCOM): the form part of the client application.
namespace SAPbouiCOM
{
    public partial class Application
    {
        // Made with the client, so the user's form commands exist from the start.
        private readonly Forms forms = new Forms();

        public Forms Forms
        {
            get { return forms; }
        }

        /// <summary>The client's own query on the company database, as its data tables run it.</summary>
        internal System.Data.DataTable RunQuery(string query)
        {
            SAPbobsCOM.Company c = (SAPbobsCOM.Company)Company.GetDICompany();
            SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)c.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(query);
            System.Data.DataTable t = new System.Data.DataTable();
            for (int i = 0; i < rs.Fields.Count; i++)
                t.Columns.Add(rs.Fields.Item(i).Name, typeof(object));
            while (!rs.EoF)
            {
                object[] row = new object[rs.Fields.Count];
                for (int i = 0; i < row.Length; i++)
                    row[i] = rs.Fields.Item(i).Value;
                t.Rows.Add(row);
                rs.MoveNext();
            }
            return t;
        }
    }
}
