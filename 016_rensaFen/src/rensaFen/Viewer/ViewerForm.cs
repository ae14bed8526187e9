using System;
using System.Globalization;
using System.Windows.Forms;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.View;
using SwissAddonFramework.UI.Components.Windows;

namespace rensaFen.Viewer
{
    /// <summary>
    /// Preview window of a rendered layout: the report engine's viewer on the report slot, in a
    /// window that stands in the client as form TALLANIX_VIEWER titled with the layout's name.
    /// </summary>
    public class ViewerForm : SAPDotNetForm
    {
        public bool isDesign = false;
        public LDParams ldParams;
        public string layoutName = "";
        public string formTitle = "";
        public PrintdefResolver pr;
        public long Instance;
        public ReportSlot reportSlot;

        private string layoutId;
        private CultureInfo culture;
        private ReportViewer reportViewer;

        public ViewerForm(ReportSlot reportSlot, CultureInfo culture, string layoutId)
            : base(true, "TALLANIX_VIEWER", SwissAddonFramework.Utils.UniqueStringGenerator.Next())
        {
            this.reportSlot = reportSlot;
            this.culture = culture;
            this.layoutId = layoutId;
        }

        public override void LoadToSap(bool insideSAP, bool staThread)
        {
            Text = formTitle != "" ? formTitle : layoutName;
            base.LoadToSap(insideSAP, staThread);
        }

        protected override void InitComponents()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            reportViewer = new ReportViewer();
            reportViewer.Dock = DockStyle.Fill;
            reportViewer.ShowDesigner = false;
            reportViewer.Source = reportSlot;
            Controls.Add(reportViewer);
        }
    }
}
