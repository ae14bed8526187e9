// Stand-in for CrystalDecisions.Windows.Forms (Crystal Reports viewer control, Windows only): a plain
// WinForms control with the viewer's tool strip and a page view whose single tab shows the page the
// report stand-in renders (see Engine.cs). Print runs the report's PrintToPrinter.
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public enum ToolPanelViewType
    {
        None = 0,
        GroupTree = 1,
        ParameterPanel = 2
    }

    public class ObjectInfo
    {
        public string Hyperlink { get; set; }
    }

    public class PageMouseEventArgs : EventArgs
    {
        private readonly ObjectInfo objectInfo;

        public PageMouseEventArgs(ObjectInfo objectInfo)
        {
            this.objectInfo = objectInfo;
        }

        public ObjectInfo ObjectInfo
        {
            get { return objectInfo; }
        }

        public bool Handled { get; set; }
    }

    public delegate void PageMouseEventHandler(object source, PageMouseEventArgs e);

    public class PageView : Control
    {
        internal readonly TabControl Tabs = new TabControl();

        internal readonly TextBox Page = new TextBox();

        public PageView()
        {
            TabPage tab = new TabPage("Main Report");
            Page.Multiline = true;
            Page.ReadOnly = true;
            Page.Dock = DockStyle.Fill;
            tab.Controls.Add(Page);
            Tabs.TabPages.Add(tab);
            Tabs.Dock = DockStyle.Fill;
            Controls.Add(Tabs);
        }
    }

    public class CrystalReportViewer : UserControl
    {
        private readonly ToolStrip toolStrip = new ToolStrip();

        private readonly ToolStripButton printButton = new ToolStripButton("Print");

        private readonly PageView pageView = new PageView();

        private object reportSource;

        public event PageMouseEventHandler ClickPage;

        public CrystalReportViewer()
        {
            ToolStripButton exportButton = new ToolStripButton("Export");
            printButton.Click += delegate { PrintReport(); };
            toolStrip.Items.Add(exportButton);
            toolStrip.Items.Add(printButton);
            pageView.Dock = DockStyle.Fill;
            Controls.Add(pageView);
            Controls.Add(toolStrip);
        }

        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                ReportDocument report = value as ReportDocument;
                pageView.Page.Lines = report == null ? new string[0] : report.PageLines().ToArray();
            }
        }

        public bool ShowPrintButton
        {
            get { return printButton.Visible; }
            set { printButton.Visible = value; }
        }

        public int ActiveViewIndex { get; set; }

        public bool DisplayBackgroundEdge { get; set; }

        public bool ReuseParameterValuesOnRefresh { get; set; }

        public ToolPanelViewType ToolPanelView { get; set; }

        public void PrintReport()
        {
            ReportDocument report = reportSource as ReportDocument;
            if (report == null)
                return;
            PrinterSettings settings = new PrinterSettings();
            report.PrintToPrinter(settings, settings.DefaultPageSettings, false);
        }
    }
}
