/*
 * A Windows Forms user control that shows one Chart in a ChartViewFrame below a toolbar, and lets
 * the user create, open, save, export, copy, print and edit it in a designer. Setting the Chart
 * property rebuilds the frame manager's view and tool, raises InstrumentLoad and makes this
 * control the chart's data context. The chart then reaches its data through GetDataList, which
 * resolves names from DataSources via the form's BindingContext. Each toolbar button is bound to
 * an action whose Execute handler calls one public dialog method. Painting, export and printing
 * all go through ChartCallBack, which draws into ViewRectangle; a static license shared by all
 * instances decides whether a trial mark is painted over the frame.
 */
using GarteTo.Charts;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using GarteTo.Charts.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms;
using GarteTo.Framework.Licensing;
using System.ComponentModel.Design;
using GarteTo.Charts.Windows.Forms.Design;
using GarteTo.Framework.Serialization;
using System.Reflection;

namespace GarteTo.Charts.Windows.Forms
{
	/// <summary>
	/// Реализует функциональные возможности просмоcтра объектов <see cref="Chart">Chart</see>.
	/// </summary>
	[ToolboxItem(true)]
	[Framework.Drawing.ToolboxImage(typeof(ChartViewer))]
	[Docking(DockingBehavior.Ask)]
	[Framework.Licensing.LicenseOption("Chart.Win")]
	[LicenseProvider(typeof(ChartLicenseProvider))]
	[Designer(typeof(ChartViewerDesigner), typeof(IDesigner))]
	[ComVisible(true)]
public class ChartViewer : UserControl, Instrumentation.Model.IDataContext
{
	#region Конструторы
	/// <summary>
	/// Инициализирует новый экземпляр
	/// </summary>
	public ChartViewer() : this(typeof(ChartViewer)) {}

	/// <summary>
	/// Data sources the chart can request by name; Dispose disposes every entry and then empties
	/// the collection.
	/// </summary>
	private ChartDataSourceCollection dataSources = new ChartDataSourceCollection();

	/// <summary>
	/// Инициализирует новый экземпляр
	/// </summary>
	/// <param name="type"></param>
	internal ChartViewer(Type type)
	{
		// The created writers are not kept; these statements only run their constructors.
		new Writers.Flash.FlashWriter(null);
		new Writers.Svg.SVGWriter(null);
	
		// A LicenseException escaping validation is swallowed so the control is still built; the
		// static license then stays as it was, and a null license makes IsTrialLicence true.
		try
		{
			ValidateLicense(type);
		}
		catch (LicenseException)
		{
		}
		
		// Builds every child component; the frame's manager must exist before ZoomScale, Chart or
		// InvalidateInterval are used.
		InitializeComponent();
	}

	#endregion
	#region  Добавление водяного знака для trial версии

	/// <summary>
	/// Shared by every ChartViewer in the process and null until LicenseManager validation
	/// succeeds, so later instances retry while it is null.
	/// </summary>
	private static GarteToLicense license = null;
	/// <summary>
	/// Lock for the double-checked initialization of the static license in ValidateLicense.
	/// </summary>
	private static object syncLicense = new object();

	[Framework.ExcludeDocumentation]
    [Browsable(false)]
	internal bool IsTrialLicence {
		get {
			// Trial when there is no license, the license is a trial one, or it has expired for
			// this control type.
			return license == null || license.IsTrial || license.IsExpire(typeof(ChartViewer));
		}
	}

	/// <summary>
	/// Получает или задает строку ключа регистрации лицензии.
	/// </summary>
	[Framework.ExcludeDocumentation]
	[DefaultValue("")]
	[Browsable(false)]
	public string StringRegKey {
		get { return string.Empty; }
		set {
		}
	}
	/// <summary>
	/// Only in design mode, and only when the new key does not already validate: the license is
	/// replaced by the CheckRegKey result and a one-second timer is started to report the change.
	/// </summary>
	private void SetRegKey(string newRegKey) {
		if (this.DesignMode
			&& !GarteTo.Framework.Licensing.LicensingUtilities.ValidRegKey(license, newRegKey)) {
			license = GarteTo.Framework.Licensing.LicensingUtilities.CheckRegKey(license, newRegKey);
			timer = new Timer();
			timer.Interval = 1000;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Enabled = true;
		}
	}
	private void ValidateLicense(Type type) {
		// Stays true when this call did not run LicenseManager.Validate, because the license
		// already existed or another thread set it while this one waited for the lock; only then
		// is the existing license rechecked by the provider.
		bool temp = true;
		if (license == null) {
			lock (syncLicense) {
				if (license == null) {
					try {
						temp = false;
						license = (GarteToLicense)LicenseManager.Validate(type, this);
					}
					catch (LicenseException) {
					}
				}
			}
		}
		if (temp) GarteToLicenseProvider.ValidateLicense(license, typeof(ChartViewer));
	}
	/// <summary>
	/// Disabling the timer first makes it fire once per SetRegKey call.
	/// </summary>
	private void timer_Tick(object sender, EventArgs e) {
		timer.Enabled = false;
		if (this.Site != null && this.Site.DesignMode) {
			IComponentChangeService componentChangeSvc =
				(IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
			if (componentChangeSvc != null) {
				// Tells the design-time change service that StringRegKey changed, so the designer
				// registers an edit of this component.
				componentChangeSvc.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["StringRegKey"], this.StringRegKey, this.StringRegKey);
			}
		}
	}
	#endregion

    internal ToolBar ToolBar {
		get {
			return toolBar;
		}
	}

	protected override void Dispose( bool disposing )
	{
		if (disposing) {
			for (int i = 0; i < DataSources.Count; i++) {
				DataSources[i].Dispose();
			}
			DataSources.Clear();
			// The export dialog is created only on first use, so it can still be null here.
			if (exportDialog != null)
				exportDialog.Dispose();
			if (components != null) {
				components.Dispose();
			}
		}
		
		base.Dispose( disposing );
	}
	private System.Windows.Forms.SaveFileDialog saveAsImageDialog1;
	private System.Windows.Forms.ImageList imageList1;
	private System.Windows.Forms.Timer timer;
	private System.Drawing.Printing.PrintDocument printDocument;
	private System.Windows.Forms.PrintDialog printDialog1;
	private GarteTo.Framework.Windows.Forms.ActionList actionList;
	private GarteTo.Framework.Windows.Forms.Action openAction;
	private GarteTo.Framework.Windows.Forms.Action newAction;
	private GarteTo.Framework.Windows.Forms.Action saveAsImageAction;
	private GarteTo.Framework.Windows.Forms.Action saveAction;
	private GarteTo.Framework.Windows.Forms.Action copyToClipBoardAction;
	private GarteTo.Framework.Windows.Forms.Action printAction;
	private GarteTo.Framework.Windows.Forms.Action designerAction;
	private System.Windows.Forms.OpenFileDialog openFileDialog;
	private System.Windows.Forms.SaveFileDialog saveFileDialog;
	private ToolBar toolBar;
	private ToolBarButton newToolBarButton;
	private ToolBarButton openToolBarButton;
	private ToolBarButton saveToolBarButton;
	private ToolBarButton separator1ToolBarButton;
	private ToolBarButton saveAsImageToolBarButton;
	private ToolBarButton copyToClipboardToolBarButton;
	private ToolBarButton printToolBarButton;
	private ToolBarButton separator2ToolBarButton;
	private ToolBarButton designerToolBarButton;
	private GarteTo.Framework.Localization.LocalizationProvider localizationProvider1;
	private System.ComponentModel.IContainer components;

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartViewer));
		this.saveAsImageDialog1 = new System.Windows.Forms.SaveFileDialog();
		this.imageList1 = new System.Windows.Forms.ImageList(this.components);
		this.printDocument = new System.Drawing.Printing.PrintDocument();
		this.printDialog1 = new System.Windows.Forms.PrintDialog();
		this.localizationProvider1 = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
		this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
		this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
		this.actionList = new GarteTo.Framework.Windows.Forms.ActionList(this.components);
		this.newAction = new GarteTo.Framework.Windows.Forms.Action(this.components);
		this.openAction = new GarteTo.Framework.Windows.Forms.Action(this.components);
		this.saveAction = new GarteTo.Framework.Windows.Forms.Action(this.components);
		this.saveAsImageAction = new GarteTo.Framework.Windows.Forms.Action(this.components);
		this.copyToClipBoardAction = new GarteTo.Framework.Windows.Forms.Action(this.components);
		this.printAction = new GarteTo.Framework.Windows.Forms.Action(this.components);
		this.designerAction = new GarteTo.Framework.Windows.Forms.Action(this.components);
		this.newToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.openToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.saveToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.saveAsImageToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.copyToClipboardToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.printToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.designerToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.toolBar = new System.Windows.Forms.ToolBar();
		this.separator1ToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.separator2ToolBarButton = new System.Windows.Forms.ToolBarButton();
		this.chartViewFrame = new GarteTo.Charts.Windows.Forms.Design.ChartViewFrame();
		((System.ComponentModel.ISupportInitialize)(this.actionList)).BeginInit();
		this.SuspendLayout();
		// 
		// saveAsImageDialog1
		// 
		this.localizationProvider1.SetLocalization(this.saveAsImageDialog1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		// 
		// imageList1
		// 
		this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
		this.localizationProvider1.SetLocalization(this.imageList1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
		this.imageList1.Images.SetKeyName(0, "NewPage.png");
		this.imageList1.Images.SetKeyName(1, "Open.png");
		this.imageList1.Images.SetKeyName(2, "Save.png");
		this.imageList1.Images.SetKeyName(3, "SaveAsImage.png");
		this.imageList1.Images.SetKeyName(4, "Copy.png");
		this.imageList1.Images.SetKeyName(5, "Print.png");
		this.imageList1.Images.SetKeyName(6, "Wizard.png");
		// 
		// printDocument
		// 
		this.localizationProvider1.SetLocalization(this.printDocument, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
		// 
		// printDialog1
		// 
		this.localizationProvider1.SetLocalization(this.printDialog1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		// 
		// localizationProvider1
		// 
		this.localizationProvider1.SetLocalization(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		// 
		// openFileDialog
		// 
		this.openFileDialog.DefaultExt = "cmk";
		this.openFileDialog.Filter = "Chart ModelKit (*.cmk)|*.cmk| All files (*.*)|*.*";
		this.localizationProvider1.SetLocalization(this.openFileDialog, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		// 
		// saveFileDialog
		// 
		this.saveFileDialog.DefaultExt = "cmk";
		this.saveFileDialog.Filter = "Chart ModelKit (*.cmk)|*.cmk| All files (*.*)|*.*";
		this.localizationProvider1.SetLocalization(this.saveFileDialog, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		// 
		// actionList
		// 
		this.actionList.Actions.AddRange(new GarteTo.Framework.Windows.Forms.Action[] {
            this.newAction,
            this.openAction,
            this.saveAction,
            this.saveAsImageAction,
            this.copyToClipBoardAction,
            this.printAction,
            this.designerAction});
		this.localizationProvider1.SetLocalization(this.actionList, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		// 
		// newAction
		// 
		this.newAction.Checked = false;
		this.newAction.Enabled = true;
		this.newAction.Id = "";
		this.newAction.ImageIndex = 0;
		this.localizationProvider1.SetLocalization(this.newAction, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.ChartViewer", "NewChart", "Tooltip", "New chart")}));
		this.newAction.Text = "";
		this.newAction.Tooltip = "New chart";
		this.newAction.Execute += new System.EventHandler(this.newAction_Execute);
		// 
		// openAction
		// 
		this.openAction.Checked = false;
		this.openAction.Enabled = true;
		this.openAction.Id = "";
		this.openAction.ImageIndex = 1;
		this.localizationProvider1.SetLocalization(this.openAction, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.ChartViewer", "OpenChart", "Tooltip", "Open chart")}));
		this.openAction.Text = "";
		this.openAction.Tooltip = "Open chart";
		this.openAction.Execute += new System.EventHandler(this.openAction_Execute);
		// 
		// saveAction
		// 
		this.saveAction.Checked = false;
		this.saveAction.Enabled = true;
		this.saveAction.Id = "";
		this.saveAction.ImageIndex = 2;
		this.localizationProvider1.SetLocalization(this.saveAction, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.ChartViewer", "SaveChart", "Tooltip", "Save chart")}));
		this.saveAction.Text = "";
		this.saveAction.Tooltip = "Save chart";
		this.saveAction.Execute += new System.EventHandler(this.saveAction_Execute);
		// 
		// saveAsImageAction
		// 
		this.saveAsImageAction.Checked = false;
		this.saveAsImageAction.Enabled = true;
		this.saveAsImageAction.Id = "";
		this.saveAsImageAction.ImageIndex = 3;
		this.localizationProvider1.SetLocalization(this.saveAsImageAction, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.ChartViewer", "SaveAsImage", "Tooltip", "Save as Image")}));
		this.saveAsImageAction.Text = "";
		this.saveAsImageAction.Tooltip = "Save as Image";
		this.saveAsImageAction.Execute += new System.EventHandler(this.saveAsImageAction_Execute);
		// 
		// copyToClipBoardAction
		// 
		this.copyToClipBoardAction.Checked = false;
		this.copyToClipBoardAction.Enabled = true;
		this.copyToClipBoardAction.Id = "";
		this.copyToClipBoardAction.ImageIndex = 4;
		this.localizationProvider1.SetLocalization(this.copyToClipBoardAction, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.ChartViewer", "CopyToClipBoard", "Tooltip", "Copy to clipboard")}));
		this.copyToClipBoardAction.Text = "";
		this.copyToClipBoardAction.Tooltip = "Copy to clipboard";
		this.copyToClipBoardAction.Execute += new System.EventHandler(this.copyToClipBoardAction_Execute);
		// 
		// printAction
		// 
		this.printAction.Checked = false;
		this.printAction.Enabled = true;
		this.printAction.Id = "";
		this.printAction.ImageIndex = 5;
		this.localizationProvider1.SetLocalization(this.printAction, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.ChartViewer", "PrintChart", "Tooltip", "Print")}));
		this.printAction.Text = "";
		this.printAction.Tooltip = "Print";
		this.printAction.Execute += new System.EventHandler(this.printAction_Execute);
		// 
		// designerAction
		// 
		this.designerAction.Checked = false;
		this.designerAction.Enabled = true;
		this.designerAction.Id = "";
		this.designerAction.ImageIndex = 6;
		this.localizationProvider1.SetLocalization(this.designerAction, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.ChartViewer", "RunDesigner", "Tooltip", "Run Designer")}));
		this.designerAction.Text = "";
		this.designerAction.Tooltip = "Run Designer";
		this.designerAction.Execute += new System.EventHandler(this.designerAction_Execute);
		// 
		// newToolBarButton
		// 
		this.actionList.SetAction(this.newToolBarButton, this.newAction);
		this.newToolBarButton.ImageIndex = 0;
		this.localizationProvider1.SetLocalization(this.newToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.newToolBarButton.Name = "newToolBarButton";
		this.newToolBarButton.ToolTipText = "New chart";
		// 
		// openToolBarButton
		// 
		this.actionList.SetAction(this.openToolBarButton, this.openAction);
		this.openToolBarButton.ImageIndex = 1;
		this.localizationProvider1.SetLocalization(this.openToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.openToolBarButton.Name = "openToolBarButton";
		this.openToolBarButton.ToolTipText = "Open chart";
		// 
		// saveToolBarButton
		// 
		this.actionList.SetAction(this.saveToolBarButton, this.saveAction);
		this.saveToolBarButton.ImageIndex = 2;
		this.localizationProvider1.SetLocalization(this.saveToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.saveToolBarButton.Name = "saveToolBarButton";
		this.saveToolBarButton.ToolTipText = "Save chart";
		// 
		// saveAsImageToolBarButton
		// 
		this.actionList.SetAction(this.saveAsImageToolBarButton, this.saveAsImageAction);
		this.saveAsImageToolBarButton.ImageIndex = 3;
		this.localizationProvider1.SetLocalization(this.saveAsImageToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.saveAsImageToolBarButton.Name = "saveAsImageToolBarButton";
		this.saveAsImageToolBarButton.ToolTipText = "Save as Image";
		// 
		// copyToClipboardToolBarButton
		// 
		this.actionList.SetAction(this.copyToClipboardToolBarButton, this.copyToClipBoardAction);
		this.copyToClipboardToolBarButton.ImageIndex = 4;
		this.localizationProvider1.SetLocalization(this.copyToClipboardToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.copyToClipboardToolBarButton.Name = "copyToClipboardToolBarButton";
		this.copyToClipboardToolBarButton.ToolTipText = "Copy to clipboard";
		// 
		// printToolBarButton
		// 
		this.actionList.SetAction(this.printToolBarButton, this.printAction);
		this.printToolBarButton.ImageIndex = 5;
		this.localizationProvider1.SetLocalization(this.printToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.printToolBarButton.Name = "printToolBarButton";
		this.printToolBarButton.ToolTipText = "Print";
		// 
		// designerToolBarButton
		// 
		this.actionList.SetAction(this.designerToolBarButton, this.designerAction);
		this.designerToolBarButton.ImageIndex = 6;
		this.localizationProvider1.SetLocalization(this.designerToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.designerToolBarButton.Name = "designerToolBarButton";
		this.designerToolBarButton.ToolTipText = "Run Designer";
		// 
		// toolBar
		// 
		this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
		this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.newToolBarButton,
            this.openToolBarButton,
            this.saveToolBarButton,
            this.separator1ToolBarButton,
            this.saveAsImageToolBarButton,
            this.copyToClipboardToolBarButton,
            this.printToolBarButton,
            this.separator2ToolBarButton,
            this.designerToolBarButton});
		this.toolBar.ButtonSize = new System.Drawing.Size(23, 22);
		this.toolBar.DropDownArrows = true;
		this.toolBar.ImageList = this.imageList1;
		this.toolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.localizationProvider1.SetLocalization(this.toolBar, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.toolBar.Location = new System.Drawing.Point(0, 0);
		this.toolBar.Name = "toolBar";
		this.toolBar.ShowToolTips = true;
		this.toolBar.Size = new System.Drawing.Size(400, 28);
		this.toolBar.TabIndex = 1;
		this.VisibleChanged += new System.EventHandler(this.ChartViewer_VisibleChanged);
		// 
		// separator1ToolBarButton
		// 
		this.localizationProvider1.SetLocalization(this.separator1ToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.separator1ToolBarButton.Name = "separator1ToolBarButton";
		this.separator1ToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// separator2ToolBarButton
		// 
		this.localizationProvider1.SetLocalization(this.separator2ToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.separator2ToolBarButton.Name = "separator2ToolBarButton";
		this.separator2ToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		// 
		// chartViewFrame
		// 
		this.chartViewFrame.Cursor = System.Windows.Forms.Cursors.Default;
		this.chartViewFrame.Dock = System.Windows.Forms.DockStyle.Fill;
		this.localizationProvider1.SetLocalization(this.chartViewFrame, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.chartViewFrame.Location = new System.Drawing.Point(0, 28);
		this.chartViewFrame.Name = "chartViewFrame";
		this.chartViewFrame.Size = new System.Drawing.Size(400, 332);
		this.chartViewFrame.TabIndex = 2;
		this.chartViewFrame.MouseLeave += new System.EventHandler(this.chartViewFrame_MouseLeave);
		this.chartViewFrame.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chartViewFrame_MouseMove);
		this.chartViewFrame.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chartViewFrame_MouseDown);
		this.chartViewFrame.MouseHover += new System.EventHandler(this.chartViewFrame_MouseHover);
		this.chartViewFrame.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chartViewFrame_MouseUp);
		this.chartViewFrame.MouseEnter += new System.EventHandler(this.chartViewFrame_MouseEnter);
		this.chartViewFrame.PaintAdornments += new System.Windows.Forms.PaintEventHandler(this.chartViewFrame_PaintAdornments);
		// 
		// ChartViewer
		// 
		this.Controls.Add(this.chartViewFrame);
		this.Controls.Add(this.toolBar);
		this.localizationProvider1.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
		this.Name = "ChartViewer";
		this.Size = new System.Drawing.Size(400, 360);
		((System.ComponentModel.ISupportInitialize)(this.actionList)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();

	}

    /// <summary>
    /// Hosts the manager whose View, Tool, Zoom and InvalidateInterval this control reads and
    /// replaces.
    /// </summary>
    private ChartViewFrame chartViewFrame;

	#region Обработка свойств
	/// <summary>
	/// Получает или задает степень масштабирования отображаемого объекта
	/// </summary>
	[Category("Appearance"), DefaultValue(1.0)]
	public double ZoomScale {
		get { return chartViewFrame.Manager.View.Zoom.Scale; }
		set {
			// Replaces the Zoom object on the current view instead of changing its scale, so the
			// value is lost when the view is replaced unless it is carried over, as the Chart
			// setter does.
			chartViewFrame.Manager.View.Zoom = new GarteTo.Framework.Model.Viewing.Zoom(value);
		}
	}

	private Chart chart;
	/// <summary>
	/// Получает или задает объект, отображаемый в элементе.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Chart Chart {
		get { return chart; }
		set {
			// Assigning the same instance does nothing; a different one, or null, triggers the
			// full rebuild below.
			if (chart != value) {
				// The zoom is copied before the view is replaced, because the new view would
				// otherwise not keep the current scale.
				Framework.Model.Viewing.Zoom zoom = new GarteTo.Framework.Model.Viewing.Zoom(ZoomScale);
				// An empty view and disabled tool stand in while the chart field changes, so the
				// frame never shows the old view with the new chart.
				chartViewFrame.Manager.View = new Framework.Model.Viewing.EmptyView(chartViewFrame.Manager);
				chartViewFrame.Manager.Tool = new Framework.Model.Viewing.DisabledTool();
				chart = value;
				// The order matters: size, enabled and focus state are pushed to the new chart,
				// then InstrumentLoad fires and the data context is set, then the real view and
				// tool are installed, and finally the saved zoom is restored.
				UpdateProperties();
				RaiseInstrumentLoad();
				ShowInstrument();
				chartViewFrame.Manager.View.Zoom = zoom;
			}
		}
	}

	/// <summary>
	/// Получает или задает открытый поток XML, отображаемый в представлении.
	/// </summary>
	[Browsable(false)]
	public string ChartStream {
		get {
			// No chart serializes as an empty string, and assigning an empty string back clears
			// the chart.
			if (Chart == null) return string.Empty;
			StringBuilder sb;
			using(System.IO.StringWriter writer = new System.IO.StringWriter()) {
				XSerializationManager.Write(Chart, writer);
				sb = writer.GetStringBuilder();
			}
			return sb.ToString();
		}
		set {
			if (value == null || value.Length == 0)
				Chart = null;
			else {
				using(System.IO.StringReader reader = new System.IO.StringReader(value)) {
                    // Goes through the Chart setter, so the parsed chart gets a fresh view, tool
                    // and data context.
                    Chart = (Chart)GarteTo.Framework.Serialization.XSerializationManager.Read(reader);
				}
			}
		}
	}

	/// <summary>
	/// Получает или задает интервал (в миллисекундах) перечривания диаграммы при изменении свойств чартов 
	/// или данных, с которым они связаны.
	/// </summary>
	[Category("Behavior"), DefaultValue(0)]
	public int InvalidateInterval {
		get { return chartViewFrame.Manager.InvalidateInterval; }
		set { chartViewFrame.Manager.InvalidateInterval = value; }
	}

	private bool hideFocusRectangle = false;
	/// <summary>
	/// Отвечает за отображения прямоугольника выделения компонента.
	/// </summary>
	[Category("Behaviour"), DefaultValue(false)]
	public bool HideFocusRectangle {
		get {return hideFocusRectangle;}
		set {
			if (hideFocusRectangle != value) {
				hideFocusRectangle = value;
				// Repaints so the focus rectangle in chartViewFrame_PaintAdornments is drawn or
				// removed.
				this.Invalidate();
			}
		}
	}
	#endregion
	
	#region Data
    /// <summary>
    /// Предоставляет доступ к коллекции <see cref="ChartDataSourceCollection"/>, который, в свою очередь, 
    /// предоставляет доступ к <see cref="IEnumerable">IEnumerable</see> объектам, являющимся источниками данных для
    /// создаваемой диаграммы.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("Data")]
	public ChartDataSourceCollection DataSources 
	{
		get
		{
			return dataSources;
		}
	}
	#endregion
	private GarteTo.Framework.Export.Windows.Forms.ExportDialog exportDialog;
	private GarteTo.Framework.Export.Windows.Forms.ExportDialog ExportDialog {
		get {
			// Created lazily on the first image export and reused afterwards; Dispose releases it
			// if it exists.
			if (exportDialog == null) exportDialog = new GarteTo.Framework.Export.Windows.Forms.ExportDialog();
			return exportDialog;
		}
	}

	#region Toolbar
	[Category("Toolbar"), DefaultValue(true)]
	public bool ToolBarVisible {
		get { 
			return toolBar.Visible;
		}
		set { 
			toolBar.Visible = value;
			// Toolbar visibility changes ViewRectangle, so the chart size is recomputed before
			// repainting.
			UpdateProperties();
			this.Invalidate();
		}
	}
	private void ChartViewer_VisibleChanged(object sender, EventArgs e) {
	}
	/// <summary>
	/// Separator 1 follows the new, open and save buttons, and separator 2 follows save-as-image,
	/// copy and print; each shows only while at least one button of its group is visible. Hiding
	/// new, open and save therefore also hides separator 1.
	/// </summary>
	private void SetSeparatorVisible() {
		separator1ToolBarButton.Visible = newToolBarButton.Visible || openToolBarButton.Visible || saveToolBarButton.Visible;
		separator2ToolBarButton.Visible = saveAsImageToolBarButton.Visible || copyToClipboardToolBarButton.Visible || printToolBarButton.Visible;
	}

	#region New
	[Category("Toolbar"), DefaultValue(true)]
	public bool ShowNew {
		get { 
			return newToolBarButton.Visible;
		}
		set { 
			// Only a real change touches the button and the separators; the other Show properties
			// follow the same pattern.
			if (newToolBarButton.Visible != value) {
				newToolBarButton.Visible = value;
				SetSeparatorVisible();
			}
		}
	}
	#endregion
	#region Open
	[Category("Toolbar"), DefaultValue(true)]
	public bool ShowOpen {
		get { 
			return openToolBarButton.Visible;
		}
		set { 
			if (openToolBarButton.Visible != value) {
				openToolBarButton.Visible = value;
				SetSeparatorVisible();
			}
		}
	}
	#endregion
	#region Save
	[Category("Toolbar"), DefaultValue(true)]
	public bool ShowSave {
		get { 
			return saveToolBarButton.Visible;
		}
		set { 
			if (saveToolBarButton.Visible != value) {
				saveToolBarButton.Visible = value;
				SetSeparatorVisible();
			}
		}
	}
	#endregion
	#region SaveAsImage
	[Category("Toolbar"), DefaultValue(true)]
	public bool ShowSaveAsImage {
		get {
			return saveAsImageToolBarButton.Visible;
		}
		set { 
			if (saveAsImageToolBarButton.Visible != value) {
				saveAsImageToolBarButton.Visible = value;
				SetSeparatorVisible();
			}
		}
	}
	#endregion
	#region CopyToClipboard
	[Category("Toolbar"), DefaultValue(true)]
	public bool ShowCopyToClipboard {
		get { 
			return copyToClipboardToolBarButton.Visible;
		}
		set { 
			if (copyToClipboardToolBarButton.Visible != value) {
				copyToClipboardToolBarButton.Visible = value;
				SetSeparatorVisible();
			}
		}
	}
	#endregion
	#region Print
	[Category("Toolbar"), DefaultValue(true)]
	public bool ShowPrint {
		get { 
			return printToolBarButton.Visible;
		}
		set { 
			if (printToolBarButton.Visible != value) {
				printToolBarButton.Visible = value;
				SetSeparatorVisible();
			}
		}
	}
	#endregion
	#region Designer
	[Category("Toolbar"), DefaultValue(true)]
	public bool ShowDesigner {
		get { 
			return designerToolBarButton.Visible;
		}
		set { 
			if (designerToolBarButton.Visible != value) {
				designerToolBarButton.Visible = value;
				SetSeparatorVisible();
			}
		}
	}
	#endregion
	#endregion

    private System.Drawing.Rectangle ViewRectangle {
        get {
	        // For example, a 400×360 client area with a visible 28-pixel toolbar gives (0, 28,
	        // 400, 332), the frame's bounds set in InitializeComponent.
	        System.Drawing.Rectangle result = ClientRectangle;
	        if (ToolBarVisible) {
				result = new System.Drawing.Rectangle(result.X, result.Y+toolBar.Height, result.Width, result.Height - toolBar.Height);
	        }
	        return result;
        }
    }

    /// <summary>
    /// Получает размер графика в пикселях
    /// </summary>
    [Browsable(false)]
    public System.Drawing.Rectangle ChartRectangle
    {
        get { return ViewRectangle; }
    }
    
	protected override void OnPaint( PaintEventArgs e )
	{
		base.OnPaint (e);
	}

	#region События
    private void RaiseInstrumentLoad()
    {
		// The event fires before the data context is assigned, so handlers run before this control
		// becomes the chart's data context.
		OnInstrumentLoad(EventArgs.Empty);
        AssignDataContext();
    }

	#region InstrumentLoad
    protected virtual void OnInstrumentLoad(EventArgs e)
    {
        if (InstrumentLoad != null) InstrumentLoad(this, e);
    }
    [Category("Behavior")]
    public event EventHandler InstrumentLoad = null;
    #endregion
	#endregion

    private void ShowInstrument() 
    {
		// With no chart, the frame gets an empty view and a disabled tool, so nothing is drawn or
		// picked.
		if (Chart == null)
		{
			chartViewFrame.Manager.View = new Framework.Model.Viewing.EmptyView(chartViewFrame.Manager);
			chartViewFrame.Manager.Tool = new Framework.Model.Viewing.DisabledTool();
			return;
		}

		chartViewFrame.Manager.View = new GarteTo.Framework.Model.Viewing.ElementView(Chart, chartViewFrame.Manager);
        // A loaded chart is shown through an ElementView with a PickTool for run-time interaction.
        chartViewFrame.Manager.Tool = new Framework.Model.Runtime.PickTool(chartViewFrame.Manager);
    }

    #region IDataContext Members

    private void AssignDataContext() {
        if (Chart != null)
            Chart.DataContext = this;
    }

    #endregion

    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus (e);
        // Focus, enabled and size changes are each mirrored to the chart through UpdateProperties.
        UpdateProperties();
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus (e);
        UpdateProperties();
    }

	protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged (e);
        UpdateProperties();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged (e);
        UpdateProperties();
    }

    private void UpdateProperties()
    {
		if (Chart != null)
		{
			Chart.Enabled = Enabled;
			Chart.Focused = Focused;
			// The chart size is the pixel size of ViewRectangle converted to internal units, so it
			// shrinks by the toolbar height while the toolbar is visible.
			Chart.Size = new Framework.Drawing.Vector(ViewRectangle.Size).ConvertUnits(Framework.Drawing.Unit.Pixel, Framework.Drawing.Unit.InternalUnit);
		}
    }

	public void OpenDialog()
	{
		// A cancelled dialog changes nothing; any error while reading the file is shown in a
		// message box instead of being thrown.
		if (openFileDialog.ShowDialog() == DialogResult.OK) {
			try {
				OpenChart(openFileDialog.FileName);
			}
			catch(Exception e) {
				MessageBox.Show(e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
	
	public void OpenChart(string fileName) {
        // The Chart setter also assigns the data context, so the next line sets it a second time.
        Chart = (Chart)GarteTo.Framework.Serialization.XSerializationManager.Read(fileName);
        Chart.DataContext = this;
	}

	public void CreateNewChart() {
        Chart = new Chart();
        Chart.DataContext = this;
	}

	public void SaveDialog()
	{
		// Unlike OpenDialog, errors from writing the file reach the caller.
		if (saveFileDialog.ShowDialog() == DialogResult.OK) {
			SaveChart(saveFileDialog.FileName);
		}
	}

	public void SaveChart(string fileName) {
		// FileMode.Create overwrites an existing file of the same name.
		using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create)) {
			XSerializationManager.Write(Chart, stream);
		}
	}

	public void SaveAsImageDialog() {
		if (Chart == null) return;
		// Two steps: the export dialog picks the format, then the file dialog uses that export's
		// filter and starts with an empty file name.
		if (ExportDialog.ShowDialog() == DialogResult.OK) {
			GarteTo.Framework.Export.Export export = ExportDialog.GetExport();
			saveAsImageDialog1.Filter = export.Filter;
			saveAsImageDialog1.FileName = "";
			if (saveAsImageDialog1.ShowDialog() == DialogResult.OK)
				export.Save(saveAsImageDialog1.FileName, new GarteTo.Framework.Export.Export.PaintCallBack(ChartCallBack), Chart.Size);
		}
	}

	public void CopyToClipboard() {
		if (Chart == null) return;
		// The chart is rendered to a bitmap through ChartCallBack; passing true to SetDataObject
		// keeps the data on the clipboard after the application exits, and the local image is
		// disposed when the block ends.
		using (System.Drawing.Image image = new GarteTo.Framework.Export.BmpExport().CreateImage(new GarteTo.Framework.Export.Export.PaintCallBack(ChartCallBack), Chart.Size))
			if (image != null)
			{
				Clipboard.SetDataObject(image, true);
			}
	}

	public void PrintDialog() {
		// Gives the print dialog settings to edit when it has none.
		if (printDialog1.PrinterSettings == null)
			printDialog1.PrinterSettings = new System.Drawing.Printing.PrinterSettings();
        if (printDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			Print(printDialog1.PrinterSettings);
	}

	public void Print(System.Drawing.Printing.PrinterSettings printerSettings) {
		printDocument.PrinterSettings = printerSettings;
		// Printing raises PrintPage, where the chart is drawn.
		printDocument.Print();
	}

	private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e) {
		// The page's Graphics is wrapped in a GDIPlusStream for ChartCallBack; HasMorePages is
		// never set, so exactly one page is printed.
		GarteTo.Framework.Drawing.GDIPlusStream stream = new GarteTo.Framework.Drawing.GDIPlusStream(e.Graphics);
		ChartCallBack(stream);
	}

	public virtual void RunDesigner() {
        using (Instrumentation.Windows.Forms.Design.DesignerForm designerForm = Chart.CreateChartDesignerForm())
        {
			if (Chart != null)
			{
                Chart chart = null;
				// The designer edits a copy made through ChartStream, so cancelling leaves the
				// shown chart untouched.
				using(System.IO.StringReader stream = new System.IO.StringReader(ChartStream)) {
                    chart = (Chart)GarteTo.Framework.Serialization.XSerializationManager.Read(stream);
				}
                designerForm.Instrument = chart;
                chart.DataContext = this;
			}
			else
			{
                // With no current chart, the designer starts from a new chart named "Chart".
                Chart chart = new Chart();
                chart.Name = "Chart";
                designerForm.Instrument = chart;
			}
            // The designer form gets the current view size and this control as its data context,
            // so it can reach the same data sources.
            designerForm.WidgetSize = ChartRectangle.Size;
			designerForm.DataContext = this;

			try
			{
				// Only an OK result replaces the chart, through the Chart setter; errors raised
				// while the dialog runs are shown in a message box.
				if (designerForm.ShowDialog() == DialogResult.OK)
					Chart = designerForm.Instrument as Chart;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
        }
	}

	[Framework.ExcludeDocumentation]
	public void ChartCallBack(Framework.Drawing.GraphicStream stream)
	{
		// Draws in ViewRectangle coordinates, the same area used for sizing and hit testing; with
		// no chart nothing is drawn.
		if (Chart != null) Chart.Paint(new GarteTo.Framework.Model.PaintArguments(stream, ViewRectangle));
	}
	
	public Instrumentation.Model.Element GetElementAt(System.Drawing.Point point) {
		return GetElementAt(point.X, point.Y);
	}

	public Instrumentation.Model.Element GetElementAt(int x, int y) {
		Instrumentation.Model.Element element = null;
		System.Drawing.Rectangle rect = ViewRectangle;
		double xl = rect.Left,
			yt = rect.Top;
		if (Chart != null) {
			// The point is made relative to the view origin and converted from pixels to internal
			// units; with a 28-pixel toolbar, (10, 40) becomes (10, 12) pixels before conversion.
			GarteTo.Framework.Drawing.Vector point = new GarteTo.Framework.Drawing.Vector(
				Framework.Drawing.Unit.Convert(x - xl,
				Framework.Drawing.Unit.Pixel, Framework.Drawing.Unit.InternalUnit),
				Framework.Drawing.Unit.Convert(y - yt,
				Framework.Drawing.Unit.Pixel, Framework.Drawing.Unit.InternalUnit));
			// Null is returned when there is no chart or when the hit object is not an Element.
			element = chartViewFrame.View.GetElementAt(point) as GarteTo.Instrumentation.Model.Element;
		}
		return element;
	}

    #region IDataContext members

    public object GetDataList(string name) {
		// Without a BindingContext, or when no source has the requested name, null is returned;
		// otherwise the first source with that name wins.
		if (BindingContext != null) {
			foreach(ChartDataSource ds in DataSources) {
				if (ds.DataSourceName == name) {
					// Resolves the source and member through the binding context and returns the
					// list of the resulting CurrencyManager.
					return ((CurrencyManager)BindingContext[ds.DataSource, ds.DataMember]).List;
				}
			}
		}
        return null;
    }

    public string[] GetDataListNames() 
    {
		// Names come back in collection order, with duplicates kept.
		string[] ds = new string[DataSources.Count];
        
		for(int i = 0; i < DataSources.Count; i++) {
			ds[i] = DataSources[i].DataSourceName;
		}
        
		return ds;
    }

    #endregion

	private void newAction_Execute(object sender, EventArgs e) {
		CreateNewChart();
	}

	private void openAction_Execute(object sender, EventArgs e) {
		OpenDialog();
	}

	private void saveAction_Execute(object sender, EventArgs e) {
		SaveDialog();
	}

	private void saveAsImageAction_Execute(object sender, EventArgs e) {
		SaveAsImageDialog();
	}

	private void printAction_Execute(object sender, EventArgs e) {
		PrintDialog();
	}

	private void designerAction_Execute(object sender, EventArgs e) {
		RunDesigner();
	}

	private void copyToClipBoardAction_Execute(object sender, EventArgs e) {
		CopyToClipboard();
	}

	protected override void OnLoad(EventArgs e) {
		// Localization is applied and the chart is told its data changed before base.OnLoad raises
		// the Load event.
		localizationProvider1.Localize();
		Reload();
		base.OnLoad(e);
	}

	/// <summary>
	/// Сообщает объекту Chart об изменении данных
	/// </summary>
	public void Reload() {
		if (Chart != null)
			this.Chart.DataChanged();
	}

	private void chartViewFrame_PaintAdornments(object sender, PaintEventArgs e) {
		// The dotted rectangle is drawn one pixel smaller than the display rectangle, so its right
		// and bottom edges stay inside the frame.
		if (!HideFocusRectangle && Focused) {
			using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1.0F)) {
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				System.Drawing.Rectangle focusRect = chartViewFrame.DisplayRectangle;
				e.Graphics.DrawRectangle(pen, focusRect.X, focusRect.Y, focusRect.Width - 1, focusRect.Height - 1);
			}
		}	
		// While IsTrialLicence is true, a half-transparent magenta "Trial" text is drawn centered
		// over the frame's display rectangle.
		if (IsTrialLicence) {
			using (System.Drawing.StringFormat format = new System.Drawing.StringFormat()) {
				using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Magenta))) {
					format.Alignment = System.Drawing.StringAlignment.Center;
					format.LineAlignment = System.Drawing.StringAlignment.Center;
					string text = "Trial";
					e.Graphics.DrawString(text, new System.Drawing.Font("Arial", 25), brush, chartViewFrame.DisplayRectangle, format);
				}
			}
		}
	}

    private void chartViewFrame_MouseDown(object sender, MouseEventArgs e) {
        // Mouse events from the frame are forwarded, so handlers attached to this control receive
        // events that occur over the chart.
        OnMouseDown(e);
    }

    private void chartViewFrame_MouseEnter(object sender, EventArgs e) {
        OnMouseEnter(e);
    }

    private void chartViewFrame_MouseHover(object sender, EventArgs e) {
        OnMouseHover(e);
    }

    private void chartViewFrame_MouseLeave(object sender, EventArgs e) {
        OnMouseLeave(e);
    }

    private void chartViewFrame_MouseMove(object sender, MouseEventArgs e) {
        OnMouseMove(e);
    }

    private void chartViewFrame_MouseUp(object sender, MouseEventArgs e) {
        OnMouseUp(e);
    }
}
}
