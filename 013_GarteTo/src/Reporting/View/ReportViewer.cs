using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.Licensing;
using GarteTo.Reporting.View.Design;
using GarteTo.Reporting.Windows.Forms;
#if REPORT_DESIGNER
using GarteTo.Reporting.Designer.RibbonUI;
#endif
using GarteTo.Reporting.Properties;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Components.Design;
using Action = GarteTo.Reporting.Windows.Forms.Action;
using ActionCollection = GarteTo.Reporting.Windows.Forms.ActionCollection;

namespace GarteTo.Reporting.View
{
	/// <summary>
    /// Displays the document containing the report.
	/// </summary>
	[Docking(DockingBehavior.Ask), 
    LicenseProvider(typeof(ReportLicenseProvider)), LicenseOption("RSS.Win"),
    System.ComponentModel.Designer(typeof(GarteTo.Reporting.View.Design.ReportViewerDesigner))]
    public class ReportViewer : UserControl, ILocalize
	{
        #region Enums, Structs, Constants

	    /// <summary>
	    /// Its constructor skips the license check. DoValidateLicense runs the check on demand.
	    /// </summary>
	    internal class UnlicensedReportViewer : ReportViewer
	    {
            public UnlicensedReportViewer()
                : base(typeof(UnlicensedReportViewer))
	        {
	        }

	        internal void DoValidateLicense()
	        {
	            ValidateLicense();
	        }
	    }
        
        #endregion

        #region Static private fields

        private static GarteToLicense license = null;
        private static Object syncLicense = new Object();

        #endregion

	    #region Private fields

        private IContainer components;
        /// <summary>
        /// This control is disposing by non-user initiative
        /// </summary>
        private bool viewerDisposing = false;
        private ToolTip toolTip;
        private PrintDialog printDialog;

        private LocalizationProvider lp;

        private ViewController viewController;

        private ReportViewEventHandler objectClick;
        private ReportViewEventHandler objectDoubleClick;
        private EventHandler documentLoaded;

        // Toolbar
        private ToolStrip toolBar;
        private ToolStripButton refreshToolStripButton;
        private ToolStripButton editReportToolStripButton;
        private ToolStripButton panToolToolStripButton;
        private ToolStripButton dynamicZoomToolStripButton;
        private ToolStripButton zoomInToolStripButton;
        private ToolStripButton zoomOutToolStripButton;
        private ToolStripButton zoomToRectangleToolStripButton;
        private ToolStripButton fitToWholePageToolStripButton;
        private ToolStripButton fitToPageWidthToolStripButton;
        private ToolStripButton actualSizeToolStripButton;
        private ToolStripButton moveForwardToolStripButton;
        private ToolStripButton singlePageModeToolStripButton;
        private StatusStrip statusStrip;
        private ToolStripButton printToolStripButton;
        private ToolStripButton openToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripButton exportToolStripButton;
        private ToolStripButton showContentToolStripButton;
        private ToolStripButton findToolStripButton;
        private ToolStripButton continuedPageModeToolStripButton;
        private ToolStripButton gotoFirstPageToolStripButton;
        private ToolStripButton gotoPreviousPageToolStripButton;
        private ToolStripButton gotoNextPageToolStripButton;
        private ToolStripButton gotoLastPageToolStripButton;
        private ToolStripButton moveBackwardsToolStripButton;

        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;

        private SplitContainer splitContainer;
        private TreeView contentTreeView;
        private PaintBox paintBox;
        private VScrollBar vScrollBar;
        private Panel panel1;
        private HScrollBar hScrollBar;
        private Panel panel4;
        private ToolStripStatusLabel zoomToolStripStatusLabel;
        private ToolStripStatusLabel hyperLinkToolStripStatusLabel;
        private ToolStripComboBox zoomFactorToolStripComboBox;
        private ToolStripDropDownButton pageNumberToolStripDropDownButton;
        private ContextMenuStrip mouseModeContextMenuStrip;
        private ToolStripMenuItem panToolStripMenuItem;
        private ToolStripMenuItem zoomInToolStripMenuItem;
        private ToolStripMenuItem zoomOutToolStripMenuItem;
        private ToolStripMenuItem dynamicZoomToolStripMenuItem;
        private ToolStripMenuItem windowZoomToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private Timer timer;

	    private IReportSource source;
        private MouseMode mouseMode = MouseMode.Pan;
        private ViewMode viewMode = ViewMode.ContinuedPage;
        private bool showStatusBar = true;
        private ActionCollection actions = new ActionCollection();

        private HistoryStack history = new HistoryStack();

        // Actions
        private Action aboutAction;
        private Action printAction;
        private Action loadAction;
        private Action saveAction;
        private Action exportAction;
        private Action panAction;
        private Action dynamicZoomAction;
        private Action zoomInAction;
        private Action zoomOutAction;
        private Action zoomRectAction;
        private Action findAction;
        private Action findNextAction;
        private Action showContentAction;
        private Action pageWidthAction;
        private Action wholePageAction;
        private Action actualSizeAction;
        private Action forwardAction;
        private Action backwardAction;
        private Action customZoomAction;
        private Action firstPageAction;
        private Action prevPageAction;
        private Action nextPageAction;
        private Action lastPageAction;
        private Action gotoPageAction;
        private Action editReportAction;
        private Action refreshReportAction;
        private Action singlePageAction;
        private Action continuedPageAction;

        #region Find
        private int findCurrentPage;
        private int findCurrentControl;
        private ReportControl foundControl = null;
        private FindForm findForm = null;
        private FindTextArgument findTextArgument = null;
        #endregion
        #endregion

        #region Constructors

        public ReportViewer()
        {
            Initialize();
            ValidateLicense();
        }

        /// <summary>
        /// Used by UnlicensedReportViewer. Unlike the public constructor, it does not validate the
        /// license.
        /// </summary>
        private ReportViewer(Type type)
        {
            Initialize();
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // Set before Source is cleared, so the Source setter skips ResetView during disposal.
            viewerDisposing = disposing;
            if (disposing)
            {
                Source = null;
                // Detached so language changes no longer reach this viewer after disposal.
                Language.CurrentLangugeChanged -= Language_CurrentLangugeChanged;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTip = new ToolTip(components);
            printDialog = new PrintDialog();
            lp = new LocalizationProvider(components);
            toolBar = new ToolStrip();
            printToolStripButton = new ToolStripButton();
            openToolStripButton = new ToolStripButton();
            saveToolStripButton = new ToolStripButton();
            exportToolStripButton = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            showContentToolStripButton = new ToolStripButton();
            findToolStripButton = new ToolStripButton();
            refreshToolStripButton = new ToolStripButton();
            editReportToolStripButton = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            panToolToolStripButton = new ToolStripButton();
            dynamicZoomToolStripButton = new ToolStripButton();
            zoomInToolStripButton = new ToolStripButton();
            zoomOutToolStripButton = new ToolStripButton();
            zoomToRectangleToolStripButton = new ToolStripButton();
            toolStripSeparator3 = new ToolStripSeparator();
            fitToWholePageToolStripButton = new ToolStripButton();
            fitToPageWidthToolStripButton = new ToolStripButton();
            actualSizeToolStripButton = new ToolStripButton();
            zoomFactorToolStripComboBox = new ToolStripComboBox();
            toolStripSeparator4 = new ToolStripSeparator();
            singlePageModeToolStripButton = new ToolStripButton();
            continuedPageModeToolStripButton = new ToolStripButton();
            toolStripSeparator5 = new ToolStripSeparator();
            gotoFirstPageToolStripButton = new ToolStripButton();
            gotoPreviousPageToolStripButton = new ToolStripButton();
            gotoNextPageToolStripButton = new ToolStripButton();
            gotoLastPageToolStripButton = new ToolStripButton();
            toolStripSeparator6 = new ToolStripSeparator();
            moveBackwardsToolStripButton = new ToolStripButton();
            moveForwardToolStripButton = new ToolStripButton();
            statusStrip = new StatusStrip();
            pageNumberToolStripDropDownButton = new ToolStripDropDownButton();
            zoomToolStripStatusLabel = new ToolStripStatusLabel();
            hyperLinkToolStripStatusLabel = new ToolStripStatusLabel();
            splitContainer = new SplitContainer();
            contentTreeView = new TreeView();
            mouseModeContextMenuStrip = new ContextMenuStrip(components);
            panToolStripMenuItem = new ToolStripMenuItem();
            zoomInToolStripMenuItem = new ToolStripMenuItem();
            zoomOutToolStripMenuItem = new ToolStripMenuItem();
            dynamicZoomToolStripMenuItem = new ToolStripMenuItem();
            windowZoomToolStripMenuItem = new ToolStripMenuItem();
            vScrollBar = new VScrollBar();
            panel1 = new Panel();
            hScrollBar = new HScrollBar();
            panel4 = new Panel();
            paintBox = new PaintBox();
            toolBar.SuspendLayout();
            statusStrip.SuspendLayout();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            mouseModeContextMenuStrip.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // toolTip
            // 
            lp.SetLocalization(toolTip, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            // 
            // printDialog
            // 
            printDialog.AllowSomePages = true;
            lp.SetLocalization(printDialog, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            // 
            // lp
            // 
            lp.SetLocalization(lp, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            // 
            // toolBar
            // 
            toolBar.GripStyle = ToolStripGripStyle.Hidden;
            toolBar.Items.AddRange(new ToolStripItem[] {
                printToolStripButton,
                openToolStripButton,
                saveToolStripButton,
                exportToolStripButton,
                toolStripSeparator1,
                showContentToolStripButton,
                findToolStripButton,
                refreshToolStripButton,
                editReportToolStripButton,
                toolStripSeparator2,
                panToolToolStripButton,
                dynamicZoomToolStripButton,
                zoomInToolStripButton,
                zoomOutToolStripButton,
                zoomToRectangleToolStripButton,
                toolStripSeparator3,
                fitToWholePageToolStripButton,
                fitToPageWidthToolStripButton,
                actualSizeToolStripButton,
                zoomFactorToolStripComboBox,
                toolStripSeparator4,
                singlePageModeToolStripButton,
                continuedPageModeToolStripButton,
                toolStripSeparator5,
                gotoFirstPageToolStripButton,
                gotoPreviousPageToolStripButton,
                gotoNextPageToolStripButton,
                gotoLastPageToolStripButton,
                toolStripSeparator6,
                moveBackwardsToolStripButton,
                moveForwardToolStripButton});
            toolBar.LayoutStyle = ToolStripLayoutStyle.Flow;
            lp.SetLocalization(toolBar, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            toolBar.Location = new System.Drawing.Point(0, 0);
            toolBar.Name = "toolBar";
            toolBar.Size = new System.Drawing.Size(677, 23);
            toolBar.TabIndex = 7;
            toolBar.Text = "toolStrip1";
            // 
            // printToolStripButton
            // 
            printToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            printToolStripButton.Image = Resources.Print;
            printToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(printToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            printToolStripButton.Name = "printToolStripButton";
            printToolStripButton.Size = new System.Drawing.Size(23, 20);
            printToolStripButton.Text = "toolStripButton1";
            // 
            // openToolStripButton
            // 
            openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            openToolStripButton.Image = Resources.Open;
            openToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(openToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            openToolStripButton.Name = "openToolStripButton";
            openToolStripButton.Size = new System.Drawing.Size(23, 20);
            openToolStripButton.Text = "toolStripButton2";
            // 
            // saveToolStripButton
            // 
            saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            saveToolStripButton.Image = Resources.Save;
            saveToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(saveToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            saveToolStripButton.Name = "saveToolStripButton";
            saveToolStripButton.Size = new System.Drawing.Size(23, 20);
            saveToolStripButton.Text = "toolStripButton3";
            // 
            // exportToolStripButton
            // 
            exportToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            exportToolStripButton.Image = Resources.Export;
            exportToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(exportToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            exportToolStripButton.Name = "exportToolStripButton";
            exportToolStripButton.Size = new System.Drawing.Size(23, 20);
            exportToolStripButton.Text = "toolStripButton4";
            // 
            // toolStripSeparator1
            // 
            lp.SetLocalization(toolStripSeparator1, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // showContentToolStripButton
            // 
            showContentToolStripButton.CheckOnClick = true;
            showContentToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            showContentToolStripButton.Image = Resources.ShowContent;
            showContentToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(showContentToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            showContentToolStripButton.Name = "showContentToolStripButton";
            showContentToolStripButton.Size = new System.Drawing.Size(23, 20);
            showContentToolStripButton.Text = "toolStripButton5";
            // 
            // findToolStripButton
            // 
            findToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            findToolStripButton.Image = Resources.Find;
            findToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(findToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            findToolStripButton.Name = "findToolStripButton";
            findToolStripButton.Size = new System.Drawing.Size(23, 20);
            findToolStripButton.Text = "toolStripButton6";
            // 
            // refreshToolStripButton
            // 
            refreshToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            refreshToolStripButton.Image = Resources.Refresh;
            refreshToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(refreshToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            refreshToolStripButton.Name = "refreshToolStripButton";
            refreshToolStripButton.Size = new System.Drawing.Size(23, 20);
            refreshToolStripButton.Text = "toolStripButton1";
            // 
            // editReportToolStripButton
            // 
            editReportToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            editReportToolStripButton.Image = Resources.EditReport;
            editReportToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(editReportToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            editReportToolStripButton.Name = "editReportToolStripButton";
            editReportToolStripButton.Size = new System.Drawing.Size(23, 20);
            editReportToolStripButton.Text = "toolStripButton2";
            // 
            // toolStripSeparator2
            // 
            lp.SetLocalization(toolStripSeparator2, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // panToolToolStripButton
            // 
            panToolToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            panToolToolStripButton.Image = Resources.PanTool;
            panToolToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(panToolToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            panToolToolStripButton.Name = "panToolToolStripButton";
            panToolToolStripButton.Size = new System.Drawing.Size(23, 20);
            panToolToolStripButton.Text = "toolStripButton3";
            // 
            // dynamicZoomToolStripButton
            // 
            dynamicZoomToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            dynamicZoomToolStripButton.Image = Resources.DynamicZoom;
            dynamicZoomToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(dynamicZoomToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            dynamicZoomToolStripButton.Name = "dynamicZoomToolStripButton";
            dynamicZoomToolStripButton.Size = new System.Drawing.Size(23, 20);
            dynamicZoomToolStripButton.Text = "toolStripButton4";
            // 
            // zoomInToolStripButton
            // 
            zoomInToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            zoomInToolStripButton.Image = Resources.ZoomIn;
            zoomInToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(zoomInToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            zoomInToolStripButton.Name = "zoomInToolStripButton";
            zoomInToolStripButton.Size = new System.Drawing.Size(23, 20);
            zoomInToolStripButton.Text = "toolStripButton5";
            // 
            // zoomOutToolStripButton
            // 
            zoomOutToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            zoomOutToolStripButton.Image = Resources.ZoomOut;
            zoomOutToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(zoomOutToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            zoomOutToolStripButton.Name = "zoomOutToolStripButton";
            zoomOutToolStripButton.Size = new System.Drawing.Size(23, 20);
            zoomOutToolStripButton.Text = "toolStripButton6";
            // 
            // zoomToRectangleToolStripButton
            // 
            zoomToRectangleToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            zoomToRectangleToolStripButton.Image = Resources.RegionZoom;
            zoomToRectangleToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(zoomToRectangleToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            zoomToRectangleToolStripButton.Name = "zoomToRectangleToolStripButton";
            zoomToRectangleToolStripButton.Size = new System.Drawing.Size(23, 20);
            zoomToRectangleToolStripButton.Text = "toolStripButton1";
            // 
            // toolStripSeparator3
            // 
            lp.SetLocalization(toolStripSeparator3, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // fitToWholePageToolStripButton
            // 
            fitToWholePageToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            fitToWholePageToolStripButton.Image = Resources.FitWholePage;
            fitToWholePageToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(fitToWholePageToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            fitToWholePageToolStripButton.Name = "fitToWholePageToolStripButton";
            fitToWholePageToolStripButton.Size = new System.Drawing.Size(23, 20);
            fitToWholePageToolStripButton.Text = "toolStripButton2";
            // 
            // fitToPageWidthToolStripButton
            // 
            fitToPageWidthToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            fitToPageWidthToolStripButton.Image = Resources.FitToPageWidth;
            fitToPageWidthToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(fitToPageWidthToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            fitToPageWidthToolStripButton.Name = "fitToPageWidthToolStripButton";
            fitToPageWidthToolStripButton.Size = new System.Drawing.Size(23, 20);
            fitToPageWidthToolStripButton.Text = "toolStripButton3";
            // 
            // actualSizeToolStripButton
            // 
            actualSizeToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            actualSizeToolStripButton.Image = Resources.ActualSize;
            actualSizeToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(actualSizeToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            actualSizeToolStripButton.Name = "actualSizeToolStripButton";
            actualSizeToolStripButton.Size = new System.Drawing.Size(23, 20);
            actualSizeToolStripButton.Text = "toolStripButton4";
            // 
            // zoomFactorToolStripComboBox
            // 
            lp.SetLocalization(zoomFactorToolStripComboBox, new LocalizationBindCollection(lp, (IList)new LocalizationBind[] {
                new LocalizationBind("Reporting.View.ReportViewer", "CustomZoom.ActionToolTip", "ToolTipText", "Custom zoom")}));
            zoomFactorToolStripComboBox.Name = "zoomFactorToolStripComboBox";
            zoomFactorToolStripComboBox.Size = new System.Drawing.Size(75, 23);
            zoomFactorToolStripComboBox.SelectedIndexChanged += zoomFactorToolStripComboBox_SelectedIndexChanged;
            zoomFactorToolStripComboBox.KeyDown += zoomFactorToolStripComboBox_KeyDown;
            zoomFactorToolStripComboBox.Leave += zoomFactorToolStripComboBox_Leave;
            // 
            // toolStripSeparator4
            // 
            lp.SetLocalization(toolStripSeparator4, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // singlePageModeToolStripButton
            // 
            singlePageModeToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            singlePageModeToolStripButton.Image = Resources.SinglePageMode;
            singlePageModeToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(singlePageModeToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            singlePageModeToolStripButton.Name = "singlePageModeToolStripButton";
            singlePageModeToolStripButton.Size = new System.Drawing.Size(23, 20);
            singlePageModeToolStripButton.Text = "toolStripButton6";
            // 
            // continuedPageModeToolStripButton
            // 
            continuedPageModeToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            continuedPageModeToolStripButton.Image = Resources.ContinuedPageMode;
            continuedPageModeToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(continuedPageModeToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            continuedPageModeToolStripButton.Name = "continuedPageModeToolStripButton";
            continuedPageModeToolStripButton.Size = new System.Drawing.Size(23, 20);
            continuedPageModeToolStripButton.Text = "toolStripButton5";
            // 
            // toolStripSeparator5
            // 
            lp.SetLocalization(toolStripSeparator5, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // gotoFirstPageToolStripButton
            // 
            gotoFirstPageToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            gotoFirstPageToolStripButton.Image = Resources.GotoFirstPage;
            gotoFirstPageToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(gotoFirstPageToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            gotoFirstPageToolStripButton.Name = "gotoFirstPageToolStripButton";
            gotoFirstPageToolStripButton.Size = new System.Drawing.Size(23, 20);
            gotoFirstPageToolStripButton.Text = "toolStripButton6";
            // 
            // gotoPreviousPageToolStripButton
            // 
            gotoPreviousPageToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            gotoPreviousPageToolStripButton.Image = Resources.GotoPreviewsPage;
            gotoPreviousPageToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(gotoPreviousPageToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            gotoPreviousPageToolStripButton.Name = "gotoPreviousPageToolStripButton";
            gotoPreviousPageToolStripButton.Size = new System.Drawing.Size(23, 20);
            gotoPreviousPageToolStripButton.Text = "toolStripButton7";
            // 
            // gotoNextPageToolStripButton
            // 
            gotoNextPageToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            gotoNextPageToolStripButton.Image = Resources.GotoNextPage;
            gotoNextPageToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(gotoNextPageToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            gotoNextPageToolStripButton.Name = "gotoNextPageToolStripButton";
            gotoNextPageToolStripButton.Size = new System.Drawing.Size(23, 20);
            gotoNextPageToolStripButton.Text = "toolStripButton5";
            // 
            // gotoLastPageToolStripButton
            // 
            gotoLastPageToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            gotoLastPageToolStripButton.Image = Resources.GotoLastPage;
            gotoLastPageToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(gotoLastPageToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            gotoLastPageToolStripButton.Name = "gotoLastPageToolStripButton";
            gotoLastPageToolStripButton.Size = new System.Drawing.Size(23, 20);
            gotoLastPageToolStripButton.Text = "toolStripButton6";
            // 
            // toolStripSeparator6
            // 
            lp.SetLocalization(toolStripSeparator6, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(6, 23);
            // 
            // moveBackwardsToolStripButton
            // 
            moveBackwardsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            moveBackwardsToolStripButton.Image = Resources.MoveBackward;
            moveBackwardsToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(moveBackwardsToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            moveBackwardsToolStripButton.Name = "moveBackwardsToolStripButton";
            moveBackwardsToolStripButton.Size = new System.Drawing.Size(23, 20);
            moveBackwardsToolStripButton.Text = "toolStripButton7";
            // 
            // moveForwardToolStripButton
            // 
            moveForwardToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            moveForwardToolStripButton.Image = Resources.MoveForward;
            moveForwardToolStripButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(moveForwardToolStripButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            moveForwardToolStripButton.Name = "moveForwardToolStripButton";
            moveForwardToolStripButton.Size = new System.Drawing.Size(23, 20);
            moveForwardToolStripButton.Text = "toolStripButton5";
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new ToolStripItem[] {
                pageNumberToolStripDropDownButton,
                zoomToolStripStatusLabel,
                hyperLinkToolStripStatusLabel});
            lp.SetLocalization(statusStrip, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            statusStrip.Location = new System.Drawing.Point(0, 487);
            statusStrip.Name = "statusStrip";
            statusStrip.Size = new System.Drawing.Size(677, 22);
            statusStrip.TabIndex = 8;
            statusStrip.Text = "statusStrip";
            // 
            // pageNumberToolStripDropDownButton
            // 
            pageNumberToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            pageNumberToolStripDropDownButton.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(pageNumberToolStripDropDownButton, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            pageNumberToolStripDropDownButton.Margin = new System.Windows.Forms.Padding(6, 2, 6, 0);
            pageNumberToolStripDropDownButton.Name = "pageNumberToolStripDropDownButton";
            pageNumberToolStripDropDownButton.Size = new System.Drawing.Size(90, 20);
            pageNumberToolStripDropDownButton.Text = "PageNumber";
            pageNumberToolStripDropDownButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // zoomToolStripStatusLabel
            // 
            lp.SetLocalization(zoomToolStripStatusLabel, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            zoomToolStripStatusLabel.Margin = new System.Windows.Forms.Padding(6, 3, 3, 2);
            zoomToolStripStatusLabel.Name = "zoomToolStripStatusLabel";
            zoomToolStripStatusLabel.Size = new System.Drawing.Size(39, 17);
            zoomToolStripStatusLabel.Text = "Zoom";
            zoomToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // hyperLinkToolStripStatusLabel
            // 
            lp.SetLocalization(hyperLinkToolStripStatusLabel, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            hyperLinkToolStripStatusLabel.Margin = new System.Windows.Forms.Padding(6, 3, 6, 2);
            hyperLinkToolStripStatusLabel.Name = "hyperLinkToolStripStatusLabel";
            hyperLinkToolStripStatusLabel.Size = new System.Drawing.Size(500, 17);
            hyperLinkToolStripStatusLabel.Spring = true;
            hyperLinkToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.FixedPanel = FixedPanel.Panel1;
            lp.SetLocalization(splitContainer, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            splitContainer.Location = new System.Drawing.Point(0, 23);
            splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.Controls.Add(contentTreeView);
            lp.SetLocalization(splitContainer.Panel1, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.Controls.Add(paintBox);
            splitContainer.Panel2.Controls.Add(vScrollBar);
            splitContainer.Panel2.Controls.Add(panel1);
            lp.SetLocalization(splitContainer.Panel2, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            splitContainer.Size = new System.Drawing.Size(677, 464);
            splitContainer.SplitterDistance = 199;
            splitContainer.TabIndex = 9;
            // 
            // contentTreeView
            // 
            contentTreeView.Dock = DockStyle.Fill;
            contentTreeView.HotTracking = true;
            lp.SetLocalization(contentTreeView, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            contentTreeView.Location = new System.Drawing.Point(0, 0);
            contentTreeView.Name = "contentTreeView";
            contentTreeView.Size = new System.Drawing.Size(199, 464);
            contentTreeView.TabIndex = 5;
            contentTreeView.AfterSelect += contentTreeView_AfterSelect;
            contentTreeView.Leave += contentTreeView_Leave;
            // 
            // mouseModeContextMenuStrip
            // 
            mouseModeContextMenuStrip.Items.AddRange(new ToolStripItem[] {
                panToolStripMenuItem,
                zoomInToolStripMenuItem,
                zoomOutToolStripMenuItem,
                dynamicZoomToolStripMenuItem,
                windowZoomToolStripMenuItem});
            lp.SetLocalization(mouseModeContextMenuStrip, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            mouseModeContextMenuStrip.Name = "mouseModeContextMenuStrip";
            mouseModeContextMenuStrip.Size = new System.Drawing.Size(154, 114);
            // 
            // panToolStripMenuItem
            // 
            panToolStripMenuItem.Image = Resources.PanTool;
            panToolStripMenuItem.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(panToolStripMenuItem, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            panToolStripMenuItem.Name = "panToolStripMenuItem";
            panToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            panToolStripMenuItem.Text = "Pan";
            // 
            // zoomInToolStripMenuItem
            // 
            zoomInToolStripMenuItem.Image = Resources.ZoomIn;
            zoomInToolStripMenuItem.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(zoomInToolStripMenuItem, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            zoomInToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            zoomInToolStripMenuItem.Text = "ZoomIn";
            // 
            // zoomOutToolStripMenuItem
            // 
            zoomOutToolStripMenuItem.Image = Resources.ZoomOut;
            zoomOutToolStripMenuItem.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(zoomOutToolStripMenuItem, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            zoomOutToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            zoomOutToolStripMenuItem.Text = "ZoomOut";
            // 
            // dynamicZoomToolStripMenuItem
            // 
            dynamicZoomToolStripMenuItem.Image = Resources.DynamicZoom;
            dynamicZoomToolStripMenuItem.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(dynamicZoomToolStripMenuItem, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            dynamicZoomToolStripMenuItem.Name = "dynamicZoomToolStripMenuItem";
            dynamicZoomToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            dynamicZoomToolStripMenuItem.Text = "DynamicZoom";
            // 
            // windowZoomToolStripMenuItem
            // 
            windowZoomToolStripMenuItem.Image = Resources.RegionZoom;
            windowZoomToolStripMenuItem.ImageTransparentColor = Color.Magenta;
            lp.SetLocalization(windowZoomToolStripMenuItem, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            windowZoomToolStripMenuItem.Name = "windowZoomToolStripMenuItem";
            windowZoomToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            windowZoomToolStripMenuItem.Text = "WindowZoom";
            // 
            // vScrollBar
            // 
            vScrollBar.Dock = DockStyle.Right;
            vScrollBar.Enabled = false;
            vScrollBar.LargeChange = 1;
            lp.SetLocalization(vScrollBar, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            vScrollBar.Location = new System.Drawing.Point(457, 0);
            vScrollBar.Name = "vScrollBar";
            vScrollBar.Size = new System.Drawing.Size(17, 447);
            vScrollBar.TabIndex = 8;
            vScrollBar.Scroll += vScrollBar_Scroll;
            // 
            // panel1
            // 
            panel1.Controls.Add(hScrollBar);
            panel1.Controls.Add(panel4);
            panel1.Dock = DockStyle.Bottom;
            lp.SetLocalization(panel1, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            panel1.Location = new System.Drawing.Point(0, 447);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(474, 17);
            panel1.TabIndex = 7;
            // 
            // hScrollBar
            // 
            hScrollBar.Dock = DockStyle.Fill;
            hScrollBar.Enabled = false;
            hScrollBar.LargeChange = 1;
            lp.SetLocalization(hScrollBar, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            hScrollBar.Location = new System.Drawing.Point(0, 0);
            hScrollBar.Name = "hScrollBar";
            hScrollBar.Size = new System.Drawing.Size(457, 17);
            hScrollBar.TabIndex = 8;
            hScrollBar.Scroll += hScrollBar_Scroll;
            // 
            // panel4
            // 
            panel4.Dock = DockStyle.Right;
            lp.SetLocalization(panel4, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            panel4.Location = new System.Drawing.Point(457, 0);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(17, 17);
            panel4.TabIndex = 7;
            // 
            // paintBox
            // 
            paintBox.BackColor = SystemColors.GrayText;
            paintBox.ContextMenuStrip = mouseModeContextMenuStrip;
            paintBox.Dock = DockStyle.Fill;
            lp.SetLocalization(paintBox, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            paintBox.Location = new System.Drawing.Point(0, 0);
            paintBox.Name = "paintBox";
            paintBox.Size = new System.Drawing.Size(457, 447);
            paintBox.TabIndex = 9;
            paintBox.Paint += paintBox_Paint;
            paintBox.MouseMove += paintBox_MouseMove;
            paintBox.MouseDown += paintBox_MouseDown;
            paintBox.Resize += paintBox_Resize;
            paintBox.MouseUp += paintBox_MouseUp;
            paintBox.KeyDown += paintBox_KeyDown;
            // 
            // ReportViewer
            // 
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(splitContainer);
            Controls.Add(statusStrip);
            Controls.Add(toolBar);
            lp.SetLocalization(this, new LocalizationBindCollection(lp, (IList)new LocalizationBind[0]));
            Name = "ReportViewer";
            Size = new System.Drawing.Size(677, 509);
            VisibleChanged += ReportViewer_VisibleChanged;
            toolBar.ResumeLayout(false);
            toolBar.PerformLayout();
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.ResumeLayout(false);
            mouseModeContextMenuStrip.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Initialization

        private void Initialize()
        {
            InitializeComponent();
            SetStyle(ControlStyles.Selectable, true);
            paintBox.Cursor = ReportCursors.Pan;
            // The wheel is taken from the viewer itself, not from paintBox.
            MouseWheel += paintBox_MouseWheel;
            // A document rendered before the window handle existed is picked up when the handle is
            // created.
            HandleCreated += ReportViewer_HandleCreated;
            // Both assemblies are initialized in every constructor path, before any report object
            // is created.
            GarteTo.Framework.Initializator.InitializeAssembly(typeof(GarteTo.Framework.Initializator).Assembly);
            GarteTo.Framework.Initializator.InitializeAssembly(typeof(ReportControl).Assembly);
            // Actions must exist before ResetView. ResetView sets ViewController, and that path
            // ends in UpdateActions, which reads every action field.
            PrepareActions();
            InitStatusBar();
            ResetView();
            vScrollBar.ValueChanged += vScrollBar_ValueChanged;
            vScrollBar.Scroll += vScrollBar_Scroll;
            Language.CurrentLangugeChanged += Language_CurrentLangugeChanged;
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Keeps Value below Maximum. The assignment raises ValueChanged once more, and that
            // second call ends because the value is then in range.
            if (vScrollBar.Value >= vScrollBar.Maximum)
            {
                vScrollBar.Value = vScrollBar.Maximum - 1;
            }
        }

        #endregion

        #region License related

        private void ValidateLicense(Type type)
        {
            bool noException = true;
            if (license == null)
            {
                // The license is static, so it is shared by all viewers and validated once. The
                // second null check inside the lock stops a thread that waited from validating
                // again.
                lock (syncLicense)
                {
                    if (license == null)
                    {
                        try
                        {
                            // noException stays true only when the license was already cached on
                            // entry, and only then is the provider check below run. After a
                            // LicenseException the license stays null, so a later viewer tries
                            // again.
                            noException = false;
                            license = (GarteToLicense)LicenseManager.Validate(type, this);
                        }
                            // ReSharper disable EmptyGeneralCatchClause
                        catch (LicenseException)
                        {
                        }
                        // ReSharper restore EmptyGeneralCatchClause
                    }
                }
            }

            if (noException)
            {
                GarteToLicenseProvider.ValidateLicense(license, typeof(ReportViewer));
            }
        }

        private void ValidateLicense()
        {
            // A LicenseException from validation is not passed to the caller, so construction
            // continues.
            try
            {
                ValidateLicense(typeof(ReportViewer));
            }
            catch (LicenseException)
            {
            }
        }
		
        #endregion

        #region Public properties, methods
        #region Properties
        [GarteTo.Framework.ExcludeDocumentation]
        [Browsable(false)]
        internal bool IsTrialLicence
        {
            // A missing license counts as a trial.
            get { return license == null || license.IsTrial || license.IsExpire(typeof(ReportViewer)); }
        }

        [DefaultValue("")]
        [Browsable(false)]
        public string StringRegKey
        {
            get { return string.Empty; }
            set
            {
            }
        }

        /// <summary>
        /// Validates and set a new license
        /// </summary>
        /// <param name="newRegKey">New license serial number</param>
        private void SetRegKey(string newRegKey)
        {
            // Acts only at design time, and only for a key that does not validate against the
            // current license.
            if (DesignMode && !LicensingUtilities.ValidRegKey(license, newRegKey))
            {
                license = LicensingUtilities.CheckRegKey(license, newRegKey);
                // Start a timer to update property if licence is changed
                timer = new Timer();
                timer.Interval = 1000;
                timer.Tick += timer_Tick;
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// Marks a component as modified, so data will be stored
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> </param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // One-shot: the timer stops on its first tick and reports StringRegKey as changed so
            // the designer stores it.
            timer.Enabled = false;
            // Update component if it is still available
            if (Site != null && Site.DesignMode)
            {
                IComponentChangeService changeService =
                    (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));

                if (changeService != null)
                {
                    changeService.OnComponentChanged(this,
                                                     TypeDescriptor.GetProperties(this)["StringRegKey"], StringRegKey, StringRegKey);
                }
            }
        }

        [Browsable(false)]
        public ViewMode ViewMode
        {
            // The mode is read from the current controller's type. The stored field is returned
            // only when neither page view is active, as when there is no document.
            get 
            {
                if (ViewController is SinglePageView)
                {
                    return ViewMode.SinglePage;
                }
                if (ViewController is ContinuedPageView)
                {
                    return ViewMode.ContinuedPage;
                }
                return viewMode;
            }
            set 
            {
                if (value != ViewMode)
                {
                    viewMode = value;

                    // Without a document the new mode is only stored, and NewViewController
                    // applies it when a document arrives. The new controller is synced from the
                    // old one.
                    if (Document != null)
                    {
                        ViewController = NewViewController(ViewController);
                    }
                    RememberPosition();
                }
            }
        }

		#region Visible

		/// <summary> 
		/// Show status bar
		/// </summary>
		[Category("ToolBar"),
		Description("Show StatusBar")]
		[DefaultValue(true)]
		public bool ShowStatusBar
		{
			get { return showStatusBar; }
			set 
			{ 
				showStatusBar = value;
				UpdateStatusBar();
			}
		}

		/// <summary>
		/// Show status bar resizer
		/// </summary>
		[Category("ToolBar")]
		[Description("Show StatusBarGrip")]
		[DefaultValue(true)]
		public bool ShowStatusBarGrip
		{
			get { return statusStrip.SizingGrip; }
			set { statusStrip.SizingGrip = value; }
		}

		/// <summary>
		/// Show print button in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Print button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowPrint
		{
			get { return printAction.Visible; }
			set 
			{
				if (printAction.Visible != value)
				{
					printAction.Visible = value;
				
					UpdateToolbar();
				}
			}
		}
	
		/// <summary>
		/// Show open button in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Open report button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowOpen
		{
			get { return loadAction.Visible; }
			set
			{
				if (loadAction.Visible != value)
				{
					loadAction.Visible = value;

					UpdateToolbar();
				}
			}
		}
	
		/// <summary>
		/// Show save button in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Save report button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowSave
		{
			get { return saveAction.Visible; }
			set
			{
				if (saveAction.Visible != value)
				{
					saveAction.Visible = value;

					UpdateToolbar();
				}
			}
		}
	
		/// <summary>
		/// Show export button in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Export Report button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowExport 
		{
			get { return exportAction.Visible; }
			set
			{
				if (exportAction.Visible != value)
				{
					exportAction.Visible = value;
				
					UpdateToolbar();
				}
			}
		}
	
		/// <summary>
		/// Show "Find" button in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Find button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowFind
		{
			get { return findAction.Visible; }
			set
			{
				if (findAction.Visible != value)
				{
					findAction.Visible = value;

					UpdateToolbar();
				}
			}
		}
	
		/// <summary>
		/// Show content
		/// </summary>
		[Category("ToolBar")]
        [Description("Show Content button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowContent
		{
			get { return showContentAction.Visible; }
			set
			{
				if (showContentAction.Visible != value)
				{
					showContentAction.Visible = value;
					UpdateToolbar();
				}
			}
		}
	
		/// <summary>
		/// Show scale panel in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Zoom button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowScale
		{
			get { return zoomInAction.Visible; }
			set
			{
				panAction.Visible = value;
				zoomInAction.Visible = value;
				zoomOutAction.Visible = value;
				dynamicZoomAction.Visible = value;
				zoomRectAction.Visible = value;
				actualSizeAction.Visible = value;
				wholePageAction.Visible = value;
				pageWidthAction.Visible = value;
				zoomFactorToolStripComboBox.Visible = value;
				
				UpdateToolbar();
			}
		}

		/// <summary>
		/// Show refresh button in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Refresh button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowRefresh
		{
			get { return refreshReportAction.Visible; }
			set
			{
				if (refreshReportAction.Visible != value)
				{
					refreshReportAction.Visible = value;
				
					UpdateToolbar();
				}
			}
		}

		/// <summary>
		/// Show designer button in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Designer button on ToolBar")]
		[DefaultValue(true)]
		public bool ShowDesigner
		{
			get { return editReportAction.Visible; }
			set
			{
				if (editReportAction.Visible != value)
				{
					editReportAction.Visible = value;
				
					UpdateToolbar();
				}
			}
		}

		/// <summary>
		/// Show page navigator in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Page Navigator buttons on ToolBar")]
		[DefaultValue(true)]
		public bool ShowPageNavigator
		{
			get { return firstPageAction.Visible; }
			set
			{
				firstPageAction.Visible = value;
				prevPageAction.Visible = value;
				nextPageAction.Visible = value;
				lastPageAction.Visible = value;
			
				UpdateToolbar();
			}
		}

		/// <summary>
		/// Show forward/backwards buttons in the tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show Forward and Backward buttons on ToolBar")]
		[DefaultValue(true)]
		public bool ShowNavigator
		{
			get { return backwardAction.Visible; }
			set
			{
				backwardAction.Visible = value;
				forwardAction.Visible = value;
			
				UpdateToolbar();
			}
		}

		/// <summary>
		/// Show tollbar
		/// </summary>
		[Category("ToolBar")]
		[Description("Show ToolBar")]
		[DefaultValue(true)]
		public bool ShowToolBar
		{
			get {return toolBar.Visible;}
			set
			{ 
				toolBar.Visible = value;
				UpdateToolbar();
			}
		}

		#endregion
	
		[Editor(typeof(AboutEditor), typeof(System.Drawing.Design.UITypeEditor)), EditorBrowsable(EditorBrowsableState.Never)]
		public string About
		{
			get { return AboutForm.Copyright; }
		}

        [DefaultValue(null)]
		public IReportSource Source
		{
            get { return source; }
			set
			{
                // The handler moves from the old source to the new one, so a render that finishes
                // on a replaced source no longer resets this viewer.
                if (source != null)
                {
                    source.RenderCompleted -= DocPrepared;
                }
				source = value;

                if (source != null)
                {
                    source.RenderCompleted += DocPrepared;
                }

			    // During disposal the view is not rebuilt, because Dispose clears Source while
			    // controls are being torn down.
			    if (!viewerDisposing)
			    {
			        ResetView();
			    }
			}
		}

		/// <summary>
		/// Current mouse mode.
		/// </summary>
		/// <remarks>
		/// <para>The "MouseMode" property indicates the current action assigned to the left mouse
		/// button.</para>
		/// <para>Changes to this property do not affect other designers components.</para>
		/// </remarks>
		[Browsable(false)]
		[DefaultValue(MouseMode.Pan)]
		public MouseMode MouseMode
		{
			get 
            { 
                return mouseMode; 
            }
			set 
            {
		        if (mouseMode != value)
		        {
		            mouseMode = value;
                    RefreshCursor();
                    UpdateActions();
		        }
			}
		}

		[Browsable(false)]
		public int PageIndex
		{
			get { return ViewController.PageNumber; }
			set { ViewController.PageNumber = value; }
		}

		[Browsable(false)]
        public Zoom Zoom
        {
            get { return ViewController.Zoom; }
            set { ViewController.Zoom = value; }
        }
        
        [Browsable(false)]
        [DefaultValue(null)]
		[Category("Behavior")] 
		public Document Document
        {
            get
            {
                return source == null ? null : source.Document;
            }
        }

		[Category("Behavior")] 		
        internal ViewController ViewController
		{
			get { return viewController; }
            set
            {
                // Null is rejected. NewViewController returns a NullViewController, not null, when
                // there is no document.
                if (value == null)
                {
                    throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("ViewController");
                }
                if (value != viewController)
                {
                    // NeedInvalidate moves to the new controller, so only the current controller
                    // triggers redraws.
                    if (viewController != null)
                    {
                        viewController.NeedInvalidate -= InvalidatePaintBox;
                    }
                    viewController = value;
                    if (viewController != null)
                    {
                        viewController.NeedInvalidate += InvalidatePaintBox;
                    }
                    UpdateView();
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fixed caption for this viewer's message boxes. It is not localized.
        /// </summary>
        private string FormCaption
        {
            get
            {
                return "Preview report";
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raises when user clicked on object at preview
        /// </summary>
        [Description("Occurs when the object is clicked")]
		[Category("Action")]
		public event ReportViewEventHandler ViewObjectClick
		{
			add { objectClick += value; }
			remove { objectClick -= value; }
		}

        /// <summary>
        /// Subscribed method(s) will be called on object click 
        /// </summary>
        /// <param name="e">ReportViewEventArgs</param>
        protected virtual void OnViewObjectClick(ReportViewEventArgs e)
        {
            if (objectClick != null)
            {
                objectClick(this, e);
            }
        }

        /// <summary>
        /// Raises when user double clicked on object at preview
        /// </summary>
		[Description("Occurs when the object is double clicked")]
		[Category("Action")]
		public event ReportViewEventHandler ViewObjectDoubleClick
		{
			add { objectDoubleClick += value; }
			remove { objectDoubleClick -= value; }
		}
        
        /// <summary>
        /// Subscribed method(s) will be called on object double click 
        /// </summary>
        /// <param name="e">ReportViewEventArgs</param>
        protected virtual void OnViewObjectDoubleClick(ReportViewEventArgs e)
        {
            if (objectDoubleClick != null)
            {
                objectDoubleClick(this, e);
            }
        }

        /// <summary>
        /// Raises when document loaded into viewer
        /// </summary>
        public event EventHandler DocumentLoaded
        {
            add { documentLoaded += value; }
            remove { documentLoaded -= value; }
        }

        /// <summary>
        /// Subscribed method(s) will be called on document changed 
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void OnDocumentLoaded(EventArgs e)
        {
            if (documentLoaded != null)
            {
                documentLoaded(this, e);
            }
        }

        /// <summary>
        /// Raises when the view is been resetted
        /// </summary>
        internal event EventHandler OnResetView;
        #endregion
        #endregion
		#region Private properties, methods

	    #region Private methods

        /// <summary>
		///Switch on and off content panel visibility 
		/// </summary>
		private void SwitchContentVisible()
		{
			splitContainer.Panel1Collapsed = !splitContainer.Panel1Collapsed;
			UpdateActions();		
		}

        /// <summary>
        /// Stores current view position
        /// </summary>
        private void RememberPosition()
        {
            // Records the current controller in history and refreshes the Back and Forward states.
            // Every step that moves the view ends here.
            history.RememberPosition(ViewController);
            UpdateActions();
        }

		/// <summary>
		/// Prepare rectangle while draging
		/// </summary>
		private Rectangle ZoomRectangle()
		{
            GarteTo.Framework.Drawing.VectorRectangle rectangle =
                new GarteTo.Framework.Drawing.VectorRectangle(dragStartX, dragStartY,
                                                                    dragZoomX - dragStartX, dragZoomY - dragStartY);

		    // A drag from (100, 80) back to (40, 20) has width and height of -60.
		    // GetPositiveRectangle turns it into (40, 20, 60, 60).
		    return (Rectangle) rectangle.GetPositiveRectangle();
		}

        /// <summary>
        /// Sets cursor depends of selected mouse mode tool bar button.
        /// </summary>
        private void RefreshCursor()
        {
            switch (MouseMode)
            {
                case MouseMode.Pan:
                    paintBox.Cursor = ReportCursors.Pan; break;
                case MouseMode.ZoomIn:
                    paintBox.Cursor = ReportCursors.ZoomIn; break;
                case MouseMode.ZoomOut:
                    paintBox.Cursor = ReportCursors.ZoomOut; break;
                case MouseMode.DynamicZoom:
                    paintBox.Cursor = ReportCursors.DynamicZoom; break;
                case MouseMode.WindowZoom:
                    paintBox.Cursor = ReportCursors.WindowZoom; break;
            } 
        }

        private void ReportViewer_HandleCreated(object sender, EventArgs e)
        {
            DocPrepared(sender, e);
        }

        private void DocPrepared(object sender, EventArgs e)
        {
            if (source != null)
            {
                // The RenderingError handler added by RefreshReport is removed once rendering
                // completes.
                source.RenderingError -= source_RenderingError;
            }

            // Before the handle exists there is nothing to redraw or invoke on. HandleCreated
            // calls this method again later.
            if (Created)
            {
                // RenderCompleted may be raised on another thread. ResetView touches controls, so
                // it is marshalled to the UI thread with Invoke, which waits for it to finish.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(ResetView));
                }
                else
                {
                    ResetView();
                }
                // DocumentLoaded is raised on the thread that called DocPrepared, which is not
                // always the UI thread.
                OnDocumentLoaded(new EventArgs());
            }
        }

        /// <summary>
        /// Picks a controller for viewMode. With no document or an unknown mode, a
        /// NullViewController is returned, so callers never get null.
        /// </summary>
        private ViewController NewViewController()
        {
            if (Document == null)
            {
                return new NullViewController();
            }

            switch (viewMode)
            {
                case ViewMode.SinglePage:
                    return new SinglePageView(Document);

                case ViewMode.ContinuedPage:
                    return new ContinuedPageView(Document);
                    
                default:
                    return new NullViewController();
            }
        }

        private ViewController NewViewController(ViewController prevController)
        {
            ViewController newController = NewViewController();
            newController.Sync(prevController);
            return newController;
        }

        private void ResetView()
        {
            // The new controller is sized to paintBox before it becomes current.
            ViewController newController = NewViewController();
            newController.ClientSize = paintBox.Size;
		    
            // History is cleared with the new controller as its only entry, so Back and Forward
            // never lead into a previous document.
            history.ClearHistory(newController);
            ViewController = newController;
            CreateContent();

            // Raised only after the controller and the contents tree have been rebuilt.
            if (OnResetView != null)
            {
                OnResetView(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Обновляет данные о ViewController
        /// </summary>
        private void UpdateView()
        {
            ViewController.ClientSize = paintBox.Size;
            InvalidatePaintBox();
        }

        /// <summary>
        /// Initialize status bar with default parameters
        /// </summary>
        private void InitStatusBar()
        {
            ToolStripDropDownFormControl<PageNumberControl> toolStripDropDownFormControl = new ToolStripDropDownFormControl<PageNumberControl>();
            toolStripDropDownFormControl.InitControl += delegate(object sender, ToolStripDropDownFormControl<PageNumberControl>.ControlEventArgs e)
            {
                // The drop-down shows 1-based page numbers, and shows page 1 of 1 when no document
                // is loaded.
                e.Control.Maximum = Document != null ? Document.Pages.Count : 1;
                e.Control.PageNumber = Document != null ? ViewController.PageNumber + 1 : 1;
            };
            toolStripDropDownFormControl.EnterControl += delegate(object sender, ToolStripDropDownFormControl<PageNumberControl>.ControlEventArgs e)
            {
                // The number the user enters is converted back to the 0-based PageNumber.
                ViewController.PageNumber = e.Control.PageNumber - 1;
            };
            pageNumberToolStripDropDownButton.DropDown = toolStripDropDownFormControl;
            components.Add(toolStripDropDownFormControl);
		}

        /// <summary>
        /// Update the status bar depends of current state
        /// </summary>
		private void UpdateStatusBar() 
		{
			statusStrip.Visible = ShowStatusBar;

            bool enabled = Document != null;

			// A scale of 1.5 displays as "Zoom 150%".
			zoomToolStripStatusLabel.Text = enabled ? 
                Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ZoomPattern", "Zoom {0}%", Math.Round((ViewController.Zoom.Scale * 100), 0)) : "";

		    pageNumberToolStripDropDownButton.Enabled = enabled;
			// Document is only dereferenced when enabled is true. PageIndex 2 in a 10-page
			// document displays as "Page 3 of 10".
			pageNumberToolStripDropDownButton.Text = enabled ? 
                Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "PageNumPattern", "Page {0} of {1}", (PageIndex + 1).ToString(), Document.Pages.Count.ToString()) : "";
		}

        /// <summary>
        /// Update scroll bars depends of current view state
        /// </summary>
        private void UpdateScrollBars()
        {
            // Horizontal scroll bar
            hScrollBar.Enabled = ViewController.HScrollBarActive;
            if (hScrollBar.Enabled)
            {
                // The same widening as for the vertical bar, so the thumb's reachable end equals
                // HScrollBarMaximum.
                hScrollBar.Maximum = (int)Math.Round((ViewController.HScrollBarMaximum + ViewController.HScrollBarLarge - 1));
                // Steps are rounded and kept at 1 or more, so a zero or fractional step from the
                // controller still moves the bar.
                hScrollBar.LargeChange = (int)Math.Round(Math.Max(ViewController.HScrollBarLarge, 1));

                hScrollBar.SmallChange = (int)Math.Round(Math.Max(ViewController.HScrollBarSmall, 1));

                // Value is clamped into Minimum..Maximum first, because ScrollBar.Value throws
                // ArgumentOutOfRangeException outside that range.
                hScrollBar.Value = (int)Math.Round((Math.Max(Math.Min(ViewController.HScrollBarPosition, hScrollBar.Maximum), hScrollBar.Minimum)));
            }

            hScrollBar.Invalidate();

            // Vertical scroll bar
            vScrollBar.Enabled = ViewController.VScrollBarActive;
            if (vScrollBar.Enabled)
            {
                // Maximum is widened by LargeChange - 1 because a WinForms scroll bar can only be
                // moved to Maximum - LargeChange + 1. With a controller maximum of 1000 and a
                // large step of 200, Maximum becomes 1199 and the thumb stops at exactly 1000.
                vScrollBar.Maximum = (int)Math.Round((ViewController.VScrollBarMaximum + ViewController.VScrollBarLarge - 1));
                vScrollBar.LargeChange = (int)Math.Round(Math.Max(ViewController.VScrollBarLarge, 1));

                vScrollBar.SmallChange = (int)Math.Round(Math.Max(ViewController.VScrollBarSmall, 1));

                int val = (int)Math.Round((Math.Max(Math.Min(ViewController.VScrollBarPosition, vScrollBar.Maximum), vScrollBar.Minimum)));
                if (val <= vScrollBar.Maximum)
                    vScrollBar.Value = val;
            }

            vScrollBar.Invalidate();
        }

		/// <summary>
		/// Set state after page view has changed
		/// </summary>
		private void InvalidatePaintBox(object sender, EventArgs args)
		{
            InvalidatePaintBox();
		}

        private void InvalidatePaintBox()
        {
            UpdateScrollBars();
            UpdateStatusBar();
            UpdateActions();
            paintBox.Invalidate();
        }

		#region Navigation

		/// <summary>
		/// Show GotoPage dialog form
		/// </summary>
		public void ShowGotoPageDialog()
		{
			using (PageNumberForm numberForm = new PageNumberForm())
			{
                numberForm.SetParams(PageIndex, Document.Pages.Count);
				if (numberForm.ShowDialog(this) == DialogResult.OK)
				{
                    // EndUpdate is in finally, so the controller leaves update mode even if
                    // setting the page throws.
                    ViewController.BeginUpdate();
					try
					{
						ViewController.PageNumber = numberForm.PageNumber;
						ViewController.PageHome();
					}
					finally
					{
                        ViewController.EndUpdate();
					}
					RememberPosition();
				}
			}
		}

		/// <summary>
		/// Show UserZoom dialog form
		/// </summary>
		public void ShowCustomZoomDialog()
		{
			using (ZoomForm zoomForm = new ZoomForm())
			{
				zoomForm.ZoomScale = ViewController.Zoom.Scale;
				if (zoomForm.ShowDialog(this) == DialogResult.OK)
				{
					ViewController.Zoom = new Zoom(zoomForm.ZoomScale);
					RememberPosition();
				}
			}
		}

		/// <summary>
		/// Navigate to first page
		/// </summary>
		public void FirstPage()
		{			
			CheckDocument();
			// FirstPage, PreviousPage, NextPage and LastPage throw when the view is already at
			// that end. UpdateActions disables the matching actions in that state, so toolbar
			// clicks do not reach these throws.
			if (PageIndex == 0)
			{
                throw ReportingExceptionBuilder.AlreadyFirstPage();
			}
			PageIndex = 0;
			RememberPosition();
		}

		/// <summary>
		/// Navigate to previous page
		/// </summary>
		public void PreviousPage()
		{			
			CheckDocument();
			if (PageIndex == 0)
			{
                throw ReportingExceptionBuilder.AlreadyFirstPage();
			}
			PageIndex--;
			RememberPosition();
		}

		/// <summary>
		/// Navigate to next page
		/// </summary>
		public void NextPage()
		{			
			CheckDocument();
			// Count - 1 is the last 0-based page index.
			if (PageIndex == Document.Pages.Count - 1)
			{
                throw ReportingExceptionBuilder.AlreadyLastPage();
			}
			PageIndex++;
			RememberPosition();
		}

		/// <summary>
		/// Navigate to last page
		/// </summary>
		public void LastPage()
		{			
			CheckDocument();
			if (PageIndex == Document.Pages.Count - 1)
			{
                throw ReportingExceptionBuilder.AlreadyLastPage();
			}
			PageIndex = Document.Pages.Count - 1;
			RememberPosition();
		}

		private void BeginDoc()
		{
			CheckDocument();
            ViewController.BeginUpdate();
			try
			{
				ViewController.PageNumber = 0;
				ViewController.PageHome();
			}
			finally
			{
                ViewController.EndUpdate();
			}
			RememberPosition();
		}

		private void EndDoc()
		{
			CheckDocument();
            ViewController.BeginUpdate();
			try
			{
				ViewController.PageNumber = Document.Pages.Count - 1;
				ViewController.PageEnd();
			}
			finally
			{
                ViewController.EndUpdate();
			}
			RememberPosition();
		}

		#endregion
		#region Menu

		/// <summary>
		/// Update toolbar when visible status has changed
		/// </summary>
		private void UpdateToolbar()
		{
			// Control.Visible reads false while the viewer or any parent is hidden, so separators
			// are only recalculated once the toolbar is actually shown.
			if (toolBar.Visible)
			{
				bool previousVisible = false;
				// The forward pass sets each separator from the items before it in its group.
				foreach (ToolStripItem item in toolBar.Items)
				{
					if (item is ToolStripSeparator)
					{
						item.Visible = previousVisible;
						previousVisible = false;
					}
					else
					{
						previousVisible |= item.Visible;
					}
				}

                previousVisible = false;
                // The backward pass sets each separator again from the items after it, so a
                // separator ends up visible only when a visible item follows it before the next
                // separator. Index 0 is a button, so the loop stops at 1.
                for (int i = (toolBar.Items.Count - 1); i > 0; i--)
				{
                    if (toolBar.Items[i] is ToolStripSeparator)
					{
					    toolBar.Items[i].Visible = previousVisible;
						previousVisible = false;
					}
					else
					{
						previousVisible |= toolBar.Items[i].Visible;
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Throws an exception if no report source is assigned.
		/// </summary>
		private void CheckSource()
		{
			if (Source == null)
			{
                throw ReportingExceptionBuilder.SourceIsNotDefined();
			}
		}

		/// <summary>
		/// Throws an exception if no report source is assigned or the document is empty.
		/// </summary>
		private void CheckDocument()
		{
			CheckSource();
			if (Document == null)
			{
                throw ReportingExceptionBuilder.DocumentIsEmpty();
			}
		}
		#endregion

		#region Actions

		public void SetContextMenu(ContextMenu contextMenu)
		{
            // Clearing ContextMenuStrip leaves only the given menu on the page area.
            // ResetContextMenu restores the mouse-mode menu.
            paintBox.ContextMenuStrip = null;
            paintBox.ContextMenu = contextMenu;
		}

        public void ResetContextMenu()
		{
            paintBox.ContextMenuStrip = mouseModeContextMenuStrip;
		}

		/// <summary>
		/// Show saving file dialog and then on OK write document to disk
		/// </summary>
        public void SaveReport()
		{
			CheckDocument();
			SaveFileDialogWrapper saveDialog = new SaveFileDialogWrapper();
			saveDialog.DefaultExt = "rsd";
			saveDialog.FileName = "doc1";
			saveDialog.Filter = "Report Sharp-Shooter documents(*.rsd)|*.rsd|xml files(*.xml)|*.xml|All files(*.*)|*.*";
			saveDialog.Title = "Save report";
			// An empty title falls back to "doc1". Otherwise PrepareFileName turns the title into
			// the file name.
			if (Document.Title == "")
			{
				saveDialog.FileName = "doc1";
			}
			else
			{
                saveDialog.FileName = FileSystemUtilities.PrepareFileName(Document.Title);
			}
			if (saveDialog.ShowDialog()) 
			{
				try
				{
					XSerializationManager.Write(source.Document, saveDialog.FileName);
				}
				catch(Exception exc) 
				{
					// Write errors are shown, not thrown.
					MessageBox.Show(exc.Message, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Show opening file dialog and then load the document from disk
		/// </summary>
        public void LoadReport()
		{
			CheckSource();
			OpenFileDialogWrapper openDialog = new OpenFileDialogWrapper();
			openDialog.DefaultExt = "rsd";
			openDialog.Filter = "Report Sharp-Shooter documents(*.rsd)|*.rsd|xml files(*.xml)|*.xml|All files(*.*)|*.*";
			openDialog.FilterIndex = 0;
			openDialog.Title = "Open report";
			if (openDialog.ShowDialog()) 
			{
                using (FileStream fs = new FileStream(openDialog.FileName, FileMode.Open, FileAccess.Read))
                {
				    Stream inputFileStream = fs;
				    // With XmlResolver set to null, the reader resolves no external resources
				    // while it looks for the first element.
				    XmlReader xmlReader = new XmlTextReader(fs) { XmlResolver = null };
				    while (xmlReader.Read()) 
				    {
					    if (xmlReader.NodeType == XmlNodeType.Element)
					    {
						    break;
					    }
				    }

    				// The version attribute is read from the first element only. A missing or
    				// empty value marks a document in the older format.
    				string attrVer = xmlReader.GetAttribute("version");
				    // The reader has already consumed part of the file, so the stream is rewound
				    // before it is converted or deserialized.
				    fs.Position = 0;
            	    if(attrVer == null || attrVer.Length == 0)
				    {
					    MemoryStream ms = new MemoryStream();
					    // An older document is converted into memory, and the converted copy is
					    // what gets deserialized. The file on disk is left unchanged.
					    DocumentConverter.Convert(fs, ms);		
					    ms.Position = 0;
					    inputFileStream = ms;
					
					    string msg = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "DocumentHasBeenConverted2.xFormat!", "The document has been converted to Report Sharp-Shooter 2.x format!");
					    MessageBox.Show(msg, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Information); 
				    } 
				    // Errors from reading or converting go to the caller. LoadEvent turns every
				    // one of them into a single generic message.
				    source.Document =  (Document)XSerializationManager.Read(inputFileStream);
                }
				ResetView();
			}
		}

		/// <summary>
		/// Show printing dialog and then print the document
		/// </summary>
        public void PrintReport()
		{
			CheckDocument();
			try
			{
				PrinterSettings printerSettings = new PrinterSettings();
				// The dialog's page range runs from 1 to the page count, to match AllowSomePages
				// on printDialog.
				printerSettings.MaximumPage = Document.Pages.Count;
				printerSettings.FromPage = 1;
				printerSettings.ToPage = Document.Pages.Count;
				printDialog.PrinterSettings = printerSettings;
				
                // The extended dialog is used on NT 5 or later when the process is 64-bit, which
                // an 8-byte IntPtr indicates.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT &&
                    Environment.OSVersion.Version.Major >= 5 &&
                    IntPtr.Size == 8 // 8 * sizeof(byte)
                    )
				{
					printDialog.UseEXDialog = true;
				}
				if (printDialog.ShowDialog(this) == DialogResult.OK)
				{
					ReportPrintDocument printDocument = new ReportPrintDocument();
					printDocument.Source = source;
					// The choices made in the dialog reach the print document through the same
					// PrinterSettings object given to the dialog.
					printDocument.PrinterSettings = printerSettings;
					printDocument.Print();
				}
        	}
			catch(Exception exc) 
			{
				// Print errors are reported in a message box, not thrown.
				MessageBox.Show(exc.Message, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Save document in defined format
		/// </summary>
        public void ExportReport()
		{
			CheckDocument();
			ExportFilter.Register();
			// With no filters installed the dialog would offer nothing, so the user is told and
			// nothing is exported.
			if (ExportFilter.ExportFilters.Count == 0) 
			{
				MessageBox.Show(Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "NoFilters", "No filters installed"), FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			string filter = string.Empty;

			foreach(ExportFilterFactory factory in ExportFilter.ExportFilters)
			{
				if (filter != string.Empty)
				{
					filter += "|";
				}
				string fileExt = "*." + factory.GetFilterFileExtension();
				// Each format adds a "Name(*.ext)|*.ext" pair, and pairs are joined by "|". Two
				// factories give "A(*.pdf)|*.pdf|B(*.txt)|*.txt".
				filter += factory.GetFilterFormat() + "(" + fileExt + ")|" + fileExt;
				if (string.Compare(factory.GetFilterFileExtension(), "pdf", StringComparison.OrdinalIgnoreCase) == 0)
				{
					ExportFilter.ExportFilters.IndexOf(factory);
				}
			}
			
			SaveFileDialogWrapper saveDialog = new SaveFileDialogWrapper();
			saveDialog.DefaultExt = "rsd";
			saveDialog.FileName = "doc1";
			saveDialog.Filter = filter;
			saveDialog.Title = "Save report";
			if (Document.Title == "")
			{
				saveDialog.FileName = "doc1";
			}
			else
			{
                saveDialog.FileName = FileSystemUtilities.PrepareFileName(Document.Title);
			}

			if (saveDialog.ShowDialog()) 
			{
				// FilterIndex is 1-based, and the filter string lists formats in ExportFilters
				// order. FilterIndex - 1 is therefore the index of the chosen factory.
				ExportFilter filt = ((ExportFilterFactory)ExportFilter.ExportFilters[saveDialog.FilterIndex - 1]).CreateFilter();
				// The wait cursor is reset in finally, so it is restored even when Export throws.
				Cursor = Cursors.WaitCursor;
				try
				{
					filt.Export(Document, saveDialog.FileName);
				}
				catch(Exception exc) 
				{
					MessageBox.Show(exc.Message, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Set current page with new page-number
		/// </summary>
		/// <param name="page">New page number</param>
		public void SetCurrentPage(int page)
		{
			// Unlike the navigation methods, this does not record a history position.
			PageIndex = page;
		}

        /// <summary>
        /// Display previously prepared report in the preview in other case will raise exception.
        /// </summary>
        /// <exception cref="SourceIsNotDefinedException">
        /// Thrown on previewing control without source.
        /// <seealso cref="GarteTo.Reporting.Components.SourceIsNotDefinedException">SourceIsNotDefinedException class</seealso></exception>
        public void RefreshReport()
				{
            // Removing the handler before adding it keeps exactly one subscription, however often
            // the report is refreshed.
            source.RenderingError -= source_RenderingError;
            source.RenderingError += source_RenderingError;

            CheckSource();
            Source.Prepare();
        }

        private void source_RenderingError(object sender, RenderingErrorEventArgs e)
        {
            // Every rendering error raised during a refresh is marked handled here.
            e.Handled = true;
        }

        public void ChangeReport()
        {
            CheckDocument();
            // The page is saved before the designer runs, because the ResetView that follows
            // starts over with a new controller.
            int pageIndex = PageIndex;

#if REPORT_DESIGNER
            using (RibbonDesignerForm designerForm = RibbonDesignerForm.CreateUnlicenseDesignerForm())
            {
                designerForm.Owner = ParentForm;
                designerForm.Designer.AttachDocument(String.Empty, source.Document);
                designerForm.Designer.PageNumber = pageIndex;

                if (ParentForm != null)
                {
                    designerForm.WindowState = ParentForm.WindowState;
                }
                designerForm.ShowDialog(ParentForm);
                ResetView();
            }
#endif

            // The page is restored only if it still exists. An edit that shortens the report
            // leaves the view where ResetView put it.
            if (pageIndex < Document.Pages.Count)
	        {
                PageIndex = pageIndex;
	        }
            // History is cleared again after the page is restored, so the restored position is the
            // only entry.
            history.ClearHistory(ViewController);
        }

        /// <summary>
		/// Step forward
		/// </summary>
        public void MoveForward()
		{
			CheckDocument();
            history.MoveForward();
            // Moving through history replaces the whole controller with the stored one, so zoom,
            // view mode and position change together.
            ViewController = history.CurrentPosition;
		}

		/// <summary>
		/// Step backward
		/// </summary>
        public void MoveBackward()
		{
			CheckDocument();
			history.MoveBackward();
			ViewController = history.CurrentPosition;
		}

		public void SetNewZoom(Zoom zoom)
		{
		    ViewController.Zoom = zoom;
			RememberPosition();
			UpdateActions();
		}

		/// <summary>
		/// Search text in the document
		/// </summary>
        public void FindText()
        {
            CheckDocument();
            if (findForm == null)
            {
                findTextArgument = new FindTextArgument();
                // The find form is created once and reused with the same argument object.
                // StartFindText is its search callback.
                findForm = new FindForm(findTextArgument, StartFindText);
            }
            findForm.Show(this);
        }

        /// <summary>
        /// Returns the controls of the page at findCurrentPage in reading order, top to bottom and
        /// then left to right, so a search walks the page as it is read. findCurrentControl indexes
        /// this sorted list, not the page's own Controls order.
        /// </summary>
        private Array MakeListByLocation()
        {
            Array pr = Array.CreateInstance(typeof(double), Document.Pages[findCurrentPage].Controls.Count);
            Array link = Array.CreateInstance(typeof(ReportControl), Document.Pages[findCurrentPage].Controls.Count);
            for (int i = 0; i < Document.Pages[findCurrentPage].Controls.Count; i++)
            {
                // The sort key is X + Y * page width. On a page 2000 wide, a control at (1900, 40)
                // gets 81900 and a control at (100, 50) gets 100100, so the higher control comes
                // first even though it lies further right. This ordering holds while X stays below
                // the page width.
                pr.SetValue(
                    Document.Pages[findCurrentPage].Controls[i].Location.X
                    + Document.Pages[findCurrentPage].Controls[i].Location.Y
                    * source.Document.Pages[findCurrentPage].Size.Width,
                    i);

                link.SetValue(Document.Pages[findCurrentPage].Controls[i], i);
            }
            // Array.Sort with two arrays reorders the controls in step with their keys. Controls
            // with equal keys may end up in either order.
            Array.Sort(pr, link);
            return link;
        }

	    /// <summary>
        /// Perform a search throug the document
        /// </summary>
        public void StartFindText(object sender, FindEventArgs e)
        {
            CheckDocument();

            // FromEnd only clears the highlight, and no search is done.
            if (e.FindTextArgument.FindScope == FindScope.FromEnd)
            {
                foundControl = null;
                InvalidatePaintBox();
                return;
            }

            findTextArgument = e.FindTextArgument;

            int stepDirect = 1;
            if (e.FindTextArgument.FindDirection == FindDirection.Up)
            {
                stepDirect = -1;
            }
            // Searching All restarts at the first control of the first page, or at the last
            // control of the last page when searching up.
            if (e.FindTextArgument.FindScope == FindScope.All)
            {
                if (e.FindTextArgument.FindDirection == FindDirection.Up)
                {
                    findCurrentPage = Document.Pages.Count - 1;
                    findCurrentControl = Document.Pages[findCurrentPage].Controls.Count - 1;
                }
                else
                {
                    findCurrentPage = 0;
                    findCurrentControl = 0;
                }
            }
            else
            {
                // A continued search starts one control past the last match in the search
                // direction, so the same match is not found twice.
                findCurrentControl += stepDirect;
            }

            bool fl = false;
            Array link = null;
            while (findCurrentPage < Document.Pages.Count
                && findCurrentPage >= 0
                && !fl)
            {
                link = MakeListByLocation();

                while (findCurrentControl >= 0
                       && findCurrentControl < link.Length
                       && !fl)
                {
                    if (((ReportControl)link.GetValue(findCurrentControl))
                        .FindText(e.FindTextArgument.FindText, e.FindTextArgument.Options))
                    {
                        fl = true;
                        break;
                    }
                    findCurrentControl += stepDirect;
                }
                if (!fl)
                {
                    // The search stops at the first or last page and does not wrap around.
                    // findCurrentPage and findCurrentControl stay at that end, so the next
                    // continued search starts from there.
                    if (findCurrentPage + stepDirect < 0
                        || findCurrentPage + stepDirect >= Document.Pages.Count)
                    {
                        break;
                    }
                    findCurrentPage += stepDirect;
                    if (stepDirect == 1)
                    {
                        findCurrentControl = 0;
                    }
                    else
                    {
                        // Going up, the search resumes at the last control of the previous page.
                        if (findCurrentPage >= 0)
                            findCurrentControl = Document.Pages[findCurrentPage].Controls.Count - 1;
                    }
                }
            }
            if (fl)
            {
                // findCurrentControl is left on the match so that the next search steps past it.
                foundControl = (ReportControl)link.GetValue(findCurrentControl);
                ViewController.EnsureVisible(foundControl);
                RememberPosition();
            }
            else
            {
                string msg = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "TextNotFound", "Text not found");
                string frm = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "SearchResult", "Search result");

                MessageBox.Show(this, msg, frm, MessageBoxButtons.OK, MessageBoxIcon.Information);
                foundControl = null;
            }

            InvalidatePaintBox();
        }

		/// <summary>
		/// Continue search from last position
		/// </summary>
        public void FindNextText()
        {
            CheckDocument();
            if (findTextArgument != null)
            {
                // Find next repeats the last search with the stored argument, whose scope decides
                // whether the search continues or restarts.
                this.StartFindText(null, new FindEventArgs(findTextArgument));
            }
            else
            {
                throw ReportingExceptionBuilder.SearchingIsNotStarted();
            }
        }
		#endregion

		#region Actions

		[Browsable(false)]
		public ActionCollection Actions
		{
			get { return actions; }
		}

		/// <summary>
		/// Create actions
		/// </summary>
        private void PrepareActions()
		{
			// Each Action is created in the Actions collection under the name passed second.
			// LocalizeActions looks actions up by these names.
			printAction 
				= new Action(this.Actions, "Print", "&Print", "Print document", false, PrintEvent, Shortcut.CtrlP);
			printAction.BindControl(printToolStripButton);

			loadAction 
				= new Action(this.Actions, "Load", "&Open", "Open document", false, LoadEvent, Shortcut.CtrlO);
			loadAction.BindControl(openToolStripButton);

			saveAction 
				= new Action(this.Actions, "Save", "&Save", "Save document", false, SaveEvent, Shortcut.CtrlS);
			saveAction.BindControl(saveToolStripButton);

			exportAction 
				= new Action(this.Actions, "Export", "&Export", "Export document", false, ExportEvent, Shortcut.CtrlE);
			exportAction.BindControl(exportToolStripButton);

			panAction 
				= new Action(this.Actions, "Pan", "&Pan", "Pan mode", false, PanEvent, Shortcut.F2);
			panAction.BindControl(panToolToolStripButton);
			panAction.BindControl(panToolStripMenuItem);

            dynamicZoomAction 
				= new Action(this.Actions, "DynamicZoom", "&Dynamic Zoom", "Dynamic zoom mode", false, DynamicZoomEvent, Shortcut.F6);
			dynamicZoomAction.BindControl(dynamicZoomToolStripButton);
            dynamicZoomAction.BindControl(dynamicZoomToolStripMenuItem);

			zoomInAction 
				= new Action(this.Actions, "ZoomIn", "Zoom &In", "Zoom In mode", false, ZoomInEvent, Shortcut.F3);
			zoomInAction.BindControl(zoomInToolStripButton);
			zoomInAction.BindControl(zoomInToolStripMenuItem);

			zoomOutAction 
				= new Action(this.Actions, "ZoomOut", "Zoom &Out", "Zoom Out mode", false, ZoomOutEvent, Shortcut.F4);
			zoomOutAction.BindControl(zoomOutToolStripButton);
			zoomOutAction.BindControl(zoomOutToolStripMenuItem);

			zoomRectAction 
				= new Action(this.Actions, "ZoomRectangle", "Zoom to &Rectangle", "Zoom to rectangle", false, ZoomRectEvent, Shortcut.F5);
			zoomRectAction.BindControl(zoomToRectangleToolStripButton);
			zoomRectAction.BindControl(windowZoomToolStripMenuItem);

			// customZoomAction, findNextAction and gotoPageAction have no toolbar button. The
			// keyboard handler runs them.
			customZoomAction
				= new Action(this.Actions, "CustomZoom", "&Custom Zoom", "Custom zoom", false, CustomZoomEvent, Shortcut.CtrlZ);

            // Preset zoom percentages. Each one gets an action named "Zoom" plus the number, and
            // its text, such as "25%", goes into the zoom combo box, where SetNewZoomFactor parses
            // it when selected.
            int[] arBrightness = new int[] { 25, 50, 75, 100, 125, 150, 200, 300, 500 };
            foreach (int i in arBrightness)
			{
                Action action = new Action(Actions, "Zoom" + i.ToString(), i.ToString() + "%", i.ToString() + "%", false, ZoomEvent);
                zoomFactorToolStripComboBox.Items.Add(action.Text);
			}

			showContentAction 
				= new Action(this.Actions, "Content", "&Content", "Show content", false, ShowContentEvent, Shortcut.CtrlC);
			showContentAction.BindControl(showContentToolStripButton);

			findAction 
				= new Action(this.Actions, "Find", "&Find", "Find text", false, FindEvent, Shortcut.CtrlF);
			findAction.BindControl(findToolStripButton);

			findNextAction
				= new Action(this.Actions, "FindNext", "F&ind next", "Find next", false, FindNextEvent, Shortcut.CtrlShiftF);

			wholePageAction 
				= new Action(this.Actions, "WholePage", "W&hole Page", "Fit to whole page", false, WholePageEvent);
			wholePageAction.BindControl(fitToWholePageToolStripButton);

			pageWidthAction 
				= new Action(this.Actions, "PageWidth", "Page &Width", "Fit to page width", false, PageWidthEvent);
            pageWidthAction.BindControl(fitToPageWidthToolStripButton);

			actualSizeAction 
				= new Action(this.Actions, "ActualSize", "&Actual Size", "Actual size", false, ActualSizeEvent);
			actualSizeAction.BindControl(actualSizeToolStripButton);

            forwardAction = new Action(Actions, "Forward", "&Forward", "Move forward", false, ForwardEvent);
            forwardAction.BindControl(moveForwardToolStripButton);

            backwardAction = new Action(Actions, "Backwards", "&Backwards", "Move backwards", false, BackwardEvent);
            backwardAction.BindControl(moveBackwardsToolStripButton);

            firstPageAction = new Action(Actions, "FirstPage", "F&irst Page", "Go to first page", false, FirstPageEvent);
            firstPageAction.BindControl(gotoFirstPageToolStripButton);

            prevPageAction = new Action(Actions, "PrevPage", "&Previous Page", "Go to previous page", false, PrevPageEvent);
            prevPageAction.BindControl(gotoPreviousPageToolStripButton);

            nextPageAction = new Action(Actions, "NextPage", "&Next Page", "Go to next page", false, NextPageEvent);
            nextPageAction.BindControl(gotoNextPageToolStripButton);

            lastPageAction = new Action(Actions, "LastPage", "&Last Page", "Go to last page", false, LastPageEvent);
            lastPageAction.BindControl(gotoLastPageToolStripButton);

			gotoPageAction 
				= new Action(this.Actions, "GotoPage", "&Go to Page", "Go to page", false, GotoPageEvent);

			editReportAction 
				= new Action(this.Actions, "EditReport", "&Edit Report", "Edit report", false, EditReportEvent, Shortcut.CtrlD);
			editReportAction.BindControl(editReportToolStripButton);

			refreshReportAction 
				= new Action(this.Actions, "RefreshReport", "&Refresh", "Refresh report", false, RefreshReportEvent, Shortcut.CtrlR);
			refreshReportAction.BindControl(refreshToolStripButton);

			singlePageAction 
				= new Action(this.Actions, "SinglePage", "&Single Page", "Single page mode", false, SinglePageEvent);
			singlePageAction.BindControl(singlePageModeToolStripButton);

			continuedPageAction 
				= new Action(this.Actions, "ContinuedPage", "&Continued Page", "Continued page mode", false, ContinuedPageEvent);
			continuedPageAction.BindControl(continuedPageModeToolStripButton);

			aboutAction
				= new Action(this.Actions, "About", "Action", "About", false, ShowAboutEvent);
		}

        /// <summary>
		/// Update actions depends on document and view state
		/// </summary>
        private void UpdateActions()
		{
            bool docExists = Document != null;
            bool sourceExists = Source != null ;

			printAction.Enabled = docExists;
			saveAction.Enabled = docExists;
			loadAction.Enabled = sourceExists;
			exportAction.Enabled = docExists;

		    panAction.Enabled = docExists;
            panAction.Checked = docExists && (MouseMode == MouseMode.Pan);
            
            dynamicZoomAction.Enabled = docExists;
            dynamicZoomAction.Checked = docExists && (MouseMode == MouseMode.DynamicZoom);
		
            zoomInAction.Enabled = docExists;
            zoomInAction.Checked = docExists && (MouseMode == MouseMode.ZoomIn);
		    
            zoomOutAction.Enabled = docExists;
            zoomOutAction.Checked = docExists && (MouseMode == MouseMode.ZoomOut);

            zoomRectAction.Checked = docExists && (MouseMode == MouseMode.WindowZoom);

			wholePageAction.Enabled = docExists;
            wholePageAction.Checked = docExists && (ViewController.Zoom.Mode == ZoomMode.WholePage);
			
			pageWidthAction.Enabled = docExists;
            pageWidthAction.Checked = docExists && (ViewController.Zoom.Mode == ZoomMode.PageWidth);
		
			actualSizeAction.Enabled = docExists;
            // Actual size is checked only for an exact scale of 1 in Scale mode. A fit mode that
            // happens to give 100% does not count.
            actualSizeAction.Checked = docExists && (ViewController.Zoom.Scale == 1 && ViewController.Zoom.Mode == ZoomMode.Scale);
			
			findAction.Enabled = docExists;
			findNextAction.Enabled = docExists;
			
			showContentAction.Enabled = docExists;
			// The contents tree follows the action's Visible flag, not its Checked state.
			// Collapsing is done through the split container.
			contentTreeView.Visible = showContentAction.Visible;
            showContentAction.Checked = docExists && !splitContainer.Panel1Collapsed;

            zoomRectAction.Enabled = docExists;
            
            forwardAction.Enabled = docExists && !history.IsLastPosition;
		    backwardAction.Enabled = docExists && !history.IsFirstPosition;

            firstPageAction.Enabled = docExists && PageIndex != 0;
            prevPageAction.Enabled = docExists && PageIndex != 0  ;
            nextPageAction.Enabled = docExists &&  PageIndex != (Document.Pages.Count - 1);
            lastPageAction.Enabled = docExists && PageIndex != (Document.Pages.Count - 1);
            gotoPageAction.Enabled = docExists;

		    editReportAction.Enabled = docExists;
            refreshReportAction.Enabled = sourceExists;

			singlePageAction.Enabled = docExists;
			continuedPageAction.Enabled = docExists;
            singlePageAction.Checked = docExists && (ViewMode == ViewMode.SinglePage);
			continuedPageAction.Checked = docExists && (ViewMode == ViewMode.ContinuedPage);

			customZoomAction.Enabled = docExists;
			// Go to page needs more than one page. This assignment replaces the earlier one in
			// this method.
			gotoPageAction.Enabled = docExists && Document.Pages.Count > 1;

			statusStrip.Enabled = docExists;
			zoomFactorToolStripComboBox.Enabled = docExists;
            // Shows the current zoom as "150 %" for a scale of 1.5. This text is what
            // SetNewZoomFactor parses.
            zoomFactorToolStripComboBox.Text = Math.Round(ViewController.Zoom.Scale * 100).ToString("0") + " %";

            UpdateToolbar();
        }

		private void ShowAboutEvent(object sender, EventArgs e)
		{
            using (AboutForm aboutForm = new AboutForm())
            {
                aboutForm.ShowDialog(this);
            }
		}

		private void PrintEvent(object sender, EventArgs e)
		{
			PrintReport();
		}

		private void LoadEvent(object sender, EventArgs e)
		{
		    try
		    {
                LoadReport();
		    }
		    catch (Exception)
		    {
                MessageBox.Show("File is not valid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
		}

		private void SaveEvent(object sender, EventArgs e)
		{
			SaveReport();
		}

		private void ExportEvent(object sender, EventArgs e)
		{
			ExportReport();
		}

		private void PanEvent(object sender, EventArgs e)
		{
			MouseMode = MouseMode.Pan;
		}

		private void DynamicZoomEvent(object sender, EventArgs e)
		{
			MouseMode = MouseMode.DynamicZoom;
		}

		private void ZoomInEvent(object sender, EventArgs e)
		{
			MouseMode = MouseMode.ZoomIn;
		}

		private void ZoomOutEvent(object sender, EventArgs e)
		{
			MouseMode = MouseMode.ZoomOut;
		}

		private void ZoomRectEvent(object sender, EventArgs e)
		{
			MouseMode = MouseMode.WindowZoom;
		}

		private void FindEvent(object sender, EventArgs e)
		{
			FindText();
		}

		private void FindNextEvent(object sender, EventArgs e)
		{
			FindNextText();
		}

		private void ShowContentEvent(object sender, EventArgs e)
		{
			SwitchContentVisible();
		}

		private void PageWidthEvent(object sender, EventArgs e)
		{
            ViewController.Zoom = new Zoom(ZoomMode.PageWidth);
            RememberPosition();
		}

		private void WholePageEvent(object sender, EventArgs e)
		{
            ViewController.Zoom = new Zoom(ZoomMode.WholePage);
		    RememberPosition();
		}

		private void ActualSizeEvent(object sender, EventArgs e)
		{
            ViewController.Zoom = new Zoom(1);
            RememberPosition();
		}

		private void ZoomEvent(object sender, EventArgs e)
		{
			// The percentage comes from the action name after the four-letter "Zoom" prefix:
			// "Zoom150" gives 150 and a scale of 1.5. Names built in PrepareActions must keep this
			// shape.
			double sc = Int32.Parse(((Action)sender).Name.Substring(4)) / 100f;
            ViewController.Zoom = new Zoom(sc);
            RememberPosition();
		}

		private void ForwardEvent(object sender, EventArgs e)
		{
			MoveForward();
		}

		private void BackwardEvent(object sender, EventArgs e)
		{
			MoveBackward();
		}

		private void CustomZoomEvent(object sender, EventArgs e)
		{
			ShowCustomZoomDialog();
		}

		private void FirstPageEvent(object sender, EventArgs e)
		{
			FirstPage();
		}

		private void PrevPageEvent(object sender, EventArgs e)
		{
			PreviousPage();
		}

		private void NextPageEvent(object sender, EventArgs e)
		{
			NextPage();
		}

		private void LastPageEvent(object sender, EventArgs e)
		{
			LastPage();
		}

		private void GotoPageEvent(object sender, EventArgs e)
		{
			ShowGotoPageDialog();
		}

		private void EditReportEvent(object sender, EventArgs e)
		{
			ChangeReport();
		}

		private void RefreshReportEvent(object sender, EventArgs e)
		{
			RefreshReport();
		}

		private void SinglePageEvent(object sender, EventArgs e)
		{
			ViewMode = ViewMode.SinglePage;
		}

		private void ContinuedPageEvent(object sender, EventArgs e)
		{
			ViewMode = ViewMode.ContinuedPage;
		}
		#endregion
		
		#region TagTree

		/// <summary>
		/// Find node throug the tree structure
		/// </summary>
		/// <param name="rootNode">Root node</param>
		/// <param name="path">Path for search in tree</param>
		/// <returns>TreeNode</returns>
		private TreeNode FindNode(TreeNode rootNode, string[] path)
		{
			TreeNode curNode = rootNode;
			foreach (string item in path)
			{
				TreeNode findNode = null;
				foreach (TreeNode node in curNode.Nodes)
				{
					if (node.Text == item)
					{
						findNode = node;
						break;
					}
				}
				if (findNode == null)
				{
					// A missing level is created on the way, so intermediate nodes exist even when
					// no control bookmarks them directly. Such nodes keep a null Tag.
					findNode = curNode.Nodes.Add(item);
				}
				curNode = findNode;
			}
			return curNode;
		}

		/// <summary>
		/// Crete tag's tree
		/// </summary>
		private void CreateContent()
		{
			contentTreeView.BeginUpdate();
			contentTreeView.Nodes.Clear();
		    if (Document != null)
		    {
		        TreeNode root = contentTreeView.Nodes.Add(Document.Title);
		        foreach (Page page in Document.Pages)
		        {
		            foreach (ReportControl rc in page.Controls)
		            {
		                // Only bookmarks that start with "#" and have at least one more character
		                // become contents entries. Other bookmarks can still be reached as
		                // hyperlink targets.
		                if (rc.Bookmark.StartsWith("#") && rc.Bookmark.Length > 1)
		                {
		                    // эти символы должны быть вне спецсимволов типа \n, \r, \t и т.п.
		                    // но в общем-то лучше не создавать таких, а то их сложно обрабатывать, а пользы мало
		                    string dSlash = ((char)(ushort)0).ToString() + ((char)ushort.MaxValue).ToString();
		                    string dBackSlash = ((char)ushort.MaxValue).ToString() + ((char)(ushort)0).ToString();

		                    // A doubled slash or backslash stands for a literal character inside
		                    // one level. Each pair is first swapped for a two-character
		                    // placeholder that Split does not cut, and restored below. For
		                    // "#Sales//Q1/North" the path is "Sales/Q1" and then "North".
		                    string value = rc.Bookmark.Substring(1).Replace("\\\\", dBackSlash).Replace("//", dSlash);
		                    // Both '/' and '\' separate levels, so "#A/B\C" gives the three levels
		                    // A, B and C.
		                    string[] path = value.Split('/', '\\');
		                    for (int i = 0; i < path.Length; i++)
		                    {
		                        path[i] = path[i].Replace(dBackSlash, "\\").Replace(dSlash, "/");
		                    }

		                    TreeNode node = FindNode(root, path);
		                    // When two controls give the same path they share one node. The
		                    // control met last, by page and then by control order, ends up in its
		                    // Tag.
		                    node.Tag = rc;
		                }
		            }
		        }

		        root.Expand();
		        // The contents panel is shown when the document has bookmark entries and collapsed
		        // when it has none. The call is made only when the panel is in the wrong state,
		        // because SwitchContentVisible only toggles.
		        if ((root.Nodes.Count == 0 && !splitContainer.Panel1Collapsed)
		            || (root.Nodes.Count != 0 && splitContainer.Panel1Collapsed))
		        {
		            SwitchContentVisible();
		        }
		    }
		    contentTreeView.EndUpdate();
		}
		#endregion

        #region Methods
        #region Navigation

        private void GotoHyperlink(ReportControl o)
        {
            string link = o.Hyperlink;

            bool isLinkResolved = false;

            // To first page
            switch (link)
            {
                // Three hyperlink values are reserved. "Back" and "Next" move through the view
                // history, and "Top Page" calls PageHome. They are checked before bookmarks, so a
                // bookmark with one of these names is never reached through a hyperlink.
                case "Back":
                    MoveBackward();
                    isLinkResolved = true;
                    break;
                case "Next" :
                    MoveForward();
                    isLinkResolved = true;
                    break;
                case "Top Page":
                    ViewController.PageHome();
                    RememberPosition();
                    isLinkResolved = true;
                    break;
            }

            if (!isLinkResolved)
            {
                // To object
                foreach (Page page in Document.Pages)
                {
                    foreach (ReportControl rc in page.Controls)
                    {
                        // Bookmarks are compared exactly, including any leading "#". The first
                        // match in page and control order wins.
                        if (rc.Bookmark == link)
                        {
                            ViewController.EnsureVisible(rc, true);
                            RememberPosition();
                            isLinkResolved = true;
                            break;
                        }
                    }

                    if (isLinkResolved)
                    {
                        break;
                    }
                }
            }
            

            // Raise event and check for "handled"
            if (!isLinkResolved)
            {
                // Links not resolved above go to the source's hyperlink handlers. A handler that
                // sets Handled stops the viewer from opening the link itself.
                HyperlinkEventArgs eventArgs = new HyperlinkEventArgs(link);
                source.OnHyperlinkClick(eventArgs);
                isLinkResolved = eventArgs.Handled;
            }
            
            // To link
            Uri linkUri;
            // Only absolute http, https, ftp and mailto links are started as processes, and any
            // other unresolved link is ignored. A failure to start is shown to the user, not
            // thrown.
            if (!isLinkResolved && IsWebLink(link, out linkUri))
            {
                try
                {
                    System.Diagnostics.Process.Start(linkUri.AbsoluteUri);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            
            // UpdateActions is skipped while the viewer has no parent.
            if (Parent != null)
            {
                UpdateActions();
            }
        }

        private static bool IsWebLink(string link, out Uri uri)
        {
            return Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp
                    || uri.Scheme == Uri.UriSchemeHttps
                    || uri.Scheme == Uri.UriSchemeFtp
                    || uri.Scheme == Uri.UriSchemeMailto);
        }

        #endregion

        #region Paint event handlers
        private void paintBox_Paint(object sender, PaintEventArgs e)
        {
            ViewController.Paint(e.Graphics);
            // The dotted zoom rectangle is drawn over the page while a WindowZoom drag is in
            // progress.
            if (MouseMode == MouseMode.WindowZoom && dragView)
            {
                using (Pen blackPen = new Pen(Color.Black))
                {
                    blackPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    e.Graphics.DrawRectangle(blackPen, ZoomRectangle());
                }
            }

            // Find text object
            if (foundControl != null && ViewController.IsVisible(foundControl)
                && ReferenceEquals(foundControl.Page.Document, Document))
            {
                // The match is highlighted only when it belongs to the document on screen, so a
                // match from a previously shown document is not drawn.
                using (Pen p = new Pen(Color.Red, 4))
                {
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    e.Graphics.DrawRectangle(p, (Rectangle)ViewController.ObjectBounds2Screen(foundControl));
                }
            }
        }

        private void paintBox_Resize(object sender, EventArgs e)
        {
            // A 0×0 size is skipped. The last history entry is replaced with the current
            // controller before the controller's ClientSize changes.
            if (!paintBox.Size.IsEmpty && ViewController != null)
            {
                history.ReplaceLast(ViewController);
                ViewController.ClientSize = paintBox.Size;
            }
        }

        #region Mouse
        private bool dragView = false;
        private int dragStartX = 0;
        private int dragStartY = 0;
        private int dragZoomX = 0;
        private int dragZoomY = 0;

        private void paintBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Any button moves focus to the page area, so keys are routed to paintBox_KeyDown.
            paintBox.Focus();

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            switch (MouseMode)
            {
                case MouseMode.Pan:
                        ReportControl rc = ViewController.GetObjectAt(new System.Drawing.Point(e.X, e.Y));
                        if (rc != null)
                        {
                            ReportViewEventArgs eventArgs = new ReportViewEventArgs(rc);
                            // Clicks tells single from double clicks. A third rapid click raises
                            // neither event.
                            if (e.Clicks == 1)
                            {
                                // Raise single click event
                                OnViewObjectClick(eventArgs);
                            }
                            else
                            if (e.Clicks == 2)
                            {
                                // Raise double click event
                                OnViewObjectDoubleClick(eventArgs);
                            }
                            // A subscriber that sets Handled suppresses both hyperlink navigation
                            // and panning for this press.
                            if (eventArgs.Handled)
                            {
                                return;
                            }
                            if (rc.Hyperlink != String.Empty && e.Button == MouseButtons.Left)
                            {
                                GotoHyperlink(rc);
                                return;
                            }
                            // In Pan mode a drag starts only when the press lands on a report
                            // control.
                            dragView = true;
                            dragStartX = e.X;
                            dragStartY = e.Y;
                            paintBox.Cursor = ReportCursors.PanPressed;
                        }
                    return;
                case MouseMode.ZoomIn:
                case MouseMode.ZoomOut:
                case MouseMode.DynamicZoom:
                case MouseMode.WindowZoom:
                    // In the zoom modes the press point is both the drag start and the current
                    // corner, so a click without movement gives an empty rectangle.
                    dragView = true;
                    dragStartX = e.X;
                    dragStartY = e.Y;
                    dragZoomX = e.X;
                    dragZoomY = e.Y;
                    return;
            } //switch
        }
        
        private void paintBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            dragView = false;
            switch (MouseMode)
            {
                case MouseMode.WindowZoom:
            		// ZoomRectangle normalizes the drag, so dragging up or left works as well. A
            		// rectangle with no width or height is ignored.
            		Rectangle rc = ZoomRectangle();
					if (rc.Width > 0 && rc.Height > 0)
					{
                        ViewController.ZoomWindow(rc);
                    }
					break;

				case MouseMode.ZoomIn:
                    ViewController.ZoomIn(new System.Drawing.Point(e.X, e.Y));
					break;

				case MouseMode.ZoomOut:
					// Zoom out applies only while the current corner still equals the press point.
					if(dragStartX == dragZoomX && dragStartY == dragZoomY)
					{
                        ViewController.ZoomOut(new System.Drawing.Point(e.X, e.Y));
					}
					break;
			}
			// Every left-button release is recorded in history, even when nothing was zoomed.
			RememberPosition();
            RefreshCursor();
        }

        private void paintBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragView)
            {
                switch (MouseMode)
                {
                    case MouseMode.Pan:
                        ViewController.PanView(e.X - dragStartX, e.Y - dragStartY);
                        dragStartX = e.X;
                        dragStartY = e.Y;
                        return;
                    case MouseMode.DynamicZoom:
                    {
                        // Each move scales the current zoom by 1 + dy / 50, where dy is the upward
                        // distance since the previous move. Moving up 10 pixels at 100% gives
                        // 120%, and moving down 10 gives 80%. The anchor stays at the press point
                        // because dragZoomX and dragZoomY are not updated in this mode.
                        double sc = ViewController.Zoom.Scale * (1 + (dragStartY - e.Y) / (float)50);
                        ViewController.ChangeZoom(new System.Drawing.Point(dragZoomX, dragZoomY), sc);
                        // The start point follows the mouse, so each step is measured from the
                        // previous event, not from the press.
                        dragStartX = e.X;
                        dragStartY = e.Y;
                    }
                        return;
                    case MouseMode.ZoomIn:
                    case MouseMode.WindowZoom:
                        dragZoomX = e.X;
                        dragZoomY = e.Y;
                        paintBox.Invalidate();
                        break;
                }//switch
            }
            else if (Document != null)
            {
                ReportControl rc = ViewController.GetObjectAt(new System.Drawing.Point(e.X, e.Y));
                if (rc != null && rc.Hyperlink != String.Empty)
                {
                    hyperLinkToolStripStatusLabel.Text = rc.Hyperlink;
                    // The hand cursor only replaces the pan cursor. Other modes keep their own
                    // cursor over links.
                    if (MouseMode == MouseMode.Pan)
                    {
                        paintBox.Cursor = Cursors.Hand;
                    }
                }
                else
                {
                    hyperLinkToolStripStatusLabel.Text = "";
                    if (MouseMode == MouseMode.Pan)
                    {
                        paintBox.Cursor = ReportCursors.Pan;
                    }
                }

                if (rc != null && !string.IsNullOrEmpty(rc.ToolTip))
                {
                    // The tooltip is set only when its text differs, because MouseMove fires
                    // continually.
                    if (toolTip.GetToolTip(paintBox) != rc.ToolTip)
                    {
                        toolTip.SetToolTip(paintBox, rc.ToolTip);
                    }
                }
                else
                {
                    toolTip.SetToolTip(paintBox, "");
                }
            } //if
        }

        private void paintBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only Ctrl on its own zooms. Ctrl with Shift or Alt scrolls instead.
            if (Control.ModifierKeys == Keys.Control)
            {
                // Zoom if Ctrl is pressed
                if (e.Delta > 0)
                {
                    ViewController.ZoomOut(new System.Drawing.Point(e.X, e.Y));
                }
                else
                {
                    ViewController.ZoomIn(new System.Drawing.Point(e.X, e.Y));
                }
            }
            else
            {
                // Scroll up/down if Ctrl isn't pressed
                if (e.Delta > 0)
                {
                    ViewController.MouseWheel(true);
                }
                else
                {
                    ViewController.MouseWheel(false);
                }
            }
            RememberPosition();
        }
        #endregion
        #endregion

        #region Scroll event handlers
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ViewController.HScrollBarPosition = e.NewValue;
            RememberPosition();
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Values at or past VScrollBarMaximum are pulled back to it before they are passed to
            // the controller.
            if (e.NewValue < ViewController.VScrollBarMaximum)
            {
                ViewController.VScrollBarPosition = e.NewValue;
            }
            else
            {
                e.NewValue = (int)ViewController.VScrollBarMaximum;
                ViewController.VScrollBarPosition = e.NewValue;
            }
            RememberPosition();
        }
        #endregion

        #region Keyboard

        private void paintBox_KeyDown(object sender, KeyEventArgs e)
        {
            #region Page Viewer commands

            // Plain keys scroll and zoom the view. Ctrl combinations run actions, and only enabled
            // ones. Shift+F continues the last search.
            if (!e.Shift && !e.Control && !e.Alt)
            {
                switch (e.KeyCode)
                {
                    case Keys.Separator:
                        break;
                    case Keys.Down:
                        ViewController.VScrollBarPosition += ViewController.VScrollBarSmall;
                        break;
                    case Keys.Up:
                        ViewController.VScrollBarPosition -= ViewController.VScrollBarSmall;
                        break;
                    case Keys.Left:
                        if (ViewController.HScrollBarPosition > 0)
                        {
                            ViewController.HScrollBarPosition -= ViewController.HScrollBarSmall;
                        }
                        break;
                    case Keys.Right:
                        if (ViewController.HScrollBarPosition < ViewController.HScrollBarMaximum)
                        {
                            ViewController.HScrollBarPosition += ViewController.HScrollBarSmall;
                        }
                        break;
                    case Keys.PageDown:
                        ViewController.PageDown();
                        break;
                    case Keys.PageUp:
                        ViewController.PageUp();
                        break;
                    case Keys.Home:
                        ViewController.PageHome();
                        break;
                    case Keys.End:
                        ViewController.PageEnd();
                        break;
                    case Keys.Add:
                        ViewController.ZoomIn();
                        break;
                    case Keys.Subtract:
                        ViewController.ZoomOut();
                        break;
                }//Keys.xxx

                #endregion
            }// !shift && !ctrl && !alt
            else
            if (e.Control) // ctrl+xxx
            {
                switch (e.KeyCode)
                {
                    case Keys.Home:
                        // Go to first page
                        if (Document != null && PageIndex != 0)
                        {
                            // BeginDoc and EndDoc throw without a document, hence the checks
                            // before calling them.
                            BeginDoc();
                        }
                        break;
                    case Keys.End:
                        // Go to last page
                        if (Document != null && PageIndex != (Document.Pages.Count - 1))
                        {
                            EndDoc();
                        }
                        break;
                    case Keys.F: // Fint text
                        if (findAction.Enabled)
                        {
                            findAction.ExecuteAction();
                        }
                        break;
                    case Keys.D: // DesignReport
                        if (editReportAction.Enabled)
                        {
                            editReportAction.ExecuteAction();
                        }
                        break;
                    case Keys.C: // Show content
                        // Ctrl+C toggles the contents panel even when the content action is
                        // disabled.
                        SwitchContentVisible();
                        break;
                    case Keys.E: // Export report
                        break;
                    case Keys.P:
                        if (printAction.Enabled)
                        {
                            printAction.ExecuteAction();
                        }
                        break;
                    case Keys.O:
                        if (loadAction.Enabled)
                        {
                            loadAction.ExecuteAction();
                        }
                        break;
                    case Keys.S:
                        if (saveAction.Enabled)
                        {
                            saveAction.ExecuteAction();
                        }
                        break;
                    case Keys.Q:
                        break;
                    case Keys.R:
                        if (refreshReportAction.Enabled)
                        {
                            refreshReportAction.ExecuteAction();
                        }
                        break;
                    case Keys.Z:
                        if (customZoomAction.Enabled)
                        {
                            customZoomAction.ExecuteAction();
                        }
                        break;
                    case Keys.N:
                        if (gotoPageAction.Enabled)
                        {
                            gotoPageAction.ExecuteAction();
                        }
                        break;
                } //ctrl+x
            }
            else//shift+xxx
            if (e.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.F:
                        if (findNextAction.Enabled)
                        {
                            findNextAction.ExecuteAction();
                        }
                        break;
                } //shift+x
            }
            // Every key press, handled or not, is recorded in history.
            RememberPosition();
        }

        #endregion
		
        #region TreeView

		private void contentTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode node = contentTreeView.SelectedNode;
		    if (node != null && node.Tag != null)
            {
                // The Tag holds the control stored by CreateContent. Nodes created only as
                // intermediate levels have no Tag and are ignored.
                ViewController.EnsureVisible((ReportControl)node.Tag, true);
                RememberPosition();
            }
		}
        #endregion

        #endregion
        #endregion

        private void ReportViewer_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // The page area takes focus whenever the viewer becomes visible, so keyboard
                // navigation works without a click.
                paintBox.Focus();
            }
        }

        private void contentTreeView_Leave(object sender, EventArgs e)
        {
            // Clearing the selection lets the same bookmark node be clicked again, because
            // AfterSelect only fires when the selection changes.
            contentTreeView.SelectedNode = null;
        }

        private void LocalizeActions()
        {
            // Every key used here must match a name given in PrepareActions.
            actions["Print"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Print.ActionText", "&Print");
            actions["Print"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Print.ActionToolTip", "Print document");
            actions["Load"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Load.ActionText", "&Open");
            actions["Load"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Load.ActionToolTip", "Open document");
            actions["Save"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Save.ActionText", "&Save");
            actions["Save"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Save.ActionToolTip", "Save document");
            actions["Export"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Export.ActionText", "&Export");
            actions["Export"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Export.ActionToolTip", "Export document");
            actions["Pan"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Pan.ActionText", "&Pan");
            actions["Pan"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Pan.ActionToolTip", "Pan mode");
            actions["DynamicZoom"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "DynamicZoom.ActionText", "&Dynamic Zoom");
            actions["DynamicZoom"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "DynamicZoom.ActionToolTip", "Dynamic zoom mode");
            actions["ZoomIn"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ZoomIn.ActionText", "Zoom &In");
            actions["ZoomIn"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ZoomIn.ActionToolTip", "Zoom In mode");
            actions["ZoomOut"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ZoomOut.ActionText", "Zoom &Out");
            actions["ZoomOut"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ZoomOut.ActionToolTip", "Zoom Out mode");
            actions["ZoomRectangle"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ZoomRectangle.ActionText", "Zoom to &Rectangle");
            actions["ZoomRectangle"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ZoomRectangle.ActionToolTip", "Zoom to rectangle");
            actions["Content"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Content.ActionText", "&Content");
            actions["Content"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Content.ActionToolTip", "Show content");
            actions["Find"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Find.ActionText", "&Find");
            actions["Find"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Find.ActionToolTip", "Find text");
            actions["FindNext"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "FindNext.ActionText", "F&ind next");
            actions["FindNext"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "FindNext.ActionToolTip", "Find next");
            actions["WholePage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "WholePage.ActionText", "W&hole Page");
            actions["WholePage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "WholePage.ActionToolTip", "Fit to whole page");
            actions["PageWidth"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "PageWidth.ActionText", "Page &Width");
            actions["PageWidth"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "PageWidth.ActionToolTip", "Fit to page width");
            actions["ActualSize"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ActualSize.ActionText", "&Actual Size");
            actions["ActualSize"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ActualSize.ActionToolTip", "Actual size");
            actions["Zoom25"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom25.ActionText", "25%");
            actions["Zoom25"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom25.ActionToolTip", "25%");
            actions["Zoom50"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom50.ActionText", "50%");
            actions["Zoom50"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom50.ActionToolTip", "50%");
            actions["Zoom75"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom75.ActionText", "75%");
            actions["Zoom75"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom75.ActionToolTip", "75%");
            actions["Zoom100"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom100.ActionText", "100%");
            actions["Zoom100"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom100.ActionToolTip", "100%");
            actions["Zoom125"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom125.ActionText", "125%");
            actions["Zoom125"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom125.ActionToolTip", "125%");
            actions["Zoom150"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom150.ActionText", "150%");
            actions["Zoom150"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom150.ActionToolTip", "150%");
            actions["Zoom200"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom200.ActionText", "200%");
            actions["Zoom200"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom200.ActionToolTip", "200%");
            actions["Zoom300"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom300.ActionText", "300%");
            actions["Zoom300"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom300.ActionToolTip", "300%");
            actions["Zoom500"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom500.ActionText", "500%");
            actions["Zoom500"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Zoom500.ActionToolTip", "500%");
            actions["Forward"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Forward.ActionText", "&Forward");
            actions["Forward"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Forward.ActionToolTip", "Move forward");
            actions["Backwards"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Backwards.ActionText", "&Backwards");
            actions["Backwards"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "Backwards.ActionToolTip", "Move backwards");
            actions["CustomZoom"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "CustomZoom.ActionText", "&Custom Zoom");
            actions["CustomZoom"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "CustomZoom.ActionToolTip", "Custom zoom");
            actions["FirstPage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "FirstPage.ActionText", "F&irst Page");
            actions["FirstPage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "FirstPage.ActionToolTip", "Go to first page");
            actions["PrevPage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "PrevPage.ActionText", "&Previous Page");
            actions["PrevPage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "PrevPage.ActionToolTip", "Go to previous page");
            actions["NextPage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "NextPage.ActionText", "&Next Page");
            actions["NextPage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "NextPage.ActionToolTip", "Go to next page");
            actions["LastPage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "LastPage.ActionText", "&Last Page");
            actions["LastPage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "LastPage.ActionToolTip", "Go to last page");
            actions["GotoPage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "GotoPage.ActionText", "&Go to Page");
            actions["GotoPage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "GotoPage.ActionToolTip", "Go to page");
            actions["EditReport"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "EditReport.ActionText", "&Edit Report");
            actions["EditReport"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "EditReport.ActionToolTip", "Edit report");
            actions["RefreshReport"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "RefreshReport.ActionText", "&Refresh");
            actions["RefreshReport"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "RefreshReport.ActionToolTip", "Refresh report");
            actions["SinglePage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "SinglePage.ActionText", "&Single Page");
            actions["SinglePage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "SinglePage.ActionToolTip", "Single page mode");
            actions["ContinuedPage"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ContinuedPage.ActionText", "&Continued Page");
            actions["ContinuedPage"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "ContinuedPage.ActionToolTip", "Continued page mode");
            actions["About"].Text = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "About.ActionText", "About");
            actions["About"].ToolTip = Language.CurrentLanguage.GetString("Reporting.View.ReportViewer", "About.ActionToolTip", "About");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A localization failure is shown to the user and does not stop the control from
            // loading.
            try
            {
                Localize();
            }
            catch (LocalizationException ex)
            {
                MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Localize()
        {
            // Actions are localized first, then the control bindings held by lp.
            this.LocalizeActions();
            lp.Localize();
        }

        private void Language_CurrentLangugeChanged(object sender, EventArgs e)
        {
            LocalizeActions();
        }

        private void zoomFactorToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetNewZoomFactor();
        }

        private void zoomFactorToolStripComboBox_Leave(object sender, EventArgs e)
        {
            // UpdateActions rewrites the combo text from the current zoom, which drops an entry
            // that was typed but never applied.
            UpdateActions();
        }

        private void zoomFactorToolStripComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                // Enter is marked handled so it is not processed again after the zoom is applied.
                e.Handled = true;
                SetNewZoomFactor();
            }
        }

        private void SetNewZoomFactor()
        {
            // Accepts forms such as "150", "150%" and "150 %". For "150 %" the trailing sign is
            // removed and Int32.TryParse accepts the remaining trailing space, giving a scale of
            // 1.5.
            string text = zoomFactorToolStripComboBox.Text.Trim();
            if (text.EndsWith("%"))
            {
                text = text.Remove(text.Length - 1);
            }
            int zoom = 0;

            // Zero, negative and non-numeric entries are rejected with a message and the zoom
            // stays as it was. The combo text is rewritten from the current zoom when focus
            // leaves.
            if (!Int32.TryParse(text, out zoom) || zoom <= 0)
            {
                string msg = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "NotValidMeasurementMessage", "This measurement is not valid.");
                MessageBox.Show(msg, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                SetNewZoom(new Zoom(zoom / 100.0));
            }
        }
    }
}
