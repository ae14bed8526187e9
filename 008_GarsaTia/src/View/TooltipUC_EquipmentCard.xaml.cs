/*
 * Tooltip control that, once loaded, fills label/value rows for an equipment card search object
 * from the database and then lets an external listener rewrite all eight rows. The load handler
 * reads one OINS row by the search object's key, joined to OHEM. It writes status, item, serial
 * number and customer into Text1–Text4, with translated captions in Property1–Property4, and
 * blanks rows 5 to 8. ExternalEventHandling then passes every row to RemoteAPI and copies back the
 * labels and descriptions it returns. For any other search object type nothing is filled, and any
 * exception is only logged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarsaTia.Data;
using GarsaTia.Logic.AutoCompleteObjects;
using GarsaTia.Logic.SearchObjects;
using SwissAddonFramework;
using System.ComponentModel;
using System.Data.SqlClient;
using SAPbobsCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;

namespace GarsaTia.View
{
    /// <summary>
    /// Interaction logic for TooltipUC_EquipmentCard.xaml
    /// </summary>
    public partial class TooltipUC_EquipmentCard : UserControl
    {
        /// <summary>
        /// Dependency property so the search object can be supplied by binding. It must be set
        /// before Loaded fires, because the load handler reads it at that point.
        /// </summary>
        public static DependencyProperty SearchObjProperty = DependencyProperty.Register(
        "SearchObj", typeof(SearchObject), typeof(TooltipUC_EquipmentCard));

        public SearchObject SearchObj
        {
            get { return (SearchObject)GetValue(SearchObjProperty); }
            set { SetValue(SearchObjProperty, value); }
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

        /// <summary>
        /// Only subscribes to Loaded. Component setup and data loading both happen in that handler.
        /// </summary>
        public TooltipUC_EquipmentCard()
        {
            this.Loaded += new RoutedEventHandler(TooltipUC_EquipmentCard_Loaded);
        }

        void TooltipUC_EquipmentCard_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitializeComponent();

                if (SearchObj is EquipmentCard)
                {
                    string customer = "";
                    string item = "";
                    string sn = "";
                    string status = "";

                    // get data
                    SqlCommand cmd = new SqlCommand();
                    // CASE turns the one-letter status code into an English word. A code not
                    // listed yields NULL, which the reader returns as DBNull, and ToString turns
                    // that into an empty string.
                    cmd.CommandText = @"SELECT insID, customer, custmrName, itemCode, itemName, internalSN, 
                                        CASE OINS.status WHEN 'A' THEN 'Active'
				                                         WHEN 'R' THEN 'Return'
				                                         WHEN 'T' THEN 'Terminated'
				                                         WHEN 'L' THEN 'Loaded'
				                                         WHEN 'I' THEN 'In Repair Lab'
				                                         END AS [status], 
                                        ISNULL(lastName, '') + ', ' + ISNULL(firstName, '') AS  technician
                                        FROM OINS
                                        LEFT JOIN OHEM ON OINS.technician = OHEM.empID  
                                        WHERE OINS.insID = @insID";
                    // The key is passed as a SQL parameter instead of being concatenated into the
                    // command text.
                    cmd.Parameters.AddWithValue("@insID", SearchObj.Key);

                    // If no row matches, the four strings stay empty and the tooltip still shows
                    // its captions with blank values.
                    using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                    {
                        if (reader.Read())
                        {
                            // Code and name are joined with " - ": code C001 and name Sample
                            // Customer give "C001 - Sample Customer".
                            customer = reader["customer"].ToString() + " - " + reader["custmrName"].ToString();
                            item = reader["itemCode"].ToString() + " - " + reader["itemName"].ToString();
                            sn = reader["internalSN"].ToString();
                            status = reader["status"].ToString();
                            string technician = reader["technician"].ToString();
                        }
                    }

                    // setup tooltip

                    Property1.Text = LanguageManager.T(Global.AddOn, "Status") + ":";
                    Property2.Text = LanguageManager.T(Global.AddOn, "EQUIP_itemCode") + ":";
                    Property3.Text = LanguageManager.T(Global.AddOn, "EQUIP_internalSN") + ":";
                    Property4.Text = LanguageManager.T(Global.AddOn, "EQUIP_custmrName") + ":";
                    // Rows 5 to 8 are set to empty strings so that ExternalEventHandling sends
                    // empty values for them.
                    Property5.Text = "";
                    Property6.Text = "";
                    Property7.Text = "";
                    Property8.Text = "";

                    Text1.Text = status;
                    Text2.Text = item;
                    Text3.Text = sn;
                    Text4.Text = customer;
                    Text5.Text = "";
                    Text6.Text = "";
                    Text7.Text = "";
                    Text8.Text = "";

                    // external event
                    ExternalEventHandling();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the tooltip keeps whatever had been filled
                // before the failure.
                Debug.WriteMessage("TooltipUC_EquipmentCard_Loaded exception occurred: " + ex.Message, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Does nothing unless an external event is registered. Otherwise all eight caption/value
        /// pairs are sent in a RemoteAPI.ToolTip built from the object's XML and category. The
        /// labels and descriptions of the object returned by RegisterToolTip then overwrite all
        /// sixteen text blocks.
        /// </summary>
        private void ExternalEventHandling()
        {
            if (RemoteAPI.EventRegistered == false) return;

            var x = new RemoteAPI.ToolTip(SearchObj.GetAsXML(), SearchObj.Category);
            x.SetProperty(1, Property1.Text, Text1.Text);
            x.SetProperty(2, Property2.Text, Text2.Text);
            x.SetProperty(3, Property3.Text, Text3.Text);
            x.SetProperty(4, Property4.Text, Text4.Text);
            x.SetProperty(5, Property5.Text, Text5.Text);
            x.SetProperty(6, Property6.Text, Text6.Text);
            x.SetProperty(7, Property7.Text, Text7.Text);
            x.SetProperty(8, Property8.Text, Text8.Text);

            // The result is cast back to RemoteAPI.ToolTip. A different returned type throws
            // InvalidCastException, which the try/catch in the load handler catches and logs.
            x = (RemoteAPI.ToolTip)RemoteAPI.RegisterToolTip(x);

            Property1.Text = x.GetLabel(1);
            Property2.Text = x.GetLabel(2);
            Property3.Text = x.GetLabel(3);
            Property4.Text = x.GetLabel(4);
            Property5.Text = x.GetLabel(5);
            Property6.Text = x.GetLabel(6);
            Property7.Text = x.GetLabel(7);
            Property8.Text = x.GetLabel(8);
            Text1.Text = x.GetDescription(1);
            Text2.Text = x.GetDescription(2);
            Text3.Text = x.GetDescription(3);
            Text4.Text = x.GetDescription(4);
            Text5.Text = x.GetDescription(5);
            Text6.Text = x.GetDescription(6);
            Text7.Text = x.GetDescription(7);
            Text8.Text = x.GetDescription(8);
        }
    }
}
