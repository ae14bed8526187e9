/*
 * Tooltip for a search result. When it loads, it builds its layout and, only if SearchObj is a
 * Document, fills eight label/value pairs from the document header and a ListView with one row per
 * document line; Tablename picks both tables. If a remote API tooltip event is registered, the
 * pairs are handed out and replaced by the answer. Exceptions while loading are logged and leave
 * whatever was already filled.
 */
using System;
using System.Linq;

using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;

namespace GarsaTia.View
{
    /// <summary>
    /// Interaktionslogik für TooltipUC.xaml
    /// </summary>
    public partial class TooltipUC : UserControl
    {
        #region Default local properties

        public static DependencyProperty SetText1Property =
            DependencyProperty.Register("SetText1", typeof(string), typeof(TooltipUC));

        public string SetText1
        {
            get { return (string)GetValue(SetText1Property); }
            set { SetValue(SetText1Property, value); }
        }

        #endregion
        #region Articel classes definition

        private class MyData
        {
            public string articleNr { get; set; }
            public string description { get; set; }
            public string quantity { get; set; }
            public string unitPrice { get; set; }
            public string discount { get; set; }
        }

        private class Row
        {
            public string articleNr { get; set; }
            public string description { get; set; }
            public string quantity { get; set; }
            public string unitPrice { get; set; }
            public string discount { get; set; }
        }
        
        #endregion

        /// <summary>
        /// Read during Loaded, so it has to be set before the control loads.
        /// </summary>
        public static DependencyProperty SearchObjProperty =
             DependencyProperty.Register("SearchObj", typeof(GarsaTia.Logic.SearchObjects.SearchObject), typeof(TooltipUC));

        public GarsaTia.Logic.SearchObjects.SearchObject SearchObj
        {
            get { return (GarsaTia.Logic.SearchObjects.SearchObject)GetValue(SearchObjProperty); }
            set { SetValue(SearchObjProperty, value); }
        }
        
        #region Constructor
        
        /// <summary>
        /// InitializeComponent is deferred to the Loaded handler, so the named elements are not
        /// available before the control loads.
        /// </summary>
        public TooltipUC()
        {
            Loaded += TooltipUC_Loaded;
        }
        
        #endregion
        #region Event used for Load

        private void TooltipUC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitializeComponent();

                // Only documents get content; for any other SearchObj the layout stays empty.
                if (SearchObj is GarsaTia.Logic.SearchObjects.Document)
                {
                    // fill all DocumentsUserControl properties
                    DocumentProcessing();


                    //Take a values from Objects.O{OBJECT] and RDR1
                    SqlCommand cmd = new SqlCommand();
                    // @@RDR is a placeholder replaced by the document's Tablename. With Tablename
                    // "RDR", the lines come from RDR1 and, in DocumentProcessing, the header comes
                    // from ORDR.
                    cmd.CommandText = @"SELECT ItemCode, Dscription, Quantity, Price, Currency, DiscPrcnt 
                                    FROM @@RDR1
                                    WHERE DocEntry = @docEntry";
                    cmd.CommandText = cmd.CommandText.Replace("@@RDR", ((GarsaTia.Logic.SearchObjects.Document)SearchObj).Tablename);
                    // DocEntry is taken from the search object's Key.
                    cmd.Parameters.AddWithValue("@docEntry", SearchObj.Key);

                    // Rows left from an earlier load are removed before refilling.
                    MyListView.Items.Clear();
                    using (SqlDataReader sqlDataReader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
                    {
                        Row podatak = null;
                        while (sqlDataReader.Read())
                        {
                            podatak = new Row();
                            podatak.articleNr = sqlDataReader["ItemCode"].ToString();
                            podatak.description = sqlDataReader["Dscription"].ToString();
                            podatak.quantity = Convert.ToDouble(sqlDataReader["Quantity"]).ToString();
                            // Price always shows four decimals and discount up to two, both in the
                            // current culture. Price 12.5 in EUR gives "EUR 12.5000"; discount 7.5
                            // gives "7.5" and 10 gives "10".
                            podatak.unitPrice = sqlDataReader["Currency"].ToString() + " " + Convert.ToDouble(sqlDataReader["Price"]).ToString("0.0000");
                            podatak.discount = Convert.ToDouble(sqlDataReader["DiscPrcnt"]).ToString("0.##");
                            // add row in ListView
                            ListViewItem item = new ListViewItem();
                            item.DataContext = podatak;
                            MyListView.Items.Add(podatak);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; everything set before the failure stays visible.
                Debug.WriteMessage("Tooltip exception occurred: " + ex.Message, Debug.DebugLevel.ERROR);
            }
        }
        #endregion
        #region Fill and process class Document

        /// <summary>
        /// Reads the document header, fills the eight label/value pairs, then lets
        /// ExternalEventHandling adjust them.
        /// </summary>
        private void DocumentProcessing()
        {
            SqlCommand cmd = new SqlCommand();
            // Open Amount is DocTotal minus PaidToDate. OverDue Days counts days past DocDueDate
            // only for documents not in status 'C': due three days ago gives 3, while due today,
            // due later or closed gives 0. A missing AvrageLate becomes -1.
            cmd.CommandText = @"SELECT DocDate AS 'Posting Date', DocDueDate AS 'Delivery Date', TaxDate AS 'Document Date', DocTotal-PaidToDate AS 'Open Amount', 
		                                CASE WHEN DocStatus<>'C' AND DATEDIFF(DAY, DocDueDate, GETDATE()) > 0 THEN DATEDIFF(DAY, DocDueDate, GETDATE())  ELSE 0 END AS 'OverDue Days',  
		                                OCTG.PymntGroup AS 'Payment Terms', ISNULL(OCRD.AvrageLate, -1) AS 'Average Delay', (SELECT TOP 1 MainCurncy FROM OADM) AS 'Local Currency'
                                FROM O@@RDR
                                LEFT JOIN OCTG ON O@@RDR.GroupNum = OCTG.GroupNum
                                LEFT JOIN OCRD ON O@@RDR.CardCode = OCRD.CardCode 
                                WHERE O@@RDR.DocEntry = @docEntry";
            cmd.CommandText = cmd.CommandText.Replace("@@RDR", ((GarsaTia.Logic.SearchObjects.Document)SearchObj).Tablename);
            cmd.Parameters.AddWithValue("@docEntry", SearchObj.Key);

            // Define default value in DateTime, to do by default NOT printing
            DateTime dateTimePosting = new DateTime(1, 1, 1);
            DateTime dateTimeDelivery = new DateTime(1, 1, 1);
            DateTime dateTimeDocument = new DateTime(1, 1, 1);
            double openAmount = 0;
            int daysOverDue = 0;
            string paymentTerms = "n.d.";
            int delayAverage = 0;
            string localCurrency = "n.d.";

            using (SqlDataReader Sql_reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                // Only the first row is read.
                if (Sql_reader.Read())
                {
                    // A NULL date or number here makes its Convert call throw, while a NULL
                    // payment term becomes an empty string.
                    dateTimePosting = Convert.ToDateTime(Sql_reader["Posting Date"]);
                    dateTimeDelivery = Convert.ToDateTime(Sql_reader["Delivery Date"]);
                    dateTimeDocument = Convert.ToDateTime(Sql_reader["Document Date"]);
                    openAmount = Convert.ToDouble(Sql_reader["Open Amount"]);
                    daysOverDue = Convert.ToInt32(Sql_reader["OverDue Days"]);
                    paymentTerms = Convert.ToString(Sql_reader["Payment Terms"]);
                    delayAverage = Convert.ToInt32(Sql_reader["Average Delay"]);
                    localCurrency = Convert.ToString(Sql_reader["Local Currency"]);
                }
            }

            // Define and Set ToolTipField with all data from Document properties
            HeaderTitle.Text = ((GarsaTia.Logic.SearchObjects.Document)SearchObj).ObjectName + " " + ((GarsaTia.Logic.SearchObjects.Document)SearchObj).DocNum;
            // Labels are translated by key through LanguageManager; Property8 has its own key even
            // though its value is fixed below.
            Property1.Text = LanguageManager.T(Global.AddOn, "DOC_DocDate");
            Property2.Text = LanguageManager.T(Global.AddOn, "DOC_DeliveryDate");
            Property3.Text = LanguageManager.T(Global.AddOn, "DOC_CreateDate");
            Property4.Text = LanguageManager.T(Global.AddOn, "DOC_OpenAmount");
            Property5.Text = LanguageManager.T(Global.AddOn, "DOC_OverDueDays");
            Property6.Text = LanguageManager.T(Global.AddOn, "DOC_PaymentTerms");
            Property7.Text = LanguageManager.T(Global.AddOn, "DOC_AverageDelay");
            Property8.Text = LanguageManager.T(Global.AddOn, "DOC_Property8");

            // Dates use Global.LongDatePattern with the date format of the connector's default
            // culture, not the thread culture.
            Text1.Text = dateTimePosting.ToString(Global.LongDatePattern, B1Connector.GetB1Connector().DefaultSAPB1CultureInfo.DateTimeFormat);
            Text2.Text = dateTimeDelivery.ToString(Global.LongDatePattern, B1Connector.GetB1Connector().DefaultSAPB1CultureInfo.DateTimeFormat);
            Text3.Text = dateTimeDocument.ToString(Global.LongDatePattern, B1Connector.GetB1Connector().DefaultSAPB1CultureInfo.DateTimeFormat);
            // The amount uses the default double formatting of the current culture without
            // rounding, followed by the local currency.
            Text4.Text = openAmount.ToString() + " " + localCurrency;
            Text5.Text = daysOverDue.ToString();
            Text6.Text = paymentTerms;
            // -1 is the ISNULL substitute for a missing average delay.
            Text7.Text = delayAverage == -1 ? "n.d." : delayAverage.ToString();
            // The eighth value is fixed here; only the external handler can change it.
            Text8.Text = "n.d.";

            // Runs last because it reads the labels and texts set above.
            ExternalEventHandling();
        }

        #endregion
        
        /// <summary>
        /// When a remote tooltip event is registered, sends out the search object's XML, its
        /// category and all eight label/value pairs. Every label and text is then replaced with
        /// what the returned tip holds. Otherwise it does nothing.
        /// </summary>
        private void ExternalEventHandling()
        {
            if (!RemoteAPI.EventRegistered)
                return;

            RemoteAPI.ToolTip tip = new RemoteAPI.ToolTip(SearchObj.GetAsXML(), SearchObj.Category);
            tip.SetProperty(1, Property1.Text, Text1.Text);
            tip.SetProperty(2, Property2.Text, Text2.Text);
            tip.SetProperty(3, Property3.Text, Text3.Text);
            tip.SetProperty(4, Property4.Text, Text4.Text);
            tip.SetProperty(5, Property5.Text, Text5.Text);
            tip.SetProperty(6, Property6.Text, Text6.Text);
            tip.SetProperty(7, Property7.Text, Text7.Text);
            tip.SetProperty(8, Property8.Text, Text8.Text);
            //submit the modified tip object
            tip = (RemoteAPI.ToolTip)RemoteAPI.RegisterToolTip(tip);
            //fill in the changes
            Property1.Text = tip.GetLabel(1);
            Property2.Text = tip.GetLabel(2);
            Property3.Text = tip.GetLabel(3);
            Property4.Text = tip.GetLabel(4);
            Property5.Text = tip.GetLabel(5);
            Property6.Text = tip.GetLabel(6);
            Property7.Text = tip.GetLabel(7);
            Property8.Text = tip.GetLabel(8);

            Text1.Text = tip.GetDescription(1);
            Text2.Text = tip.GetDescription(2);
            Text3.Text = tip.GetDescription(3);
            Text4.Text = tip.GetDescription(4);
            Text5.Text = tip.GetDescription(5);
            Text6.Text = tip.GetDescription(6);
            Text7.Text = tip.GetDescription(7);
            Text8.Text = tip.GetDescription(8);
        }
    }
}
