/*
 * Tooltip control for items. When it loads, it reads the bound SearchObj. If that object is an
 * Item, it looks up the item's stock quantities in OITM by key and fills eight label/value rows,
 * of which only the first three carry data. It then passes the rows to registered RemoteAPI
 * listeners, and their returned labels and values replace what is shown. Any exception in loading
 * is logged and the tooltip stays as far as it got.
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
    /// Interaction logic for TooltipUC_Item.xaml
    /// </summary>
    public partial class TooltipUC_Item : UserControl
    {
        /// <summary>
        /// Registered so XAML can bind the search object. It is read only when Loaded fires, so it
        /// must be set by then.
        /// </summary>
        public static DependencyProperty SearchObjProperty =
                   DependencyProperty.Register("SearchObj", typeof(SearchObject), typeof(TooltipUC_Item));

        public SearchObject SearchObj
        {
            get { return (SearchObject)GetValue(SearchObjProperty); }
            set { SetValue(SearchObjProperty, value); }
        }

        public TooltipUC_Item()
        {
            // All setup waits for Loaded, including InitializeComponent.
            this.Loaded += new RoutedEventHandler(TooltipUC_Item_Loaded);
        }

        private class MyData
        {
            public string itemCode { get; set; }
            public string serialNumber { get; set; }
            public string customerCode { get; set; }
            public string customerName { get; set; }
            public string status { get; set; }
            public string technician { get; set; }
        }

        void TooltipUC_Item_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // InitializeComponent runs here rather than in the constructor, so the named
                // Property and Text elements exist only from this point on.
                this.InitializeComponent();
                if (SearchObj is Item)
                {
                    string inStock = "";
                    string committed = "";
                    string ordered = "";

                    SqlCommand sqlCommand = new SqlCommand();
                    sqlCommand.CommandText =
                        "SELECT OnHand AS 'In Stock', IsCommited AS 'Committed', OnOrder AS 'Ordered' \r\n" +
                        "                                        FROM OITM\r\n" +
                        "                                        WHERE ItemCode = @itemCode";
                    // The item key is passed as a parameter, not joined into the SQL text.
                    sqlCommand.Parameters.AddWithValue("@itemCode", SearchObj.Key);

                    using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(sqlCommand))
                    {
                        // If no row matches the key, the three quantities stay empty strings.
                        if (reader.Read())
                        {
                            inStock = reader["In Stock"].ToString();
                            committed = reader["Committed"].ToString();
                            ordered = reader["Ordered"].ToString();
                        } //end if
                    } //end using

                    // Labels are translated and then get a colon, e.g. "In Stock:".
                    this.Property1.Text = LanguageManager.T(Global.AddOn, "In Stock") + ":";
                    this.Property2.Text = LanguageManager.T(Global.AddOn, "Committed") + ":";
                    this.Property3.Text = LanguageManager.T(Global.AddOn, "Ordered") + ":";
                    // Rows 4 to 8 are blanked so all eight rows are set, and external handlers
                    // receive empty pairs for them.
                    this.Property4.Text = "";
                    this.Property5.Text = "";
                    this.Property6.Text = "";
                    this.Property7.Text = "";
                    this.Property8.Text = "";

                    this.Text1.Text = inStock;
                    this.Text2.Text = committed;
                    this.Text3.Text = ordered;
                    this.Text4.Text = "";
                    this.Text5.Text = "";
                    this.Text6.Text = "";
                    this.Text7.Text = "";
                    this.Text8.Text = "";

                    // Runs after the local values are set, so listeners see them and can replace
                    // them.
                    ExternalEventHandling();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("TooltipUC_Item_Loaded exception occurred: " + ex.Message, Debug.DebugLevel.ERROR);
            }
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
            // Every label and value is overwritten from the returned tooltip, blank rows included,
            // so whatever it returns is what shows.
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
    }
}
