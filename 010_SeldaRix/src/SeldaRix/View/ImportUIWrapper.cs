/*
 * Hosts the WPF ImportUI inside an SAP Business One form through the add-on framework's
 * SAPDotNetForm. The form is registered as "COR_Posting" with a fresh unique id on each
 * construction. InitComponents embeds the control through an ElementHost and a DockPanel, sets the
 * translated title, and then resizes the underlying SAP form.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Forms.Integration;
using System.Drawing;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components.Windows;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using System.Windows.Forms;
using SwissAddonFramework.Utils;

using SeldaRix.Logic;

using DockPanel = System.Windows.Controls.DockPanel;

namespace SeldaRix.View
{
    class ImportUIWrapper : SAPDotNetForm
    {
        public ImportUIWrapper(bool savePos) : base(savePos, "COR_Posting", UniqueStringGenerator.Next()) 
        {
        
        }

        /// <summary>
        /// Centres a 350 by 350 rectangle on the SAP desktop. For example, on a 1920 by 1080
        /// desktop the left is 960 - 175 = 785 and the top is 540 - 175 = 365.
        /// </summary>
        protected override System.Drawing.Rectangle GetInitialDimensions()
        {
            int formWidth = 350;
            int formHeight = 350;

            Rectangle dim = new Rectangle(
                (B1Connector.GetB1Connector().Application.Desktop.Width / 2) - (formWidth / 2),
                (B1Connector.GetB1Connector().Application.Desktop.Height / 2) - (formHeight / 2),
                formWidth, formHeight);

            return dim;
        }

        protected override void InitComponents()
        {
            ElementHost e = new ElementHost();
            e.Dock = DockStyle.Fill;

            DockPanel dp = new DockPanel();
            e.Child = dp;
            ImportUI ie = new ImportUI();

            dp.Children.Add(ie);

            this.Text = Utils.Translate("Import Journal Vouchers");
            this.Controls.Add(e);

            // InitComponents overrides the initial 350 by 350 with a 600 by 430 SAP form.
            this.sapForm.Height = 430;
            this.sapForm.Width = 600;
        }
    }
}
