/*
 * Hosts a report designer inside a Krypton ribbon window, along with the ribbon tabs, docked
 * pages, status strip and context menus that drive it. Both constructors run the same setup steps
 * in a fixed order: build the components, dock the designer, attach the ribbon page tab and resize
 * handler, set up actions, QAT buttons, docking, ribbon buttons, settings and context tabs, and
 * localize last. Ribbon edits to the selected controls go through SetSelectionPropertyValue. It
 * applies a value to each selected control and records every change as an undoable command. The
 * command is either kept in _previewCommand as a temporary preview, which the next call undoes, or
 * pushed into the designer's command history.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Docking;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Designer.RibbonUI.ContextTabs;
using GarteTo.Reporting.Designer.RibbonUI.Controls;
using GarteTo.Reporting.Designer.RibbonUI.Localization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.CommandModel;

using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer.RibbonUI
{
    public partial class RibbonDesignerForm : KryptonForm, IDesignerTool
    {
        #region Fields
        private KryptonDockingWorkspace _dockingWorkspace;
        private BorderKryptonRibbonGroupButton _borderRibbonGroupButton;
        private FillKryptonRibbonGroupButton _fillRibbonGroupButton;
        private FillKryptonRibbonGroupClusterButton _textFillRibbonGroupClasterTextButton;
        private ZoomSlider _zoomSlider;
        private LocalizationWrap _lwNoStyles;
        /// <summary>
        /// Holds the composite command applied in preview mode, which is not in the designer's
        /// history. ResetPreview undoes and clears it at the start of every
        /// SetSelectionPropertyValue call, so at most one preview is ever applied at a time.
        /// </summary>
        private CompositeCommand _previewCommand;
        private KryptonPage _pagePropertyGrid;
        private KryptonPage _pageDocumentTree;
        private KryptonPage _pageDataSources;
        private KryptonPage _pageErrorList;
        /// <summary>
        /// Created in the constructor from Designer, after InitializeActions and before Initialize
        /// and InitializeQAT run.
        /// </summary>
        private QATButtons _QATButtons;
        private IContainer components;
        private KryptonManager _kryptonManager;
        private StatusStrip _statusStrip;
        private KryptonRibbon _ribbon;
        private KryptonRibbonTab _rtHome;
        private KryptonRibbonGroup _rgClipboard;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple1;
        private KryptonRibbonGroupButton _rgBtnPaste;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple2;
        private KryptonRibbonGroupButton _rgBtnCut;
        private KryptonRibbonGroupButton _rgBtnCopy;
        private KryptonRibbonGroupButton _rgBtnDelete;
        private KryptonRibbonGroup _rgFont;
        private KryptonRibbonGroupLines kryptonRibbonGroupLines1;
        private KryptonRibbonGroupComboBoxP _rgCbFontName;
        private KryptonRibbonGroupComboBoxP _rgCbFontSize;
        private KryptonRibbonGroupCluster kryptonRibbonGroupCluster1;
        private KryptonRibbonGroupClusterButton _rgBtnFontBold;
        private KryptonRibbonGroupClusterButton _rgBtnFontItalic;
        private KryptonRibbonGroupClusterButton _rgBtnFontUnderline;
        private KryptonRibbonGroupCluster kryptonRibbonGroupCluster2;
        private KryptonRibbonGroupClusterButton _rgBtnFontIncSize;
        private KryptonRibbonGroupClusterButton _rgBtnFontDecSize;
        private KryptonRibbonGroupCluster kryptonRibbonGroupCluster3;
        private KryptonRibbonGroupCluster kryptonRibbonGroupCluster4;
        private KryptonRibbonGroupClusterButton _rgBtnClearFormat;
        private KryptonRibbonGroup _rgAlign;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple3;
        private KryptonRibbonGroupButton _rgBtnAlignTL;
        private KryptonRibbonGroupButton _rgBtnAlignML;
        private KryptonRibbonGroupButton _rgBtnAlignBL;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple4;
        private KryptonRibbonGroupButton _rgBtnAlignTC;
        private KryptonRibbonGroupButton _rgBtnAlignMC;
        private KryptonRibbonGroupButton _rgBtnAlignBC;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple5;
        private KryptonRibbonGroupButton _rgBtnAlignTR;
        private KryptonRibbonGroupButton _rgBtnAlignMR;
        private KryptonRibbonGroupButton _rgBtnAlignBR;
        private KryptonRibbonGroupSeparator kryptonRibbonGroupSeparator1;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple6;
        private KryptonRibbonGroup _rgBordersAndFill;
        private KryptonRibbonGroup _rgStyles;
        private KryptonRibbonGroupGallery _rgGalleryStyle;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple7;
        private KryptonRibbonGroupButton _rgBtnStyleEditor;
        private KryptonRibbonGroup _rgSelect;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple8;
        private KryptonRibbonGroupButton _rgBtnSelect;
        private KryptonRibbonGroupButton _rgBtnSelectAll;
        private KryptonRibbonGroupButton _rgBtnExpanSelection;
        private KryptonRibbonGroupButton _rgBtnRotate;
        private KryptonRibbonTab _rtInsert;
        private KryptonRibbonGroup _rgPage;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple9;
        private KryptonRibbonGroupButton _rgBtnNewPage;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple10;
        private KryptonRibbonGroupButton _rgBtnPageHeader;
        private KryptonRibbonGroupButton _rgBtnPageOverlay;
        private KryptonRibbonGroupButton _rgBtnPageFooter;
        private KryptonRibbonGroup _rgText;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple11;
        private KryptonRibbonGroupButton _rgBtnTextBox;
        private KryptonRibbonGroupButton _rgBtnAdvancedText;
        private KryptonRibbonGroupButton _rgBtnRichText;
        private KryptonRibbonGroup _rgIllustration;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple12;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple13;
        private KryptonRibbonGroupButton _rgBtnShape;
        private KryptonRibbonGroupButton _rgBtnZipCode;
        private KryptonRibbonGroupButton _rgBtnBarCode;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple14;
        private KryptonRibbonGroupButton _rgBtnChart;
        private KryptonRibbonGroupButton _rgBtnWidget;
        private KryptonRibbonGroupButton _rgBtnWinFormControl;
        private KryptonRibbonGroup _rgContainer;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple15;
        private KryptonRibbonGroupButton _rgBtnDataBand;
        private KryptonRibbonGroupButton _rgBtnGroupBand;
        private KryptonRibbonGroupButton _rgBtnBandContainer;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple16;
        private KryptonRibbonGroupButton _rgBtnSideBySide;
        private KryptonRibbonGroupButton _rgBtnCrossBand;
        private KryptonRibbonGroupSeparator kryptonRibbonGroupSeparator2;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple17;
        private KryptonRibbonGroupButton _rgBtnSubReport;
        private KryptonRibbonGroupButton _rgBtnContent;
        private KryptonRibbonGroupButton _rgBtnPivotTable;
        private KryptonRibbonGroupSeparator kryptonRibbonGroupSeparator3;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple18;
        private KryptonRibbonGroupButton _rgBtnHeader;
        private KryptonRibbonGroupButton _rgBtnDetail;
        private KryptonRibbonGroupButton _rgBtnFooter;
        private KryptonRibbonGroup _rgObsolete;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple19;
        private KryptonRibbonGroupButton _rgBtnGroupHeader;
        private KryptonRibbonGroupButton _rgBtnGroupFooter;
        private KryptonRibbonGroupButton _rgBtnPicture;
        private KryptonRibbonTab _rtLayout;
        private KryptonRibbonGroup _rgPageLayout;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple20;
        private KryptonRibbonGroupButton _rgBtnPageMargins;
        private KryptonRibbonGroupButton _rgBtnPageSize;
        private KryptonRibbonGroupButton _rgBtnPageOrientation;
        private KryptonRibbonGroup _rgArrangement;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple21;
        private KryptonRibbonGroupButton _rgBtnSizeToGrid;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple22;
        private KryptonRibbonGroupButton _rgBtnMoveForward;
        private KryptonRibbonGroupButton _rgBtnMoveBack;
        private KryptonRibbonGroupButton _rgBtnAlignObjects;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple23;
        private KryptonRibbonGroupButton _rgBtnSize;
        private KryptonRibbonTab _rtView;
        private KryptonRibbonGroup _rgShowHide;
        private KryptonRibbonGroup _rgZoomAndPan;
        private KryptonRibbonGroup kryptonRibbonGroup3;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple26;
        private KryptonRibbonGroupButton _rgBtnZoomIn;
        private KryptonRibbonGroupButton _rgBtnZoomOut;
        private KryptonRibbonGroupButton _rgBtnPan;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple27;
        private KryptonRibbonGroupButton _rgBtnZoomRegion;
        private KryptonRibbonGroupButton _rgBtnZoomDynamic;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple28;
        private KryptonRibbonGroupButton _rgBtnZoomActual;
        private KryptonRibbonGroupLines kryptonRibbonGroupLines7;
        private KryptonRibbonGroupButton _rgBtnFitToPageWidth;
        private KryptonRibbonGroupButton _rgBtnFitToWholePage;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple29;
        private KryptonRibbonGroupButton _rgBtnWindowProperties;
        private KryptonRibbonGroupButton _rgBtnWindowDocumentTree;
        private KryptonRibbonGroupButton _rgBtnWindowDataSource;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple30;
        private KryptonRibbonGroupButton _rgBtnWindowErrorList;
        private KryptonRibbonGroupButton _rgBtnZoom;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple31;
        private ButtonSpecAny _btnHelp;
        private KryptonContextMenuItem _contextMenuMainNew;
        private KryptonContextMenuItem _contextMenuMainOpen;
        private KryptonContextMenuItem _contextMenuMainSave;
        private KryptonContextMenuItem _contextMenuMainSaveAs;
        private KryptonContextMenuSeparator kryptonContextMenuSeparator1;
        private KryptonContextMenuItem _contextMenuMainSelectLanguage;
        private KryptonContextMenuP _contextMenuRotate;
        private KryptonContextMenuItems kryptonContextMenuItems1;
        private KryptonContextMenuItem _contextMenuItem0;
        private KryptonContextMenuItem _contextMenuItem90;
        private KryptonContextMenuItem _contextMenuItem180;
        private KryptonContextMenuItem _contextMenuItem270;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple32;
        private ImageList _imageListStyles;
        private ContextMenuStrip _contextMenuStripTextFill;
        private ContextMenuStrip _contextMenuStripFill;
        private KryptonContextMenu _moveForwardContextMenu;
        private KryptonContextMenu _moveBackContextMenu;
        private KryptonContextMenuItems kryptonContextMenuItems2;
        private KryptonContextMenuItem _moveForwardContextMenuItem;
        private KryptonContextMenuItem _bringToFrontContextMenuItem;
        private KryptonContextMenuItems kryptonContextMenuItems3;
        private KryptonContextMenuItem _moveBackContextMenuItem;
        private KryptonContextMenuItem _sendToBackContextMenuItem;
        private KryptonDockingManager _dockingManager;
        private KryptonRibbonGroupButton kryptonRibbonGroupButton3;
        private KryptonDockableWorkspace _dockableWorkspace;
        private RibbonBindingPanel _ribbonBindingPanel;
        private KryptonSplitContainer _splitContainerMain;
        private KryptonContextMenuItem kryptonContextMenuItem2;
        private ToolStripDropDownButton pageNumberStatusToolStripDropDownButton;
        private ToolStripDropDownButton unitStatusToolStripDropDownButton;
        private ToolStripStatusLabel textToolStripStatusLabel;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple33;
        private KryptonRibbonGroupCheckBox _showGridRibbonGroupCheckBox;
        private KryptonRibbonGroupCheckBox _snapToGridRibbonGroupCheckBox;
        private KryptonRibbonGroupCheckBox _showRulersRibbonGroupCheckBox;
        private KryptonRibbonGroupTriple kryptonRibbonGroupTriple34;
        private KryptonRibbonGroupCheckBox _showObjectBoundsRibbonGroupCheckBox;
        private KryptonRibbonGroupCheckBox _autoLayoutBandsRibbonGroupCheckBox;
        private GarteTo.Framework.Localization.LocalizationProvider lp;
        private ButtonSpecAppMenu _exitButtonSpecAppMenu;
        private ButtonSpecAppMenu _settingsButtonSpecAppMenu;
        private KryptonContextMenu _pageOrientationContextMenu;
        private KryptonContextMenuItems kryptonContextMenuItems4;
        private KryptonContextMenuItem _orientationPortraitContextMenuItem;
        private KryptonContextMenuItem _orientationLandscapeContextMenuItem;
        private KryptonContextMenu _pageSizeContextMenu;
        private KryptonContextMenuItems _pageSizeContextMenuItems;
        private KryptonContextMenuItem kryptonContextMenuItem1;
        private KryptonContextMenu _controlsResizeContextMenu;
        private KryptonContextMenuItems kryptonContextMenuItems5;
        private KryptonContextMenuItem _controlsSameWidthContextMenuItem;
        private KryptonContextMenuItem _controlsSameHeightContextMenuItem;
        private KryptonContextMenuItem _controlsSameSizeContextMenuItem;
        /// <summary>
        /// The hosted designer. The constructors dock it to fill its container, give it a ribbon
        /// page tab and subscribe to its SizeChanged event.
        /// </summary>
        private ReportDesigner.UnlicensedReportDesigner _reportDesigner;
        private KryptonContextMenu _bordersContextMenu;
        /// <summary>
        /// These three style menu items, the custom controls group, the localizer and the
        /// collections below are built by field initializers, so they already exist when the
        /// constructor body starts.
        /// </summary>
        private KryptonContextMenuItem _saveStyle = new KryptonContextMenuItem();
        private KryptonContextMenuItem _selectSameStyleStyle = new KryptonContextMenuItem();
        private KryptonContextMenuItem _useStyleOnlyStyle = new KryptonContextMenuItem();
        /// <summary>
        /// Not part of the generated layout: Initialize turns off its dialog box launcher, appends
        /// it to the Insert tab and registers its two text lines with _localizer.
        /// </summary>
        private KryptonRibbonGroup _customReportControls = new KryptonRibbonGroup();
        /// <summary>
        /// Shared between Initialize, which registers the custom group's captions, and the
        /// ContextTabManager created in the constructor.
        /// </summary>
        private ObjectLocalizer _localizer = new ObjectLocalizer();
        private List<string> _styles = new List<string>();
        /// <summary>
        /// Both maps are keyed by control Type, so each type can map to at most one button in each
        /// dictionary.
        /// </summary>
        private Dictionary<Type, KryptonRibbonGroupButton> _controlToButton = new Dictionary<Type, KryptonRibbonGroupButton>();
        private Dictionary<Type, KryptonRibbonGroupButton> _customControlToButton = new Dictionary<Type, KryptonRibbonGroupButton>();
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonDesignerForm" /> class.
        /// </summary>
        public RibbonDesignerForm()
        {
            // The lines below use _reportDesigner, _ribbon and the other control fields, which
            // have no initializer here, so component setup has to come first.
            InitializeComponent();
            _reportDesigner.Dock = DockStyle.Fill;
            
            // The ribbon page tab is attached before actions, QAT buttons and docking are set up,
            // so those steps see the designer in its final form.
            _reportDesigner.DesignerPageTab = new RibbonDesignerPageTab();

            // Each resize of the designer re-applies the background brush, so the background
            // follows the new size.
            _reportDesigner.SizeChanged+=new EventHandler(_reportDesigner_SizeChanged);

            InitializeActions();

            // QATButtons takes Designer, so it is built after the designer has been configured
            // above.
            _QATButtons = new QATButtons(Designer);

            // Initialize builds docking windows and ribbon buttons, and LoadSettings runs after
            // it, so settings are applied to controls that already exist.
            Initialize();
            LoadSettings();

            InitializeQAT();
            // This license check is the only step the public constructor has that the private one
            // lacks.
            _reportDesigner.DoValidateLicense();

            // The manager is not kept in a field. It is handed the designer, the ribbon and the
            // shared _localizer, which it uses to manage the context tabs.
            new ContextTabManager(_reportDesigner, _ribbon, _localizer);
            // Localization runs last, after Initialize and the ContextTabManager have both
            // received _localizer.
            Localize();
        }
        
        /// <summary>
        /// Runs the same steps in the same order as the public constructor, except that it does not
        /// call DoValidateLicense. The Type argument is not read.
        /// </summary>
        private RibbonDesignerForm(Type t)
        {
            InitializeComponent();
            _reportDesigner.Dock = DockStyle.Fill;

            _reportDesigner.DesignerPageTab = new RibbonDesignerPageTab();

            _reportDesigner.SizeChanged += new EventHandler(_reportDesigner_SizeChanged);

            InitializeActions();

            _QATButtons = new QATButtons(Designer);

            Initialize();
            LoadSettings();

            InitializeQAT();

            new ContextTabManager(_reportDesigner, _ribbon, _localizer);
            Localize();
        }

        /// <summary>
        /// Forwards every designer resize to SetDesignerBackgrounBrush.
        /// </summary>
        private void _reportDesigner_SizeChanged(object sender, EventArgs e)
        {
            SetDesignerBackgrounBrush();
        }

        /// <summary>
        /// Sets up docking windows, the page size view and the ribbon buttons. It then adds this
        /// form to the designer's tool list (the form implements IDesignerTool), sets the caption,
        /// wires the combo box and rotate menu tracking events, and adds the custom controls group
        /// to the Insert tab.
        /// </summary>
        private void Initialize()
        {
            InitializeDockWindows();
            InitializePageSizeView();

            InitializeRibbonButtons();

            // Adds this form to Designer.Tools. Designer must already be usable here, so this
            // depends on the constructor having configured _reportDesigner.
            Designer.Tools.Add(this);
            Text = FormCaption;

            // Each time the tracking index of the font name or size combo changes, or the rotate
            // menu's tracked item changes, the matching handler runs.
            _rgCbFontName.TrackingIndex += new EventHandler<TrackingIndexEventArgs>(_rgCbFontName_TrackingIndex);
            _rgCbFontSize.TrackingIndex += new EventHandler<TrackingIndexEventArgs>(_rgCbFontSize_TrackingIndex);
            _contextMenuRotate.TrackingMenuItem += new EventHandler<TrackingMenuItemEventArgs>(_contextMenuRotate_TrackingMenuItem);

            _customReportControls.DialogBoxLauncher = false;

            // The group is appended after the groups built during component setup, so it is the
            // last group on the Insert tab.
            _rtInsert.Groups.Add(_customReportControls);

            // Both lines are registered for localization under the "DesignerForm.RibbonUI" section
            // and "CustomControl" key. The defaults are "Custom Controls" and an empty second
            // line.
            _localizer.Add(_customReportControls, "DesignerForm.RibbonUI", "CustomControl", "TextLine1",
                "Custom Controls", true);
            _localizer.Add(_customReportControls, "DesignerForm.RibbonUI", "CustomControl", "TextLine2", "", true);
        }

        /// <summary>
        /// Undoes the pending preview and clears the field. The null check means calling it with no
        /// preview applied, or twice in a row, does nothing.
        /// </summary>
        private void ResetPreview()
        {
            if (_previewCommand != null)
            {
                _previewCommand.Undo();
                _previewCommand = null;
            }
        }

        /// <summary>
        /// Applies one property value to every selected control that has that property, and wraps
        /// all the changes in one CompositeCommand. In preview mode the command is only kept for
        /// ResetPreview to undo. Otherwise it goes into the designer's history and the document is
        /// flagged as changed.
        /// </summary>
        private void SetSelectionPropertyValue(PropertyDefinition propertyDefinition, bool previewMode)
        {
            // The old preview is undone before anything is read. Otherwise the oldValue captured
            // below would be the previewed value, and undoing the new command would restore the
            // preview instead of the real value.
            ResetPreview();

            // With no designer, no document or an empty selection, nothing is changed. Any earlier
            // preview has still been undone by this point.
            if ((Designer != null) && (Designer.Document != null) && (Designer.Selection.Selection.Count > 0))
            {
                CompositeCommand compositeCommand = new CompositeCommand();

                // Each item in the selection is treated as a ReportControl when it is read.
                foreach (ReportControl reportControl in Designer.Selection.Selection)
                {
                    // The descriptor is looked up by the control's runtime type and the property
                    // name, so mixed selections work. A control whose type lacks the property is
                    // skipped and adds no command.
                    PropertyDescriptor pd = GetPropertyDescriptor(reportControl.GetType(),
                                                                  propertyDefinition.PropertyName);
                    if (pd == null)
                        continue;

                    // The old value is read from the control itself, so undo restores each
                    // control's own value, even when selected controls started with different
                    // values.
                    object oldValue = pd.GetValue(reportControl);

                    pd.SetValue(reportControl, propertyDefinition.Value);
                    // The value is read back after setting it, so the command stores what the
                    // property actually holds, which may differ from the requested value if the
                    // setter adjusts it.
                    object newValue = pd.GetValue(reportControl);

                    // Arguments go in the order control, property name, new value, old value. For
                    // example, making three text boxes and one control without that property bold
                    // gives a composite of three commands.
                    compositeCommand.Commands.Add(new ChangePropertyCommand(reportControl, pd.Name, newValue, oldValue));
                }

                // If no selected control had the property, no command is stored and the view is
                // not refreshed.
                if (compositeCommand.Commands.Count > 0)
                {
                    if (previewMode)
                    {
                        // The values are already on the controls at this point. The command is
                        // only kept so the next call, or ResetPreview, can undo it.
                        _previewCommand = compositeCommand;

                        // The preview only asks for a view refresh and does not report a document
                        // change, since nothing has been recorded in the history.
                        Designer.UpdateView(new DesignerToolArgs { UpdateView = true });
                    }
                    else
                    {
                        // Committed changes go into the designer's command history, so the
                        // designer can undo them. The view update then marks the document as
                        // changed.
                        Designer.AddCommand(compositeCommand);
                        Designer.UpdateView(new DesignerToolArgs { DocumentChanged = true });
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload that wraps the name and value in a PropertyDefinition and delegates
        /// to the overload above.
        /// </summary>
        private void SetSelectionPropertyValue(string propertyName, object value, bool previewMode)
        {
            SetSelectionPropertyValue(new PropertyDefinition(propertyName, value), previewMode);
        }

        /// <summary>
        /// String-keyed collection of property descriptors. Each key can hold only one descriptor.
        /// </summary>
        private Dictionary<string, PropertyDescriptor> propertyDescriptors =
            new Dictionary<string, System.ComponentModel.PropertyDescriptor>();
    }
}
