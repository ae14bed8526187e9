using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer.RibbonUI {
    public partial class RibbonDesignerForm : ComponentFactory.Krypton.Toolkit.KryptonForm, IDesignerTool {
        void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
            this._kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this.pageNumberStatusToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.textToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.unitStatusToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this._ribbon = new ComponentFactory.Krypton.Ribbon.KryptonRibbon();
            this._btnHelp = new ComponentFactory.Krypton.Toolkit.ButtonSpecAny();
            this._contextMenuMainNew = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._contextMenuMainOpen = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._contextMenuMainSave = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._contextMenuMainSaveAs = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuSeparator1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuSeparator();
            this._contextMenuMainSelectLanguage = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._settingsButtonSpecAppMenu = new ComponentFactory.Krypton.Ribbon.ButtonSpecAppMenu();
            this._exitButtonSpecAppMenu = new ComponentFactory.Krypton.Ribbon.ButtonSpecAppMenu();
            this._rtHome = new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab();
            this._rgClipboard = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple1 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnPaste = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple2 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnCut = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnCopy = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnDelete = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgFont = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupLines1 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupLines();
            this._rgCbFontName = new GarteTo.Reporting.Designer.RibbonUI.Controls.KryptonRibbonGroupComboBoxP();
            this._rgCbFontSize = new GarteTo.Reporting.Designer.RibbonUI.Controls.KryptonRibbonGroupComboBoxP();
            this.kryptonRibbonGroupCluster1 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCluster();
            this._rgBtnFontBold = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupClusterButton();
            this._rgBtnFontItalic = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupClusterButton();
            this._rgBtnFontUnderline = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupClusterButton();
            this.kryptonRibbonGroupCluster2 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCluster();
            this._rgBtnFontIncSize = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupClusterButton();
            this._rgBtnFontDecSize = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupClusterButton();
            this.kryptonRibbonGroupCluster3 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCluster();
            this.kryptonRibbonGroupCluster4 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCluster();
            this._rgBtnClearFormat = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupClusterButton();
            this._rgAlign = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple3 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnAlignTL = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnAlignML = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnAlignBL = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple4 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnAlignTC = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnAlignMC = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnAlignBC = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple5 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnAlignTR = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnAlignMR = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnAlignBR = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupSeparator1 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupSeparator();
            this.kryptonRibbonGroupTriple6 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnRotate = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._contextMenuRotate = new GarteTo.Reporting.Designer.RibbonUI.Controls.KryptonContextMenuP();
            this.kryptonContextMenuItems1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this._contextMenuItem0 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._contextMenuItem90 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._contextMenuItem180 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._contextMenuItem270 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._rgBordersAndFill = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple32 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this.kryptonRibbonGroupButton3 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgStyles = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this._rgGalleryStyle = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupGallery();
            this._imageListStyles = new System.Windows.Forms.ImageList(this.components);
            this.kryptonRibbonGroupTriple7 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnStyleEditor = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgSelect = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple8 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnSelect = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnSelectAll = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnExpanSelection = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rtInsert = new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab();
            this._rgPage = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple9 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnNewPage = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple10 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnPageHeader = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnPageOverlay = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnPageFooter = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgText = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple11 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnTextBox = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnAdvancedText = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnRichText = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgIllustration = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple12 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnPicture = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple13 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnShape = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnZipCode = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnBarCode = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple14 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnChart = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnWidget = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnWinFormControl = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgContainer = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple15 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnDataBand = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnGroupBand = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnBandContainer = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple16 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnSideBySide = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnCrossBand = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupSeparator2 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupSeparator();
            this.kryptonRibbonGroupTriple18 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnHeader = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnDetail = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnFooter = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupSeparator3 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupSeparator();
            this.kryptonRibbonGroupTriple17 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnSubReport = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnContent = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnPivotTable = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgObsolete = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple19 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnGroupHeader = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnGroupFooter = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rtLayout = new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab();
            this._rgPageLayout = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple20 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnPageOrientation = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._pageOrientationContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.kryptonContextMenuItems4 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this._orientationPortraitContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._orientationLandscapeContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._rgBtnPageSize = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._pageSizeContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this._pageSizeContextMenuItems = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this.kryptonContextMenuItem1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._rgBtnPageMargins = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgArrangement = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple21 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnSizeToGrid = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple22 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnMoveForward = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._moveForwardContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.kryptonContextMenuItems2 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this._moveForwardContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._bringToFrontContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._rgBtnMoveBack = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._moveBackContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.kryptonContextMenuItems3 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this._moveBackContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._sendToBackContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._rgBtnAlignObjects = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple23 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnSize = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._controlsResizeContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.kryptonContextMenuItems5 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this._controlsSameWidthContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._controlsSameHeightContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._controlsSameSizeContextMenuItem = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._rtView = new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab();
            this._rgShowHide = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple33 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._showGridRibbonGroupCheckBox = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox();
            this._snapToGridRibbonGroupCheckBox = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox();
            this._showRulersRibbonGroupCheckBox = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox();
            this.kryptonRibbonGroupTriple34 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._showObjectBoundsRibbonGroupCheckBox = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox();
            this._autoLayoutBandsRibbonGroupCheckBox = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox();
            this._rgZoomAndPan = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple31 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnZoom = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple26 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnZoomIn = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnZoomOut = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnPan = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple27 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnZoomRegion = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnZoomDynamic = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple28 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnZoomActual = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupLines7 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupLines();
            this._rgBtnFitToPageWidth = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnFitToWholePage = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroup3 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            this.kryptonRibbonGroupTriple29 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnWindowProperties = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnWindowDocumentTree = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._rgBtnWindowDataSource = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this.kryptonRibbonGroupTriple30 = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
            this._rgBtnWindowErrorList = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton();
            this._contextMenuStripTextFill = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._contextMenuStripFill = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._bordersContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this._dockingManager = new ComponentFactory.Krypton.Docking.KryptonDockingManager();
            this._dockableWorkspace = new ComponentFactory.Krypton.Docking.KryptonDockableWorkspace();
            this._splitContainerMain = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();
            this._ribbonBindingPanel = new GarteTo.Reporting.Designer.RibbonUI.Controls.RibbonBindingPanel();
            this._reportDesigner = new ReportDesigner.UnlicensedReportDesigner();
            this.kryptonContextMenuItem2 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this._statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dockableWorkspace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).BeginInit();
            this._splitContainerMain.Panel1.SuspendLayout();
            this._splitContainerMain.Panel2.SuspendLayout();
            this._splitContainerMain.SuspendLayout();
            this.SuspendLayout();

            lp.SetLocalization(this.lp, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._kryptonManager.GlobalPaletteMode = ComponentFactory.Krypton.Toolkit.PaletteModeManager.Office2007Blue;
            
            lp.SetLocalization(this._kryptonManager, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._statusStrip.Font = new System.Drawing.Font("Segoe UI", 9F);
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    this.pageNumberStatusToolStripDropDownButton,
                    this.textToolStripStatusLabel,
                    this.unitStatusToolStripDropDownButton});

            lp.SetLocalization(this._statusStrip, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._statusStrip.Location = new System.Drawing.Point(0, 611);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this._statusStrip.Size = new System.Drawing.Size(892, 22);
            this._statusStrip.TabIndex = 2;
            this._statusStrip.Text = "statusStrip1";

            this.pageNumberStatusToolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.pageNumberStatusToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;

            lp.SetLocalization(this.pageNumberStatusToolStripDropDownButton, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.pageNumberStatusToolStripDropDownButton.Name = "pageNumberStatusToolStripDropDownButton";
            this.pageNumberStatusToolStripDropDownButton.Size = new System.Drawing.Size(263, 20);
            this.pageNumberStatusToolStripDropDownButton.Text = "pageNumberStatusToolStripDropDownButton";
            this.pageNumberStatusToolStripDropDownButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.textToolStripStatusLabel.Enabled = false;

            lp.SetLocalization(this.textToolStripStatusLabel, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.textToolStripStatusLabel.Name = "textToolStripStatusLabel";
            this.textToolStripStatusLabel.Size = new System.Drawing.Size(400, 17);
            this.textToolStripStatusLabel.Spring = true;
            this.textToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.unitStatusToolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.unitStatusToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;

            lp.SetLocalization(this.unitStatusToolStripDropDownButton, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.unitStatusToolStripDropDownButton.Name = "unitStatusToolStripDropDownButton";
            this.unitStatusToolStripDropDownButton.Size = new System.Drawing.Size(214, 20);
            this.unitStatusToolStripDropDownButton.Text = "unitStatusToolStripDropDownButton";
            this.unitStatusToolStripDropDownButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._ribbon.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecAny[] {
                    this._btnHelp});
            this._ribbon.InDesignHelperMode = true;

            lp.SetLocalization(this._ribbon, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._ribbon.Name = "_ribbon";
            this._ribbon.RibbonAppButton.AppButtonImage = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AppButton24;
            this._ribbon.RibbonAppButton.AppButtonMenuItems.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this._contextMenuMainNew,
                    this._contextMenuMainOpen,
                    this._contextMenuMainSave,
                    this._contextMenuMainSaveAs,
                    this.kryptonContextMenuSeparator1,
                    this._contextMenuMainSelectLanguage});
            this._ribbon.RibbonAppButton.AppButtonShowRecentDocs = false;
            this._ribbon.RibbonAppButton.AppButtonSpecs.AddRange(new ComponentFactory.Krypton.Ribbon.ButtonSpecAppMenu[] {
                    this._settingsButtonSpecAppMenu,
                    this._exitButtonSpecAppMenu});
            this._ribbon.RibbonTabs.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonTab[] {
                    this._rtHome,
                    this._rtInsert,
                    this._rtLayout,
                    this._rtView});
            this._ribbon.SelectedContext = null;
            this._ribbon.SelectedTab = this._rtHome;
            this._ribbon.Size = new System.Drawing.Size(892, 115);
            this._ribbon.TabIndex = 1;
            
            lp.SetLocalization(this._btnHelp, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._btnHelp.UniqueName = "3638E0F64BF340A3FF9BAF7144B0D6E0";

            lp.SetLocalization(this._contextMenuMainNew, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._contextMenuMainNew.Text = "Menu Item";

            lp.SetLocalization(this._contextMenuMainOpen, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._contextMenuMainOpen.Text = "Menu Item";

            lp.SetLocalization(this._contextMenuMainSave, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._contextMenuMainSave.Text = "Menu Item";

            lp.SetLocalization(this._contextMenuMainSaveAs, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));
            
            this._contextMenuMainSaveAs.Text = "Menu Item";

            lp.SetLocalization(this.kryptonContextMenuSeparator1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            lp.SetLocalization(this._contextMenuMainSelectLanguage, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._contextMenuMainSelectLanguage.Text = "Menu Item";
            this._settingsButtonSpecAppMenu.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.Parameters16;

            lp.SetLocalization(this._settingsButtonSpecAppMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextSettings", "Text", "Settings")})))) ));

            this._settingsButtonSpecAppMenu.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this._settingsButtonSpecAppMenu.Text = "Settings";
            this._settingsButtonSpecAppMenu.UniqueName = "207C245A70FA4BAD69A6632EFD7AA0CF";
            this._settingsButtonSpecAppMenu.Click += new System.EventHandler(this._settingsButtonSpecAppMenu_Click);

            lp.SetLocalization(this._exitButtonSpecAppMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextExitDesigner", "Text", "Exit Designer")})))) ));

            this._exitButtonSpecAppMenu.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this._exitButtonSpecAppMenu.Text = "Exit Designer";
            this._exitButtonSpecAppMenu.Type = ComponentFactory.Krypton.Toolkit.PaletteButtonSpecStyle.Close;
            this._exitButtonSpecAppMenu.UniqueName = "FC7411FF956A4E073897AE382512FC23";
            this._exitButtonSpecAppMenu.Click += new System.EventHandler(this._exitButtonSpecAppMenu_Click);
            this._rtHome.Groups.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup[] {
                    this._rgClipboard,
                    this._rgFont,
                    this._rgAlign,
                    this._rgBordersAndFill,
                    this._rgStyles,
                    this._rgSelect});
            this._rtHome.KeyTip = "H";

            lp.SetLocalization(this._rtHome, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TabHome", "Text", "Home")})))) ));

            this._rtHome.Text = "Home";
            this._rgClipboard.AllowCollapsed = false;
            this._rgClipboard.DialogBoxLauncher = false;
            this._rgClipboard.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple1,
                    this.kryptonRibbonGroupTriple2});

            lp.SetLocalization(this._rgClipboard, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupClipboard", "TextLine1", "Clipboard")})))) ));

            this._rgClipboard.TextLine1 = "Clipboard";
            this.kryptonRibbonGroupTriple1.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnPaste});

            lp.SetLocalization(this.kryptonRibbonGroupTriple1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple1.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnPaste.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ClipboardPaste32;
            this._rgBtnPaste.KeyTip = "V";

            lp.SetLocalization(this._rgBtnPaste, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPaste.TextLine1 = "Paste";
            this.kryptonRibbonGroupTriple2.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnCut,
                    this._rgBtnCopy,
                    this._rgBtnDelete});

            lp.SetLocalization(this.kryptonRibbonGroupTriple2, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple2.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnCut.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ClipboardCut16;
            this._rgBtnCut.KeyTip = "X";

            lp.SetLocalization(this._rgBtnCut, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnCut.TextLine1 = "Cut";
            this._rgBtnCopy.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ClipboardCopy16;
            this._rgBtnCopy.KeyTip = "C";

            lp.SetLocalization(this._rgBtnCopy, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnCopy.TextLine1 = "Copy";
            this._rgBtnDelete.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ClipboardDelete16;
            this._rgBtnDelete.KeyTip = "D";

            lp.SetLocalization(this._rgBtnDelete, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnDelete.TextLine1 = "Delete";
            this._rgFont.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontTextColor16;
            this._rgFont.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupLines1});
            this._rgFont.KeyTipDialogLauncher = "FD";

            lp.SetLocalization(this._rgFont, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupFont", "TextLine1", "Font")})))) ));

            this._rgFont.TextLine1 = "Font";
            this._rgFont.DialogBoxLauncherClick += new System.EventHandler(this._rgFont_DialogBoxLauncherClick);
            this.kryptonRibbonGroupLines1.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgCbFontName,
                    this._rgCbFontSize,
                    this.kryptonRibbonGroupCluster1,
                    this.kryptonRibbonGroupCluster2,
                    this.kryptonRibbonGroupCluster3,
                    this.kryptonRibbonGroupCluster4});

            lp.SetLocalization(this.kryptonRibbonGroupLines1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgCbFontName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._rgCbFontName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._rgCbFontName.DropDownWidth = 128;
            this._rgCbFontName.FormattingEnabled = false;
            this._rgCbFontName.ItemHeight = 15;
            this._rgCbFontName.KeyTip = "FN";

            lp.SetLocalization(this._rgCbFontName, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgCbFontName.MaximumSize = new System.Drawing.Size(128, 0);
            this._rgCbFontName.MinimumSize = new System.Drawing.Size(128, 0);
            this._rgCbFontName.Text = "";
            this._rgCbFontName.KeyDown += new System.Windows.Forms.KeyEventHandler(this._rgCbFontName_KeyDown);
            this._rgCbFontName.SelectedIndexChanged += new System.EventHandler(this._rgCbFontName_SelectedIndexChanged);
            this._rgCbFontSize.DropDownWidth = 45;
            this._rgCbFontSize.FormattingEnabled = false;
            this._rgCbFontSize.ItemHeight = 15;
            this._rgCbFontSize.KeyTip = "FS";

            lp.SetLocalization(this._rgCbFontSize, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgCbFontSize.MaximumSize = new System.Drawing.Size(45, 0);
            this._rgCbFontSize.MinimumSize = new System.Drawing.Size(45, 0);
            this._rgCbFontSize.Text = "";
            this._rgCbFontSize.KeyDown += new System.Windows.Forms.KeyEventHandler(this._rgCbFontSize_KeyDown);
            this._rgCbFontSize.SelectedIndexChanged += new System.EventHandler(this._rgCbFontSize_SelectedIndexChanged);
            this.kryptonRibbonGroupCluster1.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnFontBold,
                    this._rgBtnFontItalic,
                    this._rgBtnFontUnderline});

            lp.SetLocalization(this.kryptonRibbonGroupCluster1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnFontBold.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnFontBold.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontBold16;
            this._rgBtnFontBold.KeyTip = "1";

            lp.SetLocalization(this._rgBtnFontBold, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipFontBold", "ToolTipBody", "Bold")})))) ));

            this._rgBtnFontBold.ToolTipBody = "Bold";
            this._rgBtnFontBold.Click += new System.EventHandler(this._rgBtnFontBold_Click);
            this._rgBtnFontItalic.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnFontItalic.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontItalic16;
            this._rgBtnFontItalic.KeyTip = "2";

            lp.SetLocalization(this._rgBtnFontItalic, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipFontItalic", "ToolTipBody", "Italic")})))) ));

            this._rgBtnFontItalic.ToolTipBody = "Italic";
            this._rgBtnFontItalic.Click += new System.EventHandler(this._rgBtnFontItalic_Click);
            this._rgBtnFontUnderline.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnFontUnderline.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontUnderline16;
            this._rgBtnFontUnderline.KeyTip = "3";

            lp.SetLocalization(this._rgBtnFontUnderline, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipFontUderline", "ToolTipBody", "Underline")})))) ));

            this._rgBtnFontUnderline.ToolTipBody = "Underline";
            this._rgBtnFontUnderline.Click += new System.EventHandler(this._rgBtnFontUnderline_Click);
            this.kryptonRibbonGroupCluster2.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnFontIncSize,
                    this._rgBtnFontDecSize});

            lp.SetLocalization(this.kryptonRibbonGroupCluster2, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnFontIncSize.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontFontSizeIncrease16;
            this._rgBtnFontIncSize.KeyTip = "4";

            lp.SetLocalization(this._rgBtnFontIncSize, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipFontSizeIncrease", "ToolTipBody", "Increase font size")})))) ));

            this._rgBtnFontIncSize.ToolTipBody = "Increase font size";
            this._rgBtnFontIncSize.Click += new System.EventHandler(this._rgBtnFontIncSize_Click);
            this._rgBtnFontDecSize.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontFontSizeDecrease16;
            this._rgBtnFontDecSize.KeyTip = "5";

            lp.SetLocalization(this._rgBtnFontDecSize, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipFontSizeDecrease", "ToolTipBody", "Decrease font size")})))) ));

            this._rgBtnFontDecSize.ToolTipBody = "Decrease font size";
            this._rgBtnFontDecSize.Click += new System.EventHandler(this._rgBtnFontDecSize_Click);

            lp.SetLocalization(this.kryptonRibbonGroupCluster3, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupCluster4.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnClearFormat});

            lp.SetLocalization(this.kryptonRibbonGroupCluster4, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnClearFormat.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontClearFormat16;
            this._rgBtnClearFormat.KeyTip = "FC";

            lp.SetLocalization(this._rgBtnClearFormat, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipClearFormat", "ToolTipBody", "Use style only")})))) ));

            this._rgBtnClearFormat.ToolTipBody = "Use style only";
            this._rgAlign.DialogBoxLauncher = false;
            this._rgAlign.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentMiddleCenter16;
            this._rgAlign.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple3,
                    this.kryptonRibbonGroupTriple4,
                    this.kryptonRibbonGroupTriple5,
                    this.kryptonRibbonGroupSeparator1,
                    this.kryptonRibbonGroupTriple6});

            lp.SetLocalization(this._rgAlign, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupAlignment", "TextLine1", "Alignment")})))) ));

            this._rgAlign.TextLine1 = "Alignment";
            this.kryptonRibbonGroupTriple3.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnAlignTL,
                    this._rgBtnAlignML,
                    this._rgBtnAlignBL});

            lp.SetLocalization(this.kryptonRibbonGroupTriple3, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple3.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Small;
            this._rgBtnAlignTL.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignTL.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentTopLeft16;
            this._rgBtnAlignTL.KeyTip = "TL";

            lp.SetLocalization(this._rgBtnAlignTL, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignTopLeftToolTipBody", "ToolTipBody", "Align Top Left")})))) ));

            this._rgBtnAlignTL.TextLine1 = "TopLeft";
            this._rgBtnAlignTL.ToolTipBody = "Align Top Left";
            this._rgBtnAlignTL.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this._rgBtnAlignML.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignML.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentMiddleLeft16;
            this._rgBtnAlignML.KeyTip = "ML";

            lp.SetLocalization(this._rgBtnAlignML, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignMiddleLeftToolTipBody", "ToolTipBody", "Align Middle Left")})))) ));

            this._rgBtnAlignML.TextLine1 = "MiddleLeft";
            this._rgBtnAlignML.ToolTipBody = "Align Middle Left";
            this._rgBtnAlignML.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this._rgBtnAlignBL.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignBL.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentBottomLeft16;
            this._rgBtnAlignBL.KeyTip = "BL";

            lp.SetLocalization(this._rgBtnAlignBL, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignBottomLeftToolTipBody", "ToolTipBody", "Align Bottom Left")})))) ));

            this._rgBtnAlignBL.TextLine1 = "BottomLeft";
            this._rgBtnAlignBL.ToolTipBody = "Align Bottom Left";
            this._rgBtnAlignBL.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this.kryptonRibbonGroupTriple4.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnAlignTC,
                    this._rgBtnAlignMC,
                    this._rgBtnAlignBC});

            lp.SetLocalization(this.kryptonRibbonGroupTriple4, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple4.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Small;
            this._rgBtnAlignTC.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignTC.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentTopCenter16;
            this._rgBtnAlignTC.KeyTip = "TC";

            lp.SetLocalization(this._rgBtnAlignTC, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignTopCenterToolTipBody", "ToolTipBody", "Align Top Center")})))) ));

            this._rgBtnAlignTC.TextLine1 = "TopCenter";
            this._rgBtnAlignTC.ToolTipBody = "Align Top Center";
            this._rgBtnAlignTC.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this._rgBtnAlignMC.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignMC.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentMiddleCenter16;
            this._rgBtnAlignMC.KeyTip = "MC";

            lp.SetLocalization(this._rgBtnAlignMC, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignMiddleCenterToolTipBody", "ToolTipBody", "Align Middle Center")})))) ));

            this._rgBtnAlignMC.TextLine1 = "MiddleCenter";
            this._rgBtnAlignMC.ToolTipBody = "Align Middle Center";
            this._rgBtnAlignMC.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this._rgBtnAlignBC.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignBC.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentBottomCenter16;
            this._rgBtnAlignBC.KeyTip = "BC";

            lp.SetLocalization(this._rgBtnAlignBC, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignBottomCenterToolTipBody", "ToolTipBody", "Align Bottom Center")})))) ));

            this._rgBtnAlignBC.TextLine1 = "BorromCenter";
            this._rgBtnAlignBC.ToolTipBody = "Align Bottom Center";
            this._rgBtnAlignBC.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this.kryptonRibbonGroupTriple5.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnAlignTR,
                    this._rgBtnAlignMR,
                    this._rgBtnAlignBR});

            lp.SetLocalization(this.kryptonRibbonGroupTriple5, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple5.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Small;
            this._rgBtnAlignTR.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignTR.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentTopRight16;
            this._rgBtnAlignTR.KeyTip = "TR";

            lp.SetLocalization(this._rgBtnAlignTR, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignTopRightToolTipBody", "ToolTipBody", "Align Top Right")})))) ));

            this._rgBtnAlignTR.TextLine1 = "TopRight";
            this._rgBtnAlignTR.ToolTipBody = "Align Top Right";
            this._rgBtnAlignTR.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this._rgBtnAlignMR.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignMR.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentMiddleRight16;
            this._rgBtnAlignMR.KeyTip = "MR";

            lp.SetLocalization(this._rgBtnAlignMR, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignBottomRightToolTipBody", "ToolTipBody", "Align Bottom Right")})))) ));

            this._rgBtnAlignMR.TextLine1 = "MiddleRight";
            this._rgBtnAlignMR.ToolTipBody = "Align Bottom Right";
            this._rgBtnAlignMR.Click += new System.EventHandler(this._rgBtnAlign_Click);
            this._rgBtnAlignBR.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnAlignBR.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentBottomRight16;
            this._rgBtnAlignBR.KeyTip = "BR";

            lp.SetLocalization(this._rgBtnAlignBR, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Alignment.AlignBottomRightToolTipBody", "ToolTipBody", "Align Bottom Right")})))) ));

            this._rgBtnAlignBR.TextLine1 = "BottomRight";
            this._rgBtnAlignBR.ToolTipBody = "Align Bottom Right";
            this._rgBtnAlignBR.Click += new System.EventHandler(this._rgBtnAlign_Click);

            lp.SetLocalization(this.kryptonRibbonGroupSeparator1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple6.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnRotate});

            lp.SetLocalization(this.kryptonRibbonGroupTriple6, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple6.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnRotate.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.DropDown;
            this._rgBtnRotate.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentRotate32;
            this._rgBtnRotate.KeyTip = "A";
            this._rgBtnRotate.KryptonContextMenu = this._contextMenuRotate;

            lp.SetLocalization(this._rgBtnRotate, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextAngle", "TextLine1", "Angle"),
                                    new GarteTo.Framework.Localization.LocalizationBind("DesignerForm.RibbonUI", "Appearance.AngleToolTipBody", "ToolTipBody", "Rotate content to angle")})))) ));

            this._rgBtnRotate.TextLine1 = "Angle";
            this._rgBtnRotate.ToolTipBody = "Rotate content to angle";
            this._contextMenuRotate.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this.kryptonContextMenuItems1});

            lp.SetLocalization(this._contextMenuRotate, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonContextMenuItems1.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this._contextMenuItem0,
                    this._contextMenuItem90,
                    this._contextMenuItem180,
                    this._contextMenuItem270});

            lp.SetLocalization(this.kryptonContextMenuItems1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._contextMenuItem0.CheckOnClick = true;

            lp.SetLocalization(this._contextMenuItem0, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextAngle0", "Text", "0 Degree")})))) ));

            this._contextMenuItem0.Text = "0 Degree";
            this._contextMenuItem0.Click += new System.EventHandler(this._contextMenuItemRotate_Click);
            this._contextMenuItem90.CheckOnClick = true;

            lp.SetLocalization(this._contextMenuItem90, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextAngle90", "Text", "90 Degrees")})))) ));

            this._contextMenuItem90.Text = "90 Degrees";
            this._contextMenuItem90.Click += new System.EventHandler(this._contextMenuItemRotate_Click);
            this._contextMenuItem180.CheckOnClick = true;

            lp.SetLocalization(this._contextMenuItem180, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextAngle180", "Text", "180 Degrees")})))) ));

            this._contextMenuItem180.Text = "180 Degrees";
            this._contextMenuItem180.Click += new System.EventHandler(this._contextMenuItemRotate_Click);
            this._contextMenuItem270.CheckOnClick = true;

            lp.SetLocalization(this._contextMenuItem270, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextAngle270", "Text", "270 Degrees")})))) ));

            this._contextMenuItem270.Text = "270 Degrees";
            this._contextMenuItem270.Click += new System.EventHandler(this._contextMenuItemRotate_Click);
            this._rgBordersAndFill.DialogBoxLauncher = false;
            this._rgBordersAndFill.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple32});

            lp.SetLocalization(this._rgBordersAndFill, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupBorder", "TextLine1", "Border & Fill")})))) ));

            this._rgBordersAndFill.TextLine1 = "Border & Fill";
            this.kryptonRibbonGroupTriple32.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this.kryptonRibbonGroupButton3});

            lp.SetLocalization(this.kryptonRibbonGroupTriple32, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupButton3.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BorderMargins32;
            this.kryptonRibbonGroupButton3.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BorderMargins16;
            this.kryptonRibbonGroupButton3.KeyTip = "MO";

            lp.SetLocalization(this.kryptonRibbonGroupButton3, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextMargins", "TextLine1", "Margin"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipMargins", "ToolTipBody", "Margins")})))) ));

            this.kryptonRibbonGroupButton3.TextLine1 = "Margin";
            this.kryptonRibbonGroupButton3.ToolTipBody = "Margins";
            this.kryptonRibbonGroupButton3.Click += new System.EventHandler(this.kryptonRibbonGroupButton3_Click);
            this._rgStyles.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.StyleEditor16;
            this._rgStyles.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this._rgGalleryStyle,
                    this.kryptonRibbonGroupTriple7});
            this._rgStyles.KeyTipDialogLauncher = "SD";

            lp.SetLocalization(this._rgStyles, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupStyles", "TextLine1", "Styles")})))) ));

            this._rgStyles.TextLine1 = "Styles";
            this._rgStyles.DialogBoxLauncherClick += new System.EventHandler(this._rgStyles_DialogBoxLauncherClick);
            this._rgGalleryStyle.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.StyleGallery32;
            this._rgGalleryStyle.ImageList = this._imageListStyles;
            this._rgGalleryStyle.KeyTip = "G";
            this._rgGalleryStyle.LargeItemCount = 4;

            lp.SetLocalization(this._rgGalleryStyle, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgGalleryStyle.SelectedIndexChanged += new System.EventHandler(this._rgGalleryStyle_SelectedIndexChanged);
            this._rgGalleryStyle.TrackingImage += new System.EventHandler<ComponentFactory.Krypton.Toolkit.ImageSelectEventArgs>(this._rgGalleryStyle_TrackingImage);
            this._rgGalleryStyle.GalleryDropMenu += new System.EventHandler<ComponentFactory.Krypton.Ribbon.GalleryDropMenuEventArgs>(this._rgGalleryStyle_GalleryDropMenu);
            this._imageListStyles.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this._imageListStyles.ImageSize = new System.Drawing.Size(64, 48);

            lp.SetLocalization(this._imageListStyles, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._imageListStyles.TransparentColor = System.Drawing.Color.Transparent;
            this.kryptonRibbonGroupTriple7.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnStyleEditor});

            lp.SetLocalization(this.kryptonRibbonGroupTriple7, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple7.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnStyleEditor.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.StyleEditor32;
            this._rgBtnStyleEditor.KeyTip = "SE";

            lp.SetLocalization(this._rgBtnStyleEditor, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextEditStyleLine1", "TextLine1", "Edit"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextEditStyleLine2", "TextLine2", "Style"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipEditStyle", "ToolTipBody", "Edit document styles")})))) ));

            this._rgBtnStyleEditor.TextLine1 = "Edit";
            this._rgBtnStyleEditor.TextLine2 = "Style";
            this._rgBtnStyleEditor.ToolTipBody = "Edit document styles";
            this._rgBtnStyleEditor.Click += new System.EventHandler(this._rgBtnStyleEditor_Click);
            this._rgSelect.DialogBoxLauncher = false;
            this._rgSelect.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.SelectionSelect16;
            this._rgSelect.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple8});

            lp.SetLocalization(this._rgSelect, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupSelect", "TextLine1", "Select")})))) ));

            this._rgSelect.TextLine1 = "Select";
            this.kryptonRibbonGroupTriple8.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnSelect,
                    this._rgBtnSelectAll,
                    this._rgBtnExpanSelection});

            lp.SetLocalization(this.kryptonRibbonGroupTriple8, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple8.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnSelect.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.SelectionSelect16;
            this._rgBtnSelect.KeyTip = "SS";

            lp.SetLocalization(this._rgBtnSelect, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnSelect.TextLine1 = "Select";
            this._rgBtnSelectAll.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.SelectionSelectAll16;

            lp.SetLocalization(this._rgBtnSelectAll, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnSelectAll.TextLine1 = "Select All";
            this._rgBtnSelectAll.Visible = false;

            lp.SetLocalization(this._rgBtnExpanSelection, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnExpanSelection.TextLine1 = "Expand Selection";
            this._rgBtnExpanSelection.Visible = false;
            this._rtInsert.Groups.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup[] {
                    this._rgPage,
                    this._rgText,
                    this._rgIllustration,
                    this._rgContainer,
                    this._rgObsolete});
            this._rtInsert.KeyTip = "I";

            lp.SetLocalization(this._rtInsert, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TabInsert", "Text", "Insert")})))) ));

            this._rtInsert.Text = "Insert";
            this._rgPage.AllowCollapsed = false;
            this._rgPage.DialogBoxLauncher = false;
            this._rgPage.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertNewPage16;
            this._rgPage.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple9,
                    this.kryptonRibbonGroupTriple10});

            lp.SetLocalization(this._rgPage, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupPage", "TextLine1", "Page")})))) ));

            this._rgPage.TextLine1 = "Page";
            this.kryptonRibbonGroupTriple9.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnNewPage});

            lp.SetLocalization(this.kryptonRibbonGroupTriple9, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple9.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnNewPage.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertNewPage32;
            this._rgBtnNewPage.KeyTip = "PN";

            lp.SetLocalization(this._rgBtnNewPage, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "NewPageNew", "TextLine1", "New"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "NewPagePage", "TextLine2", "Page"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.ReportDesigner", "AddPage.ActionToolTip", "ToolTipBody", "Add new page")})))) ));

            this._rgBtnNewPage.TextLine1 = "New";
            this._rgBtnNewPage.TextLine2 = "Page";
            this.kryptonRibbonGroupTriple10.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnPageHeader,
                    this._rgBtnPageOverlay,
                    this._rgBtnPageFooter});

            lp.SetLocalization(this.kryptonRibbonGroupTriple10, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple10.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnPageHeader.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertPageHeader16;
            this._rgBtnPageHeader.KeyTip = "PH";

            lp.SetLocalization(this._rgBtnPageHeader, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPageHeader.TextLine1 = "Page Header";
            this._rgBtnPageOverlay.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertPageOverlay16;
            this._rgBtnPageOverlay.KeyTip = "PO";

            lp.SetLocalization(this._rgBtnPageOverlay, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPageOverlay.TextLine1 = "Page Overlay";
            this._rgBtnPageFooter.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertPageFooter16;
            this._rgBtnPageFooter.KeyTip = "PF";

            lp.SetLocalization(this._rgBtnPageFooter, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPageFooter.TextLine1 = "Page Footer";
            this._rgText.DialogBoxLauncher = false;
            this._rgText.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertTextBox16;
            this._rgText.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple11});

            lp.SetLocalization(this._rgText, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupText", "TextLine1", "Text")})))) ));

            this._rgText.TextLine1 = "Text";
            this.kryptonRibbonGroupTriple11.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnTextBox,
                    this._rgBtnAdvancedText,
                    this._rgBtnRichText});

            lp.SetLocalization(this.kryptonRibbonGroupTriple11, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple11.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnTextBox.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertTextBox16;
            this._rgBtnTextBox.KeyTip = "T";

            lp.SetLocalization(this._rgBtnTextBox, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnTextBox.TextLine1 = "TextBox";
            this._rgBtnAdvancedText.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertAdvancedText16;
            this._rgBtnAdvancedText.KeyTip = "A";

            lp.SetLocalization(this._rgBtnAdvancedText, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnAdvancedText.TextLine1 = "AdvancedText";
            this._rgBtnRichText.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertRichText16;
            this._rgBtnRichText.KeyTip = "R";

            lp.SetLocalization(this._rgBtnRichText, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnRichText.TextLine1 = "RichText";
            this._rgIllustration.DialogBoxLauncher = false;
            this._rgIllustration.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertPicture16;
            this._rgIllustration.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple12,
                    this.kryptonRibbonGroupTriple13,
                    this.kryptonRibbonGroupTriple14});

            lp.SetLocalization(this._rgIllustration, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupIllustration", "TextLine1", "Illustration")})))) ));

            this._rgIllustration.TextLine1 = "Illustration";
            this.kryptonRibbonGroupTriple12.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnPicture});

            lp.SetLocalization(this.kryptonRibbonGroupTriple12, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple12.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnPicture.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertPicture32;
            this._rgBtnPicture.KeyTip = "PI";

            lp.SetLocalization(this._rgBtnPicture, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPicture.TextLine1 = "Picture";
            this.kryptonRibbonGroupTriple13.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnShape,
                    this._rgBtnZipCode,
                    this._rgBtnBarCode});

            lp.SetLocalization(this.kryptonRibbonGroupTriple13, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple13.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnShape.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertShapes16;
            this._rgBtnShape.KeyTip = "S";

            lp.SetLocalization(this._rgBtnShape, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnShape.TextLine1 = "Shape";
            this._rgBtnZipCode.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertZipCode16;
            this._rgBtnZipCode.KeyTip = "Z";

            lp.SetLocalization(this._rgBtnZipCode, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZipCode.TextLine1 = "ZipCode";
            this._rgBtnBarCode.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertBarCode16;

            lp.SetLocalization(this._rgBtnBarCode, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnBarCode.TextLine1 = "BarCode";
            this.kryptonRibbonGroupTriple14.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnChart,
                    this._rgBtnWidget,
                    this._rgBtnWinFormControl});

            lp.SetLocalization(this.kryptonRibbonGroupTriple14, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple14.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnChart.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertChart16;
            this._rgBtnChart.KeyTip = "CH";

            lp.SetLocalization(this._rgBtnChart, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnChart.TextLine1 = "Chart";
            this._rgBtnWidget.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertWidget16;
            this._rgBtnWidget.KeyTip = "WG";

            lp.SetLocalization(this._rgBtnWidget, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnWidget.TextLine1 = "Widget";
            this._rgBtnWinFormControl.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertWindowsControl16;
            this._rgBtnWinFormControl.KeyTip = "WF";

            lp.SetLocalization(this._rgBtnWinFormControl, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnWinFormControl.TextLine1 = "WinFormsControl";
            this._rgContainer.DialogBoxLauncher = false;
            this._rgContainer.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertDataBand16;
            this._rgContainer.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple15,
                    this.kryptonRibbonGroupTriple16,
                    this.kryptonRibbonGroupSeparator2,
                    this.kryptonRibbonGroupTriple18,
                    this.kryptonRibbonGroupSeparator3,
                    this.kryptonRibbonGroupTriple17});

            lp.SetLocalization(this._rgContainer, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupContainer", "TextLine1", "Container")})))) ));

            this._rgContainer.TextLine1 = "Container";
            this.kryptonRibbonGroupTriple15.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnDataBand,
                    this._rgBtnGroupBand,
                    this._rgBtnBandContainer});

            lp.SetLocalization(this.kryptonRibbonGroupTriple15, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple15.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnDataBand.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertDataBand16;
            this._rgBtnDataBand.KeyTip = "DB";

            lp.SetLocalization(this._rgBtnDataBand, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnDataBand.TextLine1 = "DataBand";
            this._rgBtnGroupBand.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertGroupBand16;
            this._rgBtnGroupBand.KeyTip = "GB";

            lp.SetLocalization(this._rgBtnGroupBand, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnGroupBand.TextLine1 = "GroupBand";
            this._rgBtnBandContainer.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertBandContainer16;
            this._rgBtnBandContainer.KeyTip = "BC";

            lp.SetLocalization(this._rgBtnBandContainer, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnBandContainer.TextLine1 = "BandConatiner";
            this.kryptonRibbonGroupTriple16.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnSideBySide,
                    this._rgBtnCrossBand});

            lp.SetLocalization(this.kryptonRibbonGroupTriple16, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple16.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnSideBySide.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertSideBySide16;
            this._rgBtnSideBySide.KeyTip = "SB";

            lp.SetLocalization(this._rgBtnSideBySide, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnSideBySide.TextLine1 = "SideBySide";
            this._rgBtnCrossBand.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertCrossBand16;
            this._rgBtnCrossBand.KeyTip = "CB";

            lp.SetLocalization(this._rgBtnCrossBand, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnCrossBand.TextLine1 = "CrossBand";

            lp.SetLocalization(this.kryptonRibbonGroupSeparator2, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple18.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnHeader,
                    this._rgBtnDetail,
                    this._rgBtnFooter});

            lp.SetLocalization(this.kryptonRibbonGroupTriple18, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple18.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnHeader.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertHeader16;
            this._rgBtnHeader.KeyTip = "H";

            lp.SetLocalization(this._rgBtnHeader, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnHeader.TextLine1 = "Header";
            this._rgBtnDetail.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertDetail16;
            this._rgBtnDetail.KeyTip = "DT";

            lp.SetLocalization(this._rgBtnDetail, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnDetail.TextLine1 = "Detail";
            this._rgBtnFooter.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertFooter16;
            this._rgBtnFooter.KeyTip = "F";

            lp.SetLocalization(this._rgBtnFooter, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnFooter.TextLine1 = "Footer";

            lp.SetLocalization(this.kryptonRibbonGroupSeparator3, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple17.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnSubReport,
                    this._rgBtnContent,
                    this._rgBtnPivotTable});

            lp.SetLocalization(this.kryptonRibbonGroupTriple17, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple17.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnSubReport.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertSubReport16;
            this._rgBtnSubReport.KeyTip = "SR";

            lp.SetLocalization(this._rgBtnSubReport, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnSubReport.TextLine1 = "SubReport";
            this._rgBtnContent.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertContent16;
            this._rgBtnContent.KeyTip = "CC";

            lp.SetLocalization(this._rgBtnContent, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnContent.TextLine1 = "Content";
            this._rgBtnPivotTable.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertPivotTable16;
            this._rgBtnPivotTable.KeyTip = "PT";

            lp.SetLocalization(this._rgBtnPivotTable, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPivotTable.TextLine1 = "PivotTable";
            this._rgObsolete.AllowCollapsed = false;
            this._rgObsolete.DialogBoxLauncher = false;
            this._rgObsolete.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple19});

            lp.SetLocalization(this._rgObsolete, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupObsolete", "TextLine1", "Obsolete")})))) ));

            this._rgObsolete.TextLine1 = "Obsolete";
            this.kryptonRibbonGroupTriple19.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnGroupHeader,
                    this._rgBtnGroupFooter});

            lp.SetLocalization(this.kryptonRibbonGroupTriple19, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple19.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnGroupHeader.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertGroupHeader16;
            this._rgBtnGroupHeader.KeyTip = "GH";

            lp.SetLocalization(this._rgBtnGroupHeader, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnGroupHeader.TextLine1 = "GroupHeader";
            this._rgBtnGroupFooter.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertGroupFooter16;
            this._rgBtnGroupFooter.KeyTip = "GF";

            lp.SetLocalization(this._rgBtnGroupFooter, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnGroupFooter.TextLine1 = "GroupFooter";
            this._rtLayout.Groups.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup[] {
                    this._rgPageLayout,
                    this._rgArrangement});
            this._rtLayout.KeyTip = "L";

            lp.SetLocalization(this._rtLayout, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TabLayout", "Text", "Layout")})))) ));

            this._rtLayout.Text = "Layout";
            this._rgPageLayout.DialogBoxLauncher = false;
            this._rgPageLayout.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.InsertNewPage16;
            this._rgPageLayout.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple20});

            lp.SetLocalization(this._rgPageLayout, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupPageLayout", "TextLine1", "Page Layout")})))) ));

            this._rgPageLayout.TextLine1 = "Page Layout";
            this.kryptonRibbonGroupTriple20.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnPageOrientation,
                    this._rgBtnPageSize,
                    this._rgBtnPageMargins});

            lp.SetLocalization(this.kryptonRibbonGroupTriple20, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple20.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnPageOrientation.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.DropDown;
            this._rgBtnPageOrientation.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.PageOrientation32;
            this._rgBtnPageOrientation.KryptonContextMenu = this._pageOrientationContextMenu;

            lp.SetLocalization(this._rgBtnPageOrientation, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Common.Properties", "Orientation", "TextLine1", "Orientation"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Descriptions", "Page.Orientation", "ToolTipBody", "Determines the page orientation.")})))) ));

            this._rgBtnPageOrientation.TextLine1 = "Orientation";
            this._rgBtnPageOrientation.ToolTipBody = "Determines the page orientation.";
            this._pageOrientationContextMenu.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this.kryptonContextMenuItems4});

            lp.SetLocalization(this._pageOrientationContextMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonContextMenuItems4.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this._orientationPortraitContextMenuItem,
                    this._orientationLandscapeContextMenuItem});

            lp.SetLocalization(this.kryptonContextMenuItems4, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._orientationPortraitContextMenuItem.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.PageOrientationPortrait32;

            lp.SetLocalization(this._orientationPortraitContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.CommonWizardControl", "Portrait", "Text", "Portrait")})))) ));

            this._orientationPortraitContextMenuItem.Text = "Portrait";
            this._orientationPortraitContextMenuItem.Click += new System.EventHandler(this._orientationPortraitContextMenuItem_Click);
            this._orientationLandscapeContextMenuItem.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.PageOrientationLandscape32;

            lp.SetLocalization(this._orientationLandscapeContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.CommonWizardControl", "Landscape", "Text", "Landscape")})))) ));

            this._orientationLandscapeContextMenuItem.Text = "Landscape";
            this._orientationLandscapeContextMenuItem.Click += new System.EventHandler(this._orientationLandscapeContextMenuItem_Click);
            this._rgBtnPageSize.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.DropDown;
            this._rgBtnPageSize.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.PageSize32;
            this._rgBtnPageSize.KryptonContextMenu = this._pageSizeContextMenu;

            lp.SetLocalization(this._rgBtnPageSize, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Common.Properties", "Size", "TextLine1", "Size"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Descriptions", "Page.Size", "ToolTipBody", "Determines the size of page")})))) ));

            this._rgBtnPageSize.TextLine1 = "Size";
            this._rgBtnPageSize.ToolTipBody = "Determines the size of page";
            this._rgBtnPageSize.DropDown += new System.EventHandler<ComponentFactory.Krypton.Toolkit.ContextMenuArgs>(this._rgBtnPageSize_DropDown);
            this._pageSizeContextMenu.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this._pageSizeContextMenuItems});

            lp.SetLocalization(this._pageSizeContextMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._pageSizeContextMenuItems.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this.kryptonContextMenuItem1});

            lp.SetLocalization(this._pageSizeContextMenuItems, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._pageSizeContextMenuItems.StandardStyle = false;
            this.kryptonContextMenuItem1.ExtraText = "Extra text";
            this.kryptonContextMenuItem1.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BlankImage32;

            lp.SetLocalization(this.kryptonContextMenuItem1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonContextMenuItem1.Text = "Text";
            this._rgBtnPageMargins.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.DropDown;
            this._rgBtnPageMargins.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.PageMargins32;

            lp.SetLocalization(this._rgBtnPageMargins, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPageMargins.TextLine1 = "Margins";
            this._rgBtnPageMargins.Visible = false;
            this._rgArrangement.AllowCollapsed = false;
            this._rgArrangement.DialogBoxLauncher = false;
            this._rgArrangement.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple21,
                    this.kryptonRibbonGroupTriple22,
                    this.kryptonRibbonGroupTriple23});

            lp.SetLocalization(this._rgArrangement, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupArragement", "TextLine1", "Arragenment")})))) ));

            this._rgArrangement.TextLine1 = "Arragenment";
            this.kryptonRibbonGroupTriple21.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnSizeToGrid});

            lp.SetLocalization(this.kryptonRibbonGroupTriple21, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple21.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnSizeToGrid.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutSizeToGrid32;

            lp.SetLocalization(this._rgBtnSizeToGrid, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextSizeToGridLine1", "TextLine1", "Size to"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextSizeToGridLine2", "TextLine2", "Grid"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Descriptions", "SizeToGris", "ToolTipBody", "Size to grid")})))) ));

            this._rgBtnSizeToGrid.TextLine1 = "Size to";
            this._rgBtnSizeToGrid.TextLine2 = "Grid";
            this._rgBtnSizeToGrid.ToolTipBody = "Size to grid";
            this._rgBtnSizeToGrid.Click += new System.EventHandler(this._rgBtnSizeToGrid_Click);
            this.kryptonRibbonGroupTriple22.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnMoveForward,
                    this._rgBtnMoveBack,
                    this._rgBtnAlignObjects});

            lp.SetLocalization(this.kryptonRibbonGroupTriple22, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple22.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnMoveForward.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Split;
            this._rgBtnMoveForward.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutMoveForward32;
            this._rgBtnMoveForward.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutMoveForward16;
            this._rgBtnMoveForward.KeyTip = "F";
            this._rgBtnMoveForward.KryptonContextMenu = this._moveForwardContextMenu;

            lp.SetLocalization(this._rgBtnMoveForward, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnMoveForward.TextLine1 = "Move Forward";
            this._moveForwardContextMenu.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this.kryptonContextMenuItems2});

            lp.SetLocalization(this._moveForwardContextMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonContextMenuItems2.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this._moveForwardContextMenuItem,
                    this._bringToFrontContextMenuItem});

            lp.SetLocalization(this.kryptonContextMenuItems2, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            lp.SetLocalization(this._moveForwardContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._moveForwardContextMenuItem.Text = "Move Forward";

            lp.SetLocalization(this._bringToFrontContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._bringToFrontContextMenuItem.Text = "Bring to Front";
            this._rgBtnMoveBack.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Split;
            this._rgBtnMoveBack.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutMoveBack32;
            this._rgBtnMoveBack.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutMoveBack16;
            this._rgBtnMoveBack.KryptonContextMenu = this._moveBackContextMenu;

            lp.SetLocalization(this._rgBtnMoveBack, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnMoveBack.TextLine1 = "Move Back";
            this._moveBackContextMenu.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this.kryptonContextMenuItems3});

            lp.SetLocalization(this._moveBackContextMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonContextMenuItems3.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this._moveBackContextMenuItem,
                    this._sendToBackContextMenuItem});

            lp.SetLocalization(this.kryptonContextMenuItems3, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            lp.SetLocalization(this._moveBackContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._moveBackContextMenuItem.Text = "Move Back";

            lp.SetLocalization(this._sendToBackContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._sendToBackContextMenuItem.Text = "Send to Back";
            this._rgBtnAlignObjects.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutAlign32;
            this._rgBtnAlignObjects.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutAlign16;
            this._rgBtnAlignObjects.KeyTip = "A";

            lp.SetLocalization(this._rgBtnAlignObjects, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnAlignObjects.TextLine1 = "Align Objects";
            this.kryptonRibbonGroupTriple23.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnSize});

            lp.SetLocalization(this.kryptonRibbonGroupTriple23, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple23.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnSize.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.DropDown;
            this._rgBtnSize.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutSize32;
            this._rgBtnSize.KryptonContextMenu = this._controlsResizeContextMenu;

            lp.SetLocalization(this._rgBtnSize, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Common.Properties", "Size", "TextLine1", "Size"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Descriptions", "Arangement.Size", "ToolTipBody", "Resize selected elements")})))) ));

            this._rgBtnSize.TextLine1 = "Size";
            this._rgBtnSize.ToolTipBody = "Resize selected elements";
            this._controlsResizeContextMenu.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this.kryptonContextMenuItems5});

            lp.SetLocalization(this._controlsResizeContextMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonContextMenuItems5.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItemBase[] {
                    this._controlsSameWidthContextMenuItem,
                    this._controlsSameHeightContextMenuItem,
                    this._controlsSameSizeContextMenuItem});

            lp.SetLocalization(this.kryptonContextMenuItems5, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._controlsSameWidthContextMenuItem.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutSizeSameWidth16;

            lp.SetLocalization(this._controlsSameWidthContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._controlsSameWidthContextMenuItem.Text = "Same Width";
            this._controlsSameWidthContextMenuItem.Click += new System.EventHandler(this._controlsSameWidthContextMenuItem_Click);
            this._controlsSameHeightContextMenuItem.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutSizeSameHeight16;

            lp.SetLocalization(this._controlsSameHeightContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._controlsSameHeightContextMenuItem.Text = "Same Height";
            this._controlsSameHeightContextMenuItem.Click += new System.EventHandler(this._controlsSameHeightContextMenuItem_Click);
            this._controlsSameSizeContextMenuItem.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.LayoutSizeSameSize16;

            lp.SetLocalization(this._controlsSameSizeContextMenuItem, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._controlsSameSizeContextMenuItem.Text = "Same Size";
            this._controlsSameSizeContextMenuItem.Click += new System.EventHandler(this._controlsSameSizeContextMenuItem_Click);
            this._rtView.Groups.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup[] {
                    this._rgShowHide,
                    this._rgZoomAndPan,
                    this.kryptonRibbonGroup3});
            this._rtView.KeyTip = "V";

            lp.SetLocalization(this._rtView, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TabView", "Text", "View")})))) ));

            this._rtView.Text = "View";
            this._rgShowHide.DialogBoxLauncher = false;
            this._rgShowHide.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ShowHideGroup16;
            this._rgShowHide.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple33,
                    this.kryptonRibbonGroupTriple34});

            lp.SetLocalization(this._rgShowHide, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupShowHide", "TextLine1", "Show/Hide")})))) ));

            this._rgShowHide.TextLine1 = "Show/Hide";
            this.kryptonRibbonGroupTriple33.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._showGridRibbonGroupCheckBox,
                    this._snapToGridRibbonGroupCheckBox,
                    this._showRulersRibbonGroupCheckBox});

            lp.SetLocalization(this.kryptonRibbonGroupTriple33, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple33.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._showGridRibbonGroupCheckBox.KeyTip = "G";

            lp.SetLocalization(this._showGridRibbonGroupCheckBox, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._showGridRibbonGroupCheckBox.TextLine1 = "ShowGrid";
            this._snapToGridRibbonGroupCheckBox.KeyTip = "S";

            lp.SetLocalization(this._snapToGridRibbonGroupCheckBox, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._snapToGridRibbonGroupCheckBox.TextLine1 = "SnapToGrid";
            this._showRulersRibbonGroupCheckBox.KeyTip = "R";

            lp.SetLocalization(this._showRulersRibbonGroupCheckBox, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._showRulersRibbonGroupCheckBox.TextLine1 = "ShowRules";
            this.kryptonRibbonGroupTriple34.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._showObjectBoundsRibbonGroupCheckBox,
                    this._autoLayoutBandsRibbonGroupCheckBox});

            lp.SetLocalization(this.kryptonRibbonGroupTriple34, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple34.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._showObjectBoundsRibbonGroupCheckBox.KeyTip = "B";

            lp.SetLocalization(this._showObjectBoundsRibbonGroupCheckBox, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._showObjectBoundsRibbonGroupCheckBox.TextLine1 = "ShowObjectBounds";
            this._autoLayoutBandsRibbonGroupCheckBox.KeyTip = "L";

            lp.SetLocalization(this._autoLayoutBandsRibbonGroupCheckBox, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._autoLayoutBandsRibbonGroupCheckBox.TextLine1 = "AutoLayoutBands";
            this._rgZoomAndPan.DialogBoxLauncher = false;
            this._rgZoomAndPan.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple31,
                    this.kryptonRibbonGroupTriple26,
                    this.kryptonRibbonGroupTriple27,
                    this.kryptonRibbonGroupTriple28,
                    this.kryptonRibbonGroupLines7});

            lp.SetLocalization(this._rgZoomAndPan, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupZoom", "TextLine1", "Zoom & Pan")})))) ));

            this._rgZoomAndPan.TextLine1 = "Zoom & Pan";
            this.kryptonRibbonGroupTriple31.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnZoom});

            lp.SetLocalization(this.kryptonRibbonGroupTriple31, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple31.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Large;
            this._rgBtnZoom.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomZoom32;

            lp.SetLocalization(this._rgBtnZoom, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZoom.TextLine1 = "Zoom";
            this._rgBtnZoom.Visible = false;
            this.kryptonRibbonGroupTriple26.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnZoomIn,
                    this._rgBtnZoomOut,
                    this._rgBtnPan});

            lp.SetLocalization(this.kryptonRibbonGroupTriple26, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple26.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Small;
            this._rgBtnZoomIn.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnZoomIn.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomZoomIn16;
            this._rgBtnZoomIn.KeyTip = "I";

            lp.SetLocalization(this._rgBtnZoomIn, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZoomIn.TextLine1 = "Zoom in";
            this._rgBtnZoomOut.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnZoomOut.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomZoomOut16;
            this._rgBtnZoomOut.KeyTip = "O";

            lp.SetLocalization(this._rgBtnZoomOut, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZoomOut.TextLine1 = "Zoom out";
            this._rgBtnPan.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnPan.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomPan16;
            this._rgBtnPan.KeyTip = "P";

            lp.SetLocalization(this._rgBtnPan, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnPan.TextLine1 = "Pan";
            this.kryptonRibbonGroupTriple27.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnZoomRegion,
                    this._rgBtnZoomDynamic});

            lp.SetLocalization(this.kryptonRibbonGroupTriple27, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple27.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Small;
            this._rgBtnZoomRegion.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnZoomRegion.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomRegionZoom16;
            this._rgBtnZoomRegion.KeyTip = "Y";

            lp.SetLocalization(this._rgBtnZoomRegion, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZoomRegion.TextLine1 = "Zoom Region";
            this._rgBtnZoomDynamic.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnZoomDynamic.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomZoomDynamic16;
            this._rgBtnZoomDynamic.KeyTip = "D";

            lp.SetLocalization(this._rgBtnZoomDynamic, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZoomDynamic.TextLine1 = "Dynamic Zoom";
            this.kryptonRibbonGroupTriple28.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnZoomActual});

            lp.SetLocalization(this.kryptonRibbonGroupTriple28, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZoomActual.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnZoomActual.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomActualSize32;
            this._rgBtnZoomActual.KeyTip = "A";

            lp.SetLocalization(this._rgBtnZoomActual, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnZoomActual.TextLine1 = "100%";
            this.kryptonRibbonGroupLines7.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnFitToPageWidth,
                    this._rgBtnFitToWholePage});

            lp.SetLocalization(this.kryptonRibbonGroupLines7, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnFitToPageWidth.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnFitToPageWidth.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomFitToPageWidth16;
            this._rgBtnFitToPageWidth.KeyTip = "ZW";

            lp.SetLocalization(this._rgBtnFitToPageWidth, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnFitToPageWidth.TextLine1 = "Fit to Page Width";
            this._rgBtnFitToWholePage.ButtonType = ComponentFactory.Krypton.Ribbon.GroupButtonType.Check;
            this._rgBtnFitToWholePage.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.ZoomFitToWholePage16;
            this._rgBtnFitToWholePage.KeyTip = "ZP";

            lp.SetLocalization(this._rgBtnFitToWholePage, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._rgBtnFitToWholePage.TextLine1 = "Fit to Whole Page";
            this.kryptonRibbonGroup3.DialogBoxLauncher = false;
            this.kryptonRibbonGroup3.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupContainer[] {
                    this.kryptonRibbonGroupTriple29,
                    this.kryptonRibbonGroupTriple30});

            lp.SetLocalization(this.kryptonRibbonGroup3, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "GroupWindows", "TextLine1", "Windows")})))) ));

            this.kryptonRibbonGroup3.TextLine1 = "Windows";
            this.kryptonRibbonGroupTriple29.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnWindowProperties,
                    this._rgBtnWindowDocumentTree,
                    this._rgBtnWindowDataSource});

            lp.SetLocalization(this.kryptonRibbonGroupTriple29, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple29.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnWindowProperties.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.WindowsProperties16;
            this._rgBtnWindowProperties.KeyTip = "1";

            lp.SetLocalization(this._rgBtnWindowProperties, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextProperties", "TextLine1", "Properties"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipProperties", "ToolTipBody", "Properties window")})))) ));

            this._rgBtnWindowProperties.TextLine1 = "Properties";
            this._rgBtnWindowProperties.ToolTipBody = "Properties window";
            this._rgBtnWindowProperties.Click += new System.EventHandler(this._rgBtnWindowProperties_Click);
            this._rgBtnWindowDocumentTree.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.WindowsDocumentTree16;
            this._rgBtnWindowDocumentTree.KeyTip = "2";

            lp.SetLocalization(this._rgBtnWindowDocumentTree, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDocumentTree", "TextLine1", "DocumentTree"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipDocumentTree", "ToolTipBody", "DocumentTree window")})))) ));

            this._rgBtnWindowDocumentTree.TextLine1 = "DocumentTree";
            this._rgBtnWindowDocumentTree.ToolTipBody = "DocumentTree window";
            this._rgBtnWindowDocumentTree.Click += new System.EventHandler(this._rgBtnWindowDocumentTree_Click);
            this._rgBtnWindowDataSource.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.WindowsDatasSource16;
            this._rgBtnWindowDataSource.KeyTip = "3";

            lp.SetLocalization(this._rgBtnWindowDataSource, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDataSources", "TextLine1", "DataSources"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipDataSources", "ToolTipBody", "DataSources window")})))) ));

            this._rgBtnWindowDataSource.TextLine1 = "DataSources";
            this._rgBtnWindowDataSource.ToolTipBody = "DataSources window";
            this._rgBtnWindowDataSource.Click += new System.EventHandler(this._rgBtnWindowDataSource_Click);
            this.kryptonRibbonGroupTriple30.Items.AddRange(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem[] {
                    this._rgBtnWindowErrorList});

            lp.SetLocalization(this.kryptonRibbonGroupTriple30, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonRibbonGroupTriple30.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
            this._rgBtnWindowErrorList.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.WindowsErrorList16;
            this._rgBtnWindowErrorList.KeyTip = "4";

            lp.SetLocalization(this._rgBtnWindowErrorList, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextErrorList", "TextLine1", "ErrorList"),
                                    new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "ToolTipErrorList", "ToolTipBody", "ErrorList window")})))) ));

            this._rgBtnWindowErrorList.TextLine1 = "ErrorList";
            this._rgBtnWindowErrorList.ToolTipBody = "ErrorList window";
            this._rgBtnWindowErrorList.Click += new System.EventHandler(this._rgBtnWindowErrorList_Click);
            this._contextMenuStripTextFill.Font = new System.Drawing.Font("Segoe UI", 8.25F);

            lp.SetLocalization(this._contextMenuStripTextFill, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._contextMenuStripTextFill.Name = "contextMenuStrip1";
            this._contextMenuStripTextFill.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStripTextFill.ShowImageMargin = false;
            this._contextMenuStripTextFill.Size = new System.Drawing.Size(36, 4);
            this._contextMenuStripFill.Font = new System.Drawing.Font("Segoe UI", 8.25F);

            lp.SetLocalization(this._contextMenuStripFill, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._contextMenuStripFill.Name = "contextMenuStrip1";
            this._contextMenuStripFill.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStripFill.ShowImageMargin = false;
            this._contextMenuStripFill.Size = new System.Drawing.Size(36, 4);

            lp.SetLocalization(this._bordersContextMenu, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            lp.SetLocalization(this._dockingManager, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._dockableWorkspace.AutoHiddenHost = false;
            this._dockableWorkspace.CompactFlags = ((ComponentFactory.Krypton.Workspace.CompactFlags)((ComponentFactory.Krypton.Workspace.CompactFlags.RemoveEmptyCells | ComponentFactory.Krypton.Workspace.CompactFlags.RemoveEmptySequences | ComponentFactory.Krypton.Workspace.CompactFlags.PromoteLeafs)));
            this._dockableWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;

            lp.SetLocalization(this._dockableWorkspace, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._dockableWorkspace.Location = new System.Drawing.Point(0, 0);
            this._dockableWorkspace.Name = "_dockableWorkspace";
            this._dockableWorkspace.Root.UniqueName = "671FDC8DE0D74A30F29FD75A5DD4E5E5";
            this._dockableWorkspace.Root.WorkspaceControl = this._dockableWorkspace;
            this._dockableWorkspace.ShowMaximizeButton = false;
            this._dockableWorkspace.Size = new System.Drawing.Size(892, 463);
            this._dockableWorkspace.TabIndex = 0;
            this._dockableWorkspace.TabStop = true;
            this._splitContainerMain.Cursor = System.Windows.Forms.Cursors.Default;
            this._splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;

            lp.SetLocalization(this._splitContainerMain, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._splitContainerMain.Location = new System.Drawing.Point(0, 115);
            this._splitContainerMain.Name = "_splitContainerMain";
            this._splitContainerMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this._splitContainerMain.Panel1.Controls.Add(this._ribbonBindingPanel);

            lp.SetLocalization(this._splitContainerMain.Panel1, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._splitContainerMain.Panel1MinSize = 26;
            this._splitContainerMain.Panel2.Controls.Add(this._reportDesigner);
            this._splitContainerMain.Panel2.Controls.Add(this._dockableWorkspace);

            lp.SetLocalization(this._splitContainerMain.Panel2, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._splitContainerMain.SeparatorStyle = ComponentFactory.Krypton.Toolkit.SeparatorStyle.HighProfile;
            this._splitContainerMain.Size = new System.Drawing.Size(892, 496);
            this._splitContainerMain.SplitterDistance = 26;
            this._splitContainerMain.SplitterWidth = 7;
            this._splitContainerMain.StateCommon.Separator.Border.Draw = ComponentFactory.Krypton.Toolkit.InheritBool.True;
            this._splitContainerMain.StateCommon.Separator.Border.DrawBorders = ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.TopBottom;
            this._splitContainerMain.StateCommon.Separator.Border.Width = 1;
            this._splitContainerMain.TabIndex = 0;
            this._ribbonBindingPanel.Designer = this._reportDesigner;
            this._ribbonBindingPanel.Dock = System.Windows.Forms.DockStyle.Fill;

            lp.SetLocalization(this._ribbonBindingPanel, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._ribbonBindingPanel.Location = new System.Drawing.Point(0, 0);
            this._ribbonBindingPanel.MinimumSize = new System.Drawing.Size(0, 26);
            this._ribbonBindingPanel.Name = "_ribbonBindingPanel";
            this._ribbonBindingPanel.Size = new System.Drawing.Size(892, 26);
            this._ribbonBindingPanel.TabIndex = 0;
            this._reportDesigner.DataSourceResolver = null;
            this._reportDesigner.Document = null;

            lp.SetLocalization(this._reportDesigner, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this._reportDesigner.Location = new System.Drawing.Point(0, 0);
            this._reportDesigner.Name = "_reportDesigner";
            this._reportDesigner.PageNumber = 0;
            this._reportDesigner.Size = new System.Drawing.Size(512, 320);
            this._reportDesigner.TabIndex = 0;

            lp.SetLocalization(this.kryptonContextMenuItem2, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.kryptonContextMenuItem2.Text = "Menu Item";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 633);
            this.Controls.Add(this._splitContainerMain);
            this.Controls.Add(this._ribbon);
            this.Controls.Add(this._statusStrip);
            this.Icon = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.RSS_icon;

            lp.SetLocalization(this, ((GarteTo.Framework.Localization.LocalizationBindCollection)(new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, ((System.Collections.IList)(new GarteTo.Framework.Localization.LocalizationBind[] {
                        })))) ));

            this.Name = "RibbonDesignerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RibbonDesignerForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RibbonDesignerForm_FormClosing);
            this.Load += new System.EventHandler(this.RibbonDesignerForm_Load);
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dockableWorkspace)).EndInit();
            this._splitContainerMain.Panel1.ResumeLayout(false);
            this._splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerMain)).EndInit();
            this._splitContainerMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
