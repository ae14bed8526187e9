namespace GarteTo.Instrumentation.Windows.Forms.Design
{
    partial class DesignerForm
    {
        private System.Windows.Forms.ToolStripMenuItem[] recentToolStripMenuItems;
        private GarteTo.Framework.Localization.LocalizationProvider lp;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem blankToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem wizardToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openAndMergeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateElementToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showRulersToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showGridToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem snapeGridToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem selectToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem panToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem regionZoomToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dinamicZoomToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton newToolStripButton;
		private System.Windows.Forms.ToolStripButton wizardToolStripButton;
		private System.Windows.Forms.ToolStripButton OpenToolStripButton;
		private System.Windows.Forms.ToolStripButton saveToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton cutToolStripButton;
		private System.Windows.Forms.ToolStripButton copyToolStripButton;
		private System.Windows.Forms.ToolStripButton pasteToolStripButton;
		private System.Windows.Forms.ToolStripButton deletToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton undoToolStripButton;
		private System.Windows.Forms.ToolStripButton redoToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripButton selectToolStripButton1;
		private System.Windows.Forms.ToolStripButton testToolStripButton;
		private System.Windows.Forms.ToolStripButton panToolStripButton;
		private System.Windows.Forms.ToolStripButton dinamicZoomToolStripButton;
		private System.Windows.Forms.ToolStripButton zoomOutToolStripButton;
		private System.Windows.Forms.ToolStripButton regionZoomToolStripButton;
		private System.Windows.Forms.ToolStripButton zoomInToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripButton toolStripButton19;
		private System.Windows.Forms.ToolStripButton toolStripButton20;
		private System.Windows.Forms.ToolStripButton toolStripButton21;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripButton moveForwardToolStripButton;
		private System.Windows.Forms.ToolStripButton moveBackToolStripButton;
		private System.Windows.Forms.ToolStripButton sendForwardToolStripButton;
		private System.Windows.Forms.ToolStripButton sendBackToolStripButton;
		private System.Windows.Forms.ToolStripButton checkScripttoolStripButton;
		private System.Windows.Forms.ToolStripButton toolStripButton8;
		private System.Windows.Forms.ToolStrip elementToolStrip;
		private System.Windows.Forms.ToolStrip elementToolStrip2;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ToolStrip toolStrip2;
		private System.Windows.Forms.ToolStripComboBox fontNameToolStripComboBox;
		private System.Windows.Forms.ToolStripComboBox fontSizeToolStripComboBox;
		private System.Windows.Forms.ToolStripSplitButton fillToolStripSplitButton;
		private System.Windows.Forms.ToolStripSplitButton strokeToolStripSplitButton;
		private System.Windows.Forms.ToolStripTextBox nameToolStripTextBox;
		private System.Windows.Forms.ToolStripButton activeToolStripButton;
		private System.Windows.Forms.ToolStripButton visibleToolStripButton;
		private System.Windows.Forms.ToolStripButton smoothToolStripButton;
		private System.Windows.Forms.ToolStripComboBox styleNameToolStripComboBox;
		private System.Windows.Forms.ToolStripLabel styleToolStripLabel;
		private System.Windows.Forms.ToolStripLabel fontToolStripLabel;
		private System.Windows.Forms.ToolStripLabel nameToolStripLabel;
		private System.Windows.Forms.ToolStripMenuItem openWithWizardAndMergeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator recentFilesToolStripSeparator;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ToolStripComboBox zoomFactorToolStripComboBox;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem smallIconsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mediumIconsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem largeIconsToolStripMenuItem;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        
        private GarteTo.Framework.Windows.Forms.ActionList actionList1;
        private GarteTo.Framework.Windows.Forms.Action newBlankAction;
        private GarteTo.Framework.Windows.Forms.Action newWizardAction;
        private GarteTo.Framework.Windows.Forms.Action openAction;
        private GarteTo.Framework.Windows.Forms.Action openRecentAction;
        private GarteTo.Framework.Windows.Forms.Action saveAction;
        private GarteTo.Framework.Windows.Forms.Action saveAsAction;
        private GarteTo.Framework.Windows.Forms.Action exportAction;
        private GarteTo.Framework.Windows.Forms.Action duplicateAction;
        private GarteTo.Framework.Windows.Forms.Action undoAction;
        private GarteTo.Framework.Windows.Forms.Action redoAction;
        private GarteTo.Framework.Windows.Forms.Action cutAction;
        private GarteTo.Framework.Windows.Forms.Action copyAction;
        private GarteTo.Framework.Windows.Forms.Action pasteAction;
        private GarteTo.Framework.Windows.Forms.Action deleteAction;
        private GarteTo.Framework.Windows.Forms.Action showRulersAction;
        private GarteTo.Framework.Windows.Forms.Action showGridAction;
        private GarteTo.Framework.Windows.Forms.Action selectAction;
        private GarteTo.Framework.Windows.Forms.Action testAction;
        private GarteTo.Framework.Windows.Forms.Action panAction;
        private GarteTo.Framework.Windows.Forms.Action zoomInAction;
        private GarteTo.Framework.Windows.Forms.Action zoomOutAction;
        private GarteTo.Framework.Windows.Forms.Action dynamicZoomAction;
        private GarteTo.Framework.Windows.Forms.Action aboutAction;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
       
        private System.Windows.Forms.SaveFileDialog saveAsImageFileDialog;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private GarteTo.Framework.Model.Design.DesignerPropertyGrid propertyGrid1;
        private GarteTo.Framework.Windows.Forms.Action regionZoomAction;
        private GarteTo.Framework.Windows.Forms.Action snapToGridAction;
        private GarteTo.Framework.Windows.Forms.Action moveForwardAction;
        private GarteTo.Framework.Windows.Forms.Action moveBackAction;
        private GarteTo.Framework.Windows.Forms.Action sendForwardAction;
        private GarteTo.Framework.Windows.Forms.Action sendBackAction;
        private TreeViewControl treeView1;
        private GarteTo.Framework.Model.Windows.Forms.ViewFrame viewFrame1;
        private GarteTo.Framework.Windows.Forms.Action actualSizeAction;
        private GarteTo.Framework.Windows.Forms.Action openAndMergeAction;
        private GarteTo.Framework.Windows.Forms.Action openWithWizardAndMergeAction;
        private GarteTo.Instrumentation.Model.Instrument instrument;
        private System.Windows.Forms.ListBox errorListBox;
        private GarteTo.Framework.Windows.Forms.Action checkScriptAction;

        private InstrumentationDesignerService designerService;
        private System.Windows.Forms.Panel errorListPanel;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Splitter splitter5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Splitter splitter6;
        private GarteTo.Framework.Model.Design.DesignerPropertyGrid expressionsPropertyGrid;
        private GarteTo.Framework.Export.Windows.Forms.ExportDialog exportDialog;
        private GarteTo.Instrumentation.Model.IDataContext dataContext;
        private GarteTo.Framework.Drawing.ToolButtonsDisplayMode toolButtonsDisplayMode;
		public System.EventHandler AboutFormShow;

// A second InitializeComponent of this form, left out of the build: DesignerForm.InitializeComponent.cs holds the one that is built.
#if DESIGNER_FORM_SECOND_INITIALIZE
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignerForm));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.viewFrame1 = new GarteTo.Framework.Model.Windows.Forms.ViewFrame();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel7 = new System.Windows.Forms.Panel();
			this.expressionsPropertyGrid = new GarteTo.Framework.Model.Design.DesignerPropertyGrid();
			this.panel6 = new System.Windows.Forms.Panel();
			this.propertyGrid1 = new GarteTo.Framework.Model.Design.DesignerPropertyGrid();
			this.splitter6 = new System.Windows.Forms.Splitter();
			this.splitter5 = new System.Windows.Forms.Splitter();
			this.panel5 = new System.Windows.Forms.Panel();
			this.treeView1 = new GarteTo.Instrumentation.Windows.Forms.Design.TreeViewControl();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.errorListPanel = new System.Windows.Forms.Panel();
			this.errorListBox = new System.Windows.Forms.ListBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.elementToolStrip = new System.Windows.Forms.ToolStrip();
			this.styleToolStripLabel = new System.Windows.Forms.ToolStripLabel();
			this.styleNameToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.nameToolStripLabel = new System.Windows.Forms.ToolStripLabel();
			this.nameToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
			this.activeToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.visibleToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.smoothToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.fontToolStripLabel = new System.Windows.Forms.ToolStripLabel();
			this.fontNameToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.fontSizeToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.fillToolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
			this.strokeToolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel7.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel5.SuspendLayout();
			this.errorListPanel.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.elementToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
			this.toolStripContainer1.BottomToolStripPanelVisible = false;
			// 
			// toolStripContainer1.ContentPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
			this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.splitter1);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.errorListPanel);
			// 
			// toolStripContainer1.LeftToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.LeftToolStripPanel, "toolStripContainer1.LeftToolStripPanel");
			// 
			// toolStripContainer1.RightToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.RightToolStripPanel, "toolStripContainer1.RightToolStripPanel");
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			resources.ApplyResources(this.toolStripContainer1.TopToolStripPanel, "toolStripContainer1.TopToolStripPanel");
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
			this.splitContainer1.Panel1.Controls.Add(this.panel1);
			// 
			// splitContainer1.Panel2
			// 
			resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
			this.splitContainer1.Panel2.Controls.Add(this.panel4);
			this.splitContainer1.Panel2.Controls.Add(this.splitter6);
			this.splitContainer1.Panel2.Controls.Add(this.splitter5);
			this.splitContainer1.Panel2.Controls.Add(this.panel5);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.viewFrame1);
			this.panel1.Name = "panel1";
			// 
			// viewFrame1
			// 
			resources.ApplyResources(this.viewFrame1, "viewFrame1");
			this.viewFrame1.Buttons.First.Visible = false;
			this.viewFrame1.Buttons.Next.Visible = false;
			this.viewFrame1.Buttons.Prev.Visible = false;
			this.viewFrame1.Buttons.Visible = false;
			this.viewFrame1.Cursor = System.Windows.Forms.Cursors.Default;
			this.viewFrame1.Name = "viewFrame1";
			this.viewFrame1.SettingsButton.spinner.CurrentPage = -1;
			this.viewFrame1.SettingsButton.Tooltip.Buttons.First.Title = resources.GetString("resource.Title");
			this.viewFrame1.SettingsButton.Tooltip.Buttons.First.Visible = ((bool)(resources.GetObject("resource.Visible")));
			this.viewFrame1.SettingsButton.Tooltip.Buttons.Next.Title = resources.GetString("resource.Title1");
			this.viewFrame1.SettingsButton.Tooltip.Buttons.Next.Visible = ((bool)(resources.GetObject("resource.Visible1")));
			this.viewFrame1.SettingsButton.Tooltip.Buttons.Prev.Title = resources.GetString("resource.Title2");
			this.viewFrame1.SettingsButton.Tooltip.Buttons.Prev.Visible = ((bool)(resources.GetObject("resource.Visible2")));
			this.viewFrame1.SettingsButton.Tooltip.Buttons.Visible = ((bool)(resources.GetObject("resource.Visible3")));
			this.viewFrame1.SetActiveViewButton.spinner.CurrentPage = -1;
			this.viewFrame1.SetActiveViewButton.Tooltip.Buttons.First.Title = resources.GetString("resource.Title3");
			this.viewFrame1.SetActiveViewButton.Tooltip.Buttons.First.Visible = ((bool)(resources.GetObject("resource.Visible4")));
			this.viewFrame1.SetActiveViewButton.Tooltip.Buttons.Next.Title = resources.GetString("resource.Title4");
			this.viewFrame1.SetActiveViewButton.Tooltip.Buttons.Next.Visible = ((bool)(resources.GetObject("resource.Visible5")));
			this.viewFrame1.SetActiveViewButton.Tooltip.Buttons.Prev.Title = resources.GetString("resource.Title5");
			this.viewFrame1.SetActiveViewButton.Tooltip.Buttons.Prev.Visible = ((bool)(resources.GetObject("resource.Visible6")));
			this.viewFrame1.SetActiveViewButton.Tooltip.Buttons.Visible = ((bool)(resources.GetObject("resource.Visible7")));
			this.viewFrame1.ShowRulers = false;
			this.viewFrame1.Tooltip.Buttons.First.Title = resources.GetString("resource.Title6");
			this.viewFrame1.Tooltip.Buttons.First.Visible = ((bool)(resources.GetObject("resource.Visible8")));
			this.viewFrame1.Tooltip.Buttons.Next.Title = resources.GetString("resource.Title7");
			this.viewFrame1.Tooltip.Buttons.Next.Visible = ((bool)(resources.GetObject("resource.Visible9")));
			this.viewFrame1.Tooltip.Buttons.Prev.Title = resources.GetString("resource.Title8");
			this.viewFrame1.Tooltip.Buttons.Prev.Visible = ((bool)(resources.GetObject("resource.Visible10")));
			this.viewFrame1.Tooltip.Buttons.Visible = ((bool)(resources.GetObject("resource.Visible11")));
			// 
			// panel4
			// 
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Controls.Add(this.panel7);
			this.panel4.Controls.Add(this.panel6);
			this.panel4.Name = "panel4";
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.expressionsPropertyGrid);
			resources.ApplyResources(this.panel7, "panel7");
			this.panel7.Name = "panel7";
			// 
			// expressionsPropertyGrid
			// 
			resources.ApplyResources(this.expressionsPropertyGrid, "expressionsPropertyGrid");
			this.expressionsPropertyGrid.DesignerService = null;
			this.expressionsPropertyGrid.Name = "expressionsPropertyGrid";
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.propertyGrid1);
			resources.ApplyResources(this.panel6, "panel6");
			this.panel6.Name = "panel6";
			// 
			// propertyGrid1
			// 
			resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
			this.propertyGrid1.DesignerService = null;
			this.propertyGrid1.Name = "propertyGrid1";
			// 
			// splitter6
			// 
			resources.ApplyResources(this.splitter6, "splitter6");
			this.splitter6.BackColor = System.Drawing.SystemColors.Control;
			this.splitter6.Name = "splitter6";
			this.splitter6.TabStop = false;
			// 
			// splitter5
			// 
			this.splitter5.BackColor = System.Drawing.SystemColors.Control;
			this.splitter5.Cursor = System.Windows.Forms.Cursors.SizeNS;
			resources.ApplyResources(this.splitter5, "splitter5");
			this.splitter5.Name = "splitter5";
			this.splitter5.TabStop = false;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.treeView1);
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// treeView1
			// 
			this.treeView1.BackColor = System.Drawing.SystemColors.Window;
			this.treeView1.ColorSchemeStyle = GarteTo.Instrumentation.Windows.Forms.Design.ColorSchemeStyle.Office2003;
			this.treeView1.Cursor = System.Windows.Forms.Cursors.Default;
			this.treeView1.DataContext = null;
			this.treeView1.HideSelection = false;
			this.treeView1.Model = null;
			resources.ApplyResources(this.treeView1, "treeView1");
			this.treeView1.Name = "treeView1";
			this.treeView1.Selected = null;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Control;
			this.splitter1.Cursor = System.Windows.Forms.Cursors.SizeNS;
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// errorListPanel
			// 
			resources.ApplyResources(this.errorListPanel, "errorListPanel");
			this.errorListPanel.Controls.Add(this.errorListBox);
			this.errorListPanel.Controls.Add(this.tableLayoutPanel1);
			this.errorListPanel.Name = "errorListPanel";
			// 
			// errorListBox
			// 
			this.errorListBox.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.errorListBox, "errorListBox");
			this.errorListBox.Name = "errorListBox";
			this.errorListBox.SelectedIndexChanged += new System.EventHandler(this.OnErrorListBoxSelectedIndexChanged);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.cancelButton, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.okButton, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// cancelButton
			// 
			this.cancelButton.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Cursor = System.Windows.Forms.Cursors.Default;
			this.okButton.Name = "okButton";
			// 
			// elementToolStrip
			// 
			this.elementToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.styleToolStripLabel,
            this.styleNameToolStripComboBox,
            this.nameToolStripLabel,
            this.nameToolStripTextBox,
            this.activeToolStripButton,
            this.visibleToolStripButton,
            this.smoothToolStripButton,
            this.toolStripSeparator7,
            this.fontToolStripLabel,
            this.fontNameToolStripComboBox,
            this.fontSizeToolStripComboBox,
            this.fillToolStripSplitButton,
            this.strokeToolStripSplitButton});
			resources.ApplyResources(this.elementToolStrip, "elementToolStrip");
			this.elementToolStrip.Name = "elementToolStrip";
			// 
			// styleToolStripLabel
			// 
			this.styleToolStripLabel.Name = "styleToolStripLabel";
			resources.ApplyResources(this.styleToolStripLabel, "styleToolStripLabel");
			// 
			// styleNameToolStripComboBox
			// 
			this.styleNameToolStripComboBox.Name = "styleNameToolStripComboBox";
			resources.ApplyResources(this.styleNameToolStripComboBox, "styleNameToolStripComboBox");
			// 
			// nameToolStripLabel
			// 
			this.nameToolStripLabel.Name = "nameToolStripLabel";
			resources.ApplyResources(this.nameToolStripLabel, "nameToolStripLabel");
			// 
			// nameToolStripTextBox
			// 
			this.nameToolStripTextBox.Name = "nameToolStripTextBox";
			resources.ApplyResources(this.nameToolStripTextBox, "nameToolStripTextBox");
			// 
			// activeToolStripButton
			// 
			this.activeToolStripButton.CheckOnClick = true;
			resources.ApplyResources(this.activeToolStripButton, "activeToolStripButton");
			this.activeToolStripButton.Name = "activeToolStripButton";
			this.activeToolStripButton.CheckStateChanged += new System.EventHandler(this.OnActiveToolStripButtonCheckStateChanged);
			// 
			// visibleToolStripButton
			// 
			this.visibleToolStripButton.CheckOnClick = true;
			resources.ApplyResources(this.visibleToolStripButton, "visibleToolStripButton");
			this.visibleToolStripButton.Name = "visibleToolStripButton";
			this.visibleToolStripButton.CheckStateChanged += new System.EventHandler(this.OnVisibleToolStripButtonCheckStateChanged);
			// 
			// smoothToolStripButton
			// 
			this.smoothToolStripButton.CheckOnClick = true;
			resources.ApplyResources(this.smoothToolStripButton, "smoothToolStripButton");
			this.smoothToolStripButton.Name = "smoothToolStripButton";
			this.smoothToolStripButton.CheckStateChanged += new System.EventHandler(this.OnSmoothToolStripButtonCheckStateChanged);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// fontToolStripLabel
			// 
			this.fontToolStripLabel.Name = "fontToolStripLabel";
			resources.ApplyResources(this.fontToolStripLabel, "fontToolStripLabel");
			// 
			// fontNameToolStripComboBox
			// 
			this.fontNameToolStripComboBox.Sorted = true;
			resources.ApplyResources(this.fontNameToolStripComboBox, "fontNameToolStripComboBox");
			this.fontNameToolStripComboBox.Name = "fontNameToolStripComboBox";
			this.fontNameToolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.OnFontNameToolStripComboBoxSelectedIndexChanged);
			// 
			// fontSizeToolStripComboBox
			// 
			this.fontSizeToolStripComboBox.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
			resources.ApplyResources(this.fontSizeToolStripComboBox, "fontSizeToolStripComboBox");
			this.fontSizeToolStripComboBox.Name = "fontSizeToolStripComboBox";
			this.fontSizeToolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.OnFontSizeToolStripComboBoxSelectedIndexChanged);
			// 
			// fillToolStripSplitButton
			// 
			resources.ApplyResources(this.fillToolStripSplitButton, "fillToolStripSplitButton");
			this.fillToolStripSplitButton.Name = "fillToolStripSplitButton";
			this.fillToolStripSplitButton.ButtonClick += new System.EventHandler(this.OnFillToolStripSplitButtonClick);
			// 
			// strokeToolStripSplitButton
			// 
			resources.ApplyResources(this.strokeToolStripSplitButton, "strokeToolStripSplitButton");
			this.strokeToolStripSplitButton.Name = "strokeToolStripSplitButton";
			this.strokeToolStripSplitButton.ButtonClick += new System.EventHandler(this.OnStrokeToolStripSplitButtonClick);
			// 
			// DesignerForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.toolStripContainer1);
			this.KeyPreview = true;
			this.Name = "DesignerForm";
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.errorListPanel.ResumeLayout(false);
			this.errorListPanel.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.elementToolStrip.ResumeLayout(false);
			this.elementToolStrip.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
#endif
    }
}
