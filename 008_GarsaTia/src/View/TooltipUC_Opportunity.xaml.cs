/*
 * Tooltip control for sales opportunities. When it loads, it runs InitializeComponent. If the
 * bound SearchObj is an Opportunity, DocumentProcessing reads the name, start and close dates,
 * status, potential amount and gross profit figures from OOPR by key. These are formatted into a
 * header and eight label/value rows. ExternalEventHandling then lets registered RemoteAPI
 * listeners replace every label and value. Exceptions in loading are logged and not rethrown.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using GarsaTia.Logic.SearchObjects;
using Debug = SwissAddonFramework.Messaging.Debug;

namespace GarsaTia.View
{
    /// <summary>
    /// Interaction logic for TooltipUC_Opportunity.xaml
    /// </summary>
    public partial class TooltipUC_Opportunity : UserControl
    {

        public TooltipUC_Opportunity()
        {
            // All setup waits for Loaded, including InitializeComponent.
            this.Loaded += new RoutedEventHandler(TooltipUC_Opportunity_Loaded);
        }

        void TooltipUC_Opportunity_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The named Property, Text and HeaderTitle elements exist only after this call.
                this.InitializeComponent();
                if (SearchObj is Opportunity)
                {

                    DocumentProcessing();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Tooltip exception occurred: " + ex.Message, Debug.DebugLevel.ERROR);
            }
        }

        private void DocumentProcessing()
        {
            // Reads a single opportunity. The column order matters, because the null checks below
            // use positions 1 and 2.
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText =
                    "SELECT ISNULL(Name,'') AS Name, OpenDate, CloseDate, MaxSumLoc, WtSumLoc, SumProfL, PrcnProf, [Status]\r\n" +
                    "                                FROM OOPR\r\n" +
                    "                                WHERE OpprId = @opprId";
            // The key is passed as a parameter, not joined into the SQL text.
            sqlCommand.Parameters.AddWithValue("@opprId", SearchObj.Key);

            // Year 1 marks a missing date. closeDate is tested for it before display.
            DateTime openDate = new DateTime(1, 1, 1);
            DateTime closeDate = new DateTime(1, 1, 1);
            // If no row matches, these defaults are shown: empty strings, year-1 dates and zero
            // amounts.
            string name = "";
            double maxSumLoc = 0;
            double sumProfL = 0;
            double percentageProfit = 0;
            string potStatus = "";

            using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(sqlCommand))
            {
                if (reader.Read())
                {
                    name = reader["Name"].ToString();
                    // Positions 1 and 2 are OpenDate and CloseDate. A null there keeps the year-1
                    // marker.
                    if (reader.IsDBNull(1) == false)
                        openDate = Convert.ToDateTime(reader["OpenDate"]);
                    if (reader.IsDBNull(2) == false)
                        closeDate = Convert.ToDateTime(reader["CloseDate"]);
                    maxSumLoc = Convert.ToDouble(reader["MaxSumLoc"]);
                    sumProfL = Convert.ToDouble(reader["SumProfL"]);
                    percentageProfit = Convert.ToDouble(reader["PrcnProf"]);
                    potStatus = reader["Status"].ToString();
                    // Status codes become translation keys, e.g. "W" becomes "OP_Won", which is
                    // translated below. Any other code is passed to the translator unchanged.
                    if (potStatus == "O")
                        potStatus = "OP_Open";
                    else if (potStatus == "L")
                        potStatus = "OP_Lost";
                    else if (potStatus == "W")
                        potStatus = "OP_Won";
                } //end if
            } //end using

            // The header is the translated object name followed by the opportunity key.
            this.HeaderTitle.Text = LanguageManager.T(Global.AddOn, "Obj 97") + " " + ((Opportunity)SearchObj).Key;

            this.Property1.Text = LanguageManager.T(Global.AddOn, "OP_Name");
            this.Property2.Text = LanguageManager.T(Global.AddOn, "OP_StartDate");
            this.Property3.Text = LanguageManager.T(Global.AddOn, "OP_ClosingDate");
            // Row 4 carries no data, and its value is cleared below.
            this.Property4.Text = LanguageManager.T(Global.AddOn, "");
            this.Property5.Text = LanguageManager.T(Global.AddOn, "Status");
            this.Property6.Text = LanguageManager.T(Global.AddOn, "OP_PotentialAmount");
            this.Property7.Text = LanguageManager.T(Global.AddOn, "OP_GrossProfitTotal");
            this.Property8.Text = LanguageManager.T(Global.AddOn, "OP_GrossProfitPercentual");

            this.Text1.Text = name;
            // Dates use the global long date pattern with the date format of the B1 connection's
            // default culture.
            this.Text2.Text = openDate.ToString(Global.LongDatePattern, B1Connector.GetB1Connector().DefaultSAPB1CultureInfo.DateTimeFormat);
            // With no close date, Text3 is left as it was, not filled with a year-1 date.
            if (closeDate.Year != 1)
            {
                this.Text3.Text = closeDate.ToString(Global.LongDatePattern, B1Connector.GetB1Connector().DefaultSAPB1CultureInfo.DateTimeFormat);
            }

            this.Text4.Text = "";
            this.Text5.Text = LanguageManager.T(Global.AddOn, potStatus);
            // Amounts use plain ToString in the thread's current culture, unlike the dates.
            this.Text6.Text = maxSumLoc.ToString();
            this.Text7.Text = sumProfL.ToString();
            // Up to two decimals with no trailing zeros, e.g. 12.5 gives "12.5" and 20 gives "20".
            this.Text8.Text = percentageProfit.ToString("0.##");
            ExternalEventHandling();
        }

        /// <summary>
        /// Handles all related events for external event registration.
        /// </summary>
		private void ExternalEventHandling()
        {
            //REMOTEAPI
            if (!RemoteAPI.EventRegistered) return;
            // Packs the object as XML with its category, plus all eight label/value pairs, into
            // one tooltip description.
            RemoteAPI.ToolTip tt = new RemoteAPI.ToolTip(SearchObj.GetAsXML(), SearchObj.Category);
            tt.SetProperty(ExternalProperty.Property1, this.Property1.Text, this.Text1.Text);
            tt.SetProperty(ExternalProperty.Property2, this.Property2.Text, this.Text2.Text);
            tt.SetProperty(ExternalProperty.Property3, this.Property3.Text, this.Text3.Text);
            tt.SetProperty(ExternalProperty.Property4, this.Property4.Text, this.Text4.Text);
            tt.SetProperty(ExternalProperty.Property5, this.Property5.Text, this.Text5.Text);
            tt.SetProperty(ExternalProperty.Property6, this.Property6.Text, this.Text6.Text);
            tt.SetProperty(ExternalProperty.Property7, this.Property7.Text, this.Text7.Text);
            tt.SetProperty(ExternalProperty.Property8, this.Property8.Text, this.Text8.Text);
            // Registration returns a tooltip object that is cast back, and its contents are used
            // from here on.
            tt = (RemoteAPI.ToolTip)RemoteAPI.RegisterToolTip(tt);
            // Every label and value is overwritten from the returned tooltip, so listener changes
            // replace the local values.
            this.Property1.Text = tt.GetLabel(ExternalProperty.Property1);
            this.Property2.Text = tt.GetLabel(ExternalProperty.Property2);
            this.Property3.Text = tt.GetLabel(ExternalProperty.Property3);
            this.Property4.Text = tt.GetLabel(ExternalProperty.Property4);
            this.Property5.Text = tt.GetLabel(ExternalProperty.Property5);
            this.Property6.Text = tt.GetLabel(ExternalProperty.Property6);
            this.Property7.Text = tt.GetLabel(ExternalProperty.Property7);
            this.Property8.Text = tt.GetLabel(ExternalProperty.Property8);
            this.Text1.Text = tt.GetDescription(ExternalProperty.Property1);
            this.Text2.Text = tt.GetDescription(ExternalProperty.Property2);
            this.Text3.Text = tt.GetDescription(ExternalProperty.Property3);
            this.Text4.Text = tt.GetDescription(ExternalProperty.Property4);
            this.Text5.Text = tt.GetDescription(ExternalProperty.Property5);
            this.Text6.Text = tt.GetDescription(ExternalProperty.Property6);
            this.Text7.Text = tt.GetDescription(ExternalProperty.Property7);
            this.Text8.Text = tt.GetDescription(ExternalProperty.Property8);
            //REMOTEAPI END
        }

        #region Properties
        /// <summary>
        /// Bindable string property registered on this control type.
        /// </summary>
        public static DependencyProperty SetText1Property =
            DependencyProperty.Register("SetText1", typeof(string), typeof(TooltipUC_Opportunity));

        public string SetText1
        {
            get { return (string)GetValue(SetText1Property); }
            set { SetValue(SetText1Property, value); }
        }

        /// <summary>
        /// Bindable search object. It is read only when Loaded fires, so it must be set by then.
        /// </summary>
        public static DependencyProperty SearchObjProperty =
            DependencyProperty.Register("SearchObj", typeof(SearchObject), typeof(TooltipUC_Opportunity));

        public SearchObject SearchObj
        {
            get { return (SearchObject)GetValue(SearchObjProperty); }
            set { SetValue(SearchObjProperty, value); }
        }
        #endregion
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
    }
}
