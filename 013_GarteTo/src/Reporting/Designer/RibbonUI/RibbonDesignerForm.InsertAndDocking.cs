/*
 * Links the designer form's ribbon, status bar and docking windows to the report designer. On
 * Load, the form localizes itself, initializes the view and builds the Insert ribbon. That step
 * maps known report control types to fixed designer buttons and generates small buttons for any
 * other type. Designer change notifications arrive through UpdateTool, which calls the Update*View
 * methods to bring button states, checks and status texts in line with the selection and document.
 * Four dockable tool pages are built once and laid out by ResetDockWindows. The dock layout,
 * palette theme and QAT are saved to the per-user registry on close and read back by LoadSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using ComponentFactory.Krypton.Toolkit;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.View;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.CommandModel;
using ComponentFactory.Krypton.Navigator;
using GarteTo.Framework.Windows.Forms;
using ComponentFactory.Krypton.Docking;
using ComponentFactory.Krypton.Workspace;
using GarteTo.Reporting.Designer.RibbonUI;
using GarteTo.Reporting.DOM.Olap;
using System.Reflection;
using GarteTo.Framework.Drawing;
using System.Text;
using Microsoft.Win32;
using System.ComponentModel;
using GarteTo.Reporting.Designer.RibbonUI.Forms;
using System.Xml.Serialization;
using RibbonResource = GarteTo.Reporting.Designer.RibbonUI.RibbonResources;

using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer.RibbonUI
{
	public partial class RibbonDesignerForm : KryptonForm, IDesignerTool
	{
		/// <summary>
		/// The launcher only opens the styles dialog while a document is open; with no document the
		/// click does nothing.
		/// </summary>
		private void _rgStyles_DialogBoxLauncherClick(object sender, EventArgs e)
		{
			if (Designer.Document != null)
				ShowDocumentStyles();
		}

		/// <summary>
		/// Static, so one value is shared by every instance of the form; when true, obsolete
		/// control types are wired to the plain insert handler and no warning is shown.
		/// </summary>
		static private bool ignoreObsoleteWarning = false;

		public static bool IgnoreObsoleteWarning
		{
			get { return RibbonDesignerForm.ignoreObsoleteWarning; }
			set { RibbonDesignerForm.ignoreObsoleteWarning = value; }
		}


		// 1. Insert report control.
		void PrepareInsertMenuAndTool()
		{
			// Clearing the generated group and its map first lets the method be called repeatedly
			// without appending a second button for each unmapped type.
			_customReportControls.Items.Clear();
			_customControlToButton.Clear();

			// The fixed type-to-button map must be filled before the loop, because the loop uses
			// it to choose between reusing a designer button and generating a new one.
			AssociateControlAndButtons();

			foreach (Type type in ReportControl.ControlTypes)
			{
				// The caption is looked up under the type's name in the "Reporting.Controls"
				// section, and the type name itself is the fallback text.
				string ind = Language.CurrentLanguage.GetString("Reporting.Controls", type.Name, type.Name);

				KryptonRibbonGroupButton btn;
				if (_controlToButton.TryGetValue(type, out btn))
				{
					btn.Tag = type;
					btn.TextLine1 = ind; 
					// A repeat call (the constructor's localization, then Load) hooks the click once.
					btn.Click -= insertObsoleteReportControl;
					btn.Click -= insertReportControl;
					btn.ToolTipBody = ind;

					// With inherit set to true, a type whose base class is marked obsolete also
					// gets the warning handler.
					Object[] attributes = type.GetCustomAttributes(typeof(ObsoleteAttribute), true);

					if (attributes.Length > 0 && !IgnoreObsoleteWarning)
						btn.Click += insertObsoleteReportControl;
					else
						btn.Click += insertReportControl;
				}
				else
				{
					// All generated buttons go into a single KryptonRibbonGroupLines created
					// lazily at index 0; UpdateInsertView relies on that layout to decide
					// visibility.
					if (_customReportControls.Items.Count == 0)
						_customReportControls.Items.Add(new KryptonRibbonGroupLines());

					btn = new KryptonRibbonGroupButton();
					((KryptonRibbonGroupLines)_customReportControls.Items[0]).Items.Add(btn);
					// Dictionary.Add throws if ControlTypes lists the same type twice; the Clear
					// above keeps repeated calls from colliding with earlier entries.
					_customControlToButton.Add(type, btn);

					btn.Tag = type;
					btn.TextLine1 = ind;
					btn.ToolTipBody = ind;

					// If the type carries a ToolboxBitmapAttribute, its image is used; otherwise
					// the default attribute supplies the image for the type.
					Object[] attributes = type.GetCustomAttributes(typeof(ToolboxBitmapAttribute), true);

					if (attributes.Length > 0 && !IgnoreObsoleteWarning)
						btn.ImageSmall = ((ToolboxBitmapAttribute)attributes[0]).GetImage(type);
					else
						btn.ImageSmall = ToolboxBitmapAttribute.Default.GetImage(type);

					// Generated buttons only ever get the plain insert handler; their types are
					// not checked for ObsoleteAttribute.
					btn.Click += insertReportControl;
				}
			}

			// Runs last, so the new buttons pick up the correct visibility and enabled state
			// immediately.
			UpdateInsertView();
		}


		// 3.1. Insert report control.
		void UpdateInsertView()
		{
			// The custom group is shown only when the lines container exists and holds at least
			// one button; when every control type has a designer button, the group stays hidden.
			this._customReportControls.Visible = _customReportControls.Items.Count != 0
				&& ((KryptonRibbonGroupLines)_customReportControls.Items[0]).Items.Count > 0;

			// If a type is in neither map, TryGetValue leaves btn null and the type is skipped;
			// every other insert button is enabled only while a document is open.
			foreach (Type type in ReportControl.ControlTypes)
			{
				KryptonRibbonGroupButton btn;
				if (!_controlToButton.TryGetValue(type, out btn))
					_customControlToButton.TryGetValue(type, out btn);

				if (btn != null)
					btn.Enabled = Designer.Document != null;
			}
		}


		private void AssociateControlAndButtons()
		{
			// Cleared first because Add throws on duplicate keys and this method runs on every
			// PrepareInsertMenuAndTool call.
			this._controlToButton.Clear();

			// Qualified because System.Windows.Forms, which also defines a TextBox, is imported
			// alongside the report DOM namespace.
			_controlToButton.Add(typeof(GarteTo.Reporting.DOM.TextBox),			_rgBtnTextBox);
			_controlToButton.Add(typeof(AdvancedText),		_rgBtnAdvancedText);
			_controlToButton.Add(typeof(Picture),			_rgBtnPicture);
			_controlToButton.Add(typeof(Shape),				_rgBtnShape);
			_controlToButton.Add(typeof(ZipCode),			_rgBtnZipCode);
			_controlToButton.Add(typeof(BarCode),			_rgBtnBarCode);
			_controlToButton.Add(typeof(RichText),			_rgBtnRichText);
			_controlToButton.Add(typeof(WinFormsControl),	_rgBtnWinFormControl);
			_controlToButton.Add(typeof(ChartControl),		_rgBtnChart);
			_controlToButton.Add(typeof(Widget),			_rgBtnWidget);

			_controlToButton.Add(typeof(PageHeader),		_rgBtnPageHeader);
			_controlToButton.Add(typeof(DataBand),			_rgBtnDataBand);
			_controlToButton.Add(typeof(BandContainer),		_rgBtnBandContainer);
			_controlToButton.Add(typeof(Header),			_rgBtnHeader);
			_controlToButton.Add(typeof(Detail),			_rgBtnDetail);
			_controlToButton.Add(typeof(GroupBand),			_rgBtnGroupBand);
			_controlToButton.Add(typeof(SideBySide),		_rgBtnSideBySide);
			_controlToButton.Add(typeof(SubReport),			_rgBtnSubReport);
			
			_controlToButton.Add(typeof(Content),			_rgBtnContent);
			_controlToButton.Add(typeof(Footer),			_rgBtnFooter);
			_controlToButton.Add(typeof(PageFooter),		_rgBtnPageFooter);
			_controlToButton.Add(typeof(PageOverlay),		_rgBtnPageOverlay);

			_controlToButton.Add(typeof(CrossBand),			_rgBtnCrossBand);
			_controlToButton.Add(typeof(PivotTable),		_rgBtnPivotTable);

			_controlToButton.Add(typeof(GroupHeader),		_rgBtnGroupHeader);
			_controlToButton.Add(typeof(GroupFooter),		_rgBtnGroupFooter);
		}





		private void insertReportControl(object sender, EventArgs e)
		{
			InsertReportControl(sender);
		}

		private void insertObsoleteReportControl(object sender, EventArgs e)
		{
			// The warning shows until MessageForm.Show returns true, which sets againShow to false
			// for later clicks; the insert goes ahead whether or not the message is shown.
			if (againShow)
			{
				string msg = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "ElementsPaletteObsolete.", "Elements of this palette are obsolete.");
				againShow = !MessageForm.Show(msg, FormCaption);
			}

			InsertReportControl(sender);
		}

		private void InsertReportControl(object sender)
		{
			// The clicked button's Tag holds the control Type assigned in
			// PrepareInsertMenuAndTool; a sender that is not a ribbon button is ignored.
			KryptonRibbonGroupButton button = sender as KryptonRibbonGroupButton;
			if (button != null)
				Designer.InsertControl((Type)button.Tag);
		}




		private void kryptonRibbonGroupButton3_Click(object sender, EventArgs e)
		{
			// The dialog is seeded with the document's unit and the margins merged across the
			// current selection, and the new margins are applied only when the user confirms with
			// OK.
			MarginsEditorForm form = new MarginsEditorForm();

			form.Unit = Designer.Document.MetricUnit;
			form.Margins = (Margins)Designer.GetSelectionMergablePropertyValue(new Margins(), "Margins", typeof(Margins)).Value;

			if (form.ShowDialog() == DialogResult.OK)
				SetNewMargins(form.Margins);
		}

		void UpdateMarginsView()
		{
			// The margins button is enabled only when the selection yields a non-empty merged
			// Margins value.
			kryptonRibbonGroupButton3.Enabled = !Designer.GetSelectionMergablePropertyValue(null, "Margins", typeof(Margins)).IsEmpty;
		}

		void SetNewMargins(Margins margins)
		{
			// Writes the value to every selected element through the designer rather than to a
			// single object.
			Designer.SetSelectionPropertyValue("Margins", typeof(Margins), margins);
		}


		void InitializeStatusBar()
		{
			// The drop-down shows page numbers starting at 1 while Designer.PageNumber starts at
			// 0: with PageNumber 0 it shows 1, and entering 3 sets PageNumber to 2; without a
			// document it shows 1 of 1.
			ToolStripDropDownFormControl<PageNumberControl> control = new ToolStripDropDownFormControl<PageNumberControl>();

			control.InitControl += (sender, e) =>
				{
					e.Control.Maximum = Designer.Document != null ? Designer.Document.Pages.Count : 1;
					e.Control.PageNumber = Designer.Document != null ? Designer.PageNumber + 1 : 1;
				};
			
			control.EnterControl += (sender, e) =>
				{
					Designer.PageNumber = e.Control.PageNumber - 1;
				};

			pageNumberStatusToolStripDropDownButton.DropDown = control;


			// Registered with the form's components container, alongside the designer's metric
			// unit menu below.
			components.Add(control);

			unitStatusToolStripDropDownButton.DropDown = Designer.MetricUnitMenu;
			components.Add(Designer.MetricUnitMenu);
		}



		void SetNewZoom(int zoom)
		{
			// The percentage becomes a factor, so 150 gives 1.5; the view and tools are then
			// refreshed so rulers and buttons reflect the new zoom.
			Designer.Zoom = new Zoom(zoom / 100d);
			Designer.UpdateView();
			Designer.UpdateTools();
		}

		void UpdateStatus()
		{
			bool hasDocument = Designer.Document != null;

			// Hidden and blank for templates or with no document; with PageNumber 0 and five pages
			// the text reads "Page 1 of 5" under the default pattern.
			pageNumberStatusToolStripDropDownButton.Text = (hasDocument && !Designer.Document.IsTemplate) ? Language.CurrentLanguage.GetString("Reporting.CommonStrings", "PageNumPattern", "Page {0} of {1}", (Designer.PageNumber + 1).ToString(), Designer.Document.Pages.Count.ToString()) : "";
			pageNumberStatusToolStripDropDownButton.Visible = (hasDocument && !Designer.Document.IsTemplate);

			unitStatusToolStripDropDownButton.Text = (hasDocument) ? Language.CurrentLanguage.GetString("Reporting.CommonStrings", "UnitsPattern", "Units = {0}", Designer.Document.MetricUnit.ToString()) : "";

			// The whole status strip, including the unit drop-down, is disabled while no document
			// is open.
			_statusStrip.Enabled = hasDocument;
		}


		void InitializeDockWindows()
		{
			// The order matters: first the central workspace is managed, then Panel2 becomes the
			// host for docking edges, then floating windows are owned by this form; only after
			// that are the pages created and placed by ResetDockWindows.
			_dockingWorkspace = _dockingManager.ManageWorkspace(_dockableWorkspace);
			_dockingManager.ManageControl(_splitContainerMain.Panel2, _dockingWorkspace);
			_dockingManager.ManageFloating(this);


			// Each page's UniqueName is how ShowDockWindow finds it later. Clearing
			// DockingAllowWorkspace keeps the page out of the central workspace. The English texts
			// are defaults that the localization binding replaces.
			_pagePropertyGrid = new KryptonPage();
			DesignerPropertyGrid propertiesGrid = new DesignerPropertyGrid();
			_pagePropertyGrid.Text = "Properties";
			_pagePropertyGrid.TextTitle = "Properties";
			_pagePropertyGrid.TextDescription = "Properties";
			_pagePropertyGrid.ImageSmall = RibbonResource.WindowsProperties16;
			_pagePropertyGrid.UniqueName = "_pagePropertyGrid";
			propertiesGrid.Dock = DockStyle.Fill;
			propertiesGrid.Designer = _reportDesigner;
			_pagePropertyGrid.Controls.Add(propertiesGrid);
			_pagePropertyGrid.ClearFlags(KryptonPageFlags.DockingAllowWorkspace);
			// One resource key drives the Text, TextTitle and TextDescription properties, so all
			// three always show the same localized caption.
			lp.SetLocalization(_pagePropertyGrid, new LocalizationBindCollection(lp, new LocalizationBind[] { new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextProperties", "Text", "Properties"), new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextProperties", "TextTitle", "Properties"),  new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextProperties", "TextDescription", "Properties") }));


			_pageDocumentTree = new KryptonPage();
			_pageDocumentTree.Text = "Document Tree";
			_pageDocumentTree.TextTitle = "Document Tree";
			_pageDocumentTree.TextDescription = "Document Tree";
			_pageDocumentTree.ImageSmall = RibbonResource.WindowsDocumentTree16;
			_pageDocumentTree.UniqueName = "_pageDocumentTree";
			DesignerDocumentTree documentTree = new DesignerDocumentTree();
			documentTree.Dock = DockStyle.Fill;
			documentTree.Designer = _reportDesigner;
			_pageDocumentTree.Controls.Add(documentTree);
			_pageDocumentTree.ClearFlags(KryptonPageFlags.DockingAllowWorkspace);
			lp.SetLocalization(_pageDocumentTree, new LocalizationBindCollection(lp, new LocalizationBind[] { new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDocumentTree", "Text", "DocumentTree"), new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDocumentTree", "TextTitle", "DocumentTree"),  new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDocumentTree", "TextDescription", "DocumentTree") }));


			_pageDataSources = new KryptonPage();
			_pageDataSources.Text = "Data Sources";
			_pageDataSources.TextTitle = "Data Sources";
			_pageDataSources.TextDescription = "Data Sources";
			_pageDataSources.ImageSmall = RibbonResource.WindowsDatasSource16;
			_pageDataSources.UniqueName = "_pageDataSources";
			DesignerDataSourcesTree datasourcesTree = new DesignerDataSourcesTree();
			datasourcesTree.Dock = DockStyle.Fill;
			datasourcesTree.Designer = _reportDesigner;
			_pageDataSources.Controls.Add(datasourcesTree);
			_pageDataSources.ClearFlags(KryptonPageFlags.DockingAllowWorkspace);
			lp.SetLocalization(_pageDataSources, new LocalizationBindCollection(lp, new LocalizationBind[] { new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDataSources", "Text", "DataSources"), new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDataSources", "TextTitle", "DataSources"),  new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDataSources", "TextDescription", "DataSources") }));


			_pageErrorList = new KryptonPage();
			_pageErrorList.Text = "Error List";
			_pageErrorList.TextTitle = "Error List";
			_pageErrorList.TextDescription = "Error List";
			_pageErrorList.ImageSmall = RibbonResource.WindowsErrorList16;
			_pageErrorList.UniqueName = "_pageErrorList";
			DesignerErrorList errorList = new DesignerErrorList();
			errorList.Dock = DockStyle.Fill;
			errorList.Designer = _reportDesigner;
			_pageErrorList.Controls.Add(errorList);
			_pageErrorList.ClearFlags(KryptonPageFlags.DockingAllowWorkspace);
			lp.SetLocalization(_pageErrorList, new LocalizationBindCollection(lp, new LocalizationBind[] { new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextErrorList", "Text", "ErrorList"), new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextErrorList", "TextTitle", "ErrorList"),  new LocalizationBind("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextErrorList", "TextDescription", "ErrorList") }));


			ResetDockWindows();
		}

		void ResetDockWindows()
		{
			// Clears the current layout, then restores the default: three pages docked together on
			// the right and the error list auto-hidden at the bottom; the same page objects are
			// reused.
			_dockingManager.RemoveAllPages(false);
			_dockingManager.AddDockspace("Control", DockingEdge.Right, new KryptonPage[] { _pagePropertyGrid, _pageDataSources, _pageDocumentTree } );
			_dockingManager.AddAutoHiddenGroup("Control", DockingEdge.Bottom, new KryptonPage[] { _pageErrorList });
		}





		private void _rgBtnWindowProperties_Click(object sender, EventArgs e)
		{
			ShowDockWindow(_pagePropertyGrid);
		}

		private void _rgBtnWindowDocumentTree_Click(object sender, EventArgs e)
		{
			ShowDockWindow(_pageDocumentTree);
		}

		private void _rgBtnWindowDataSource_Click(object sender, EventArgs e)
		{
			ShowDockWindow(_pageDataSources);
		}

		private void _rgBtnWindowErrorList_Click(object sender, EventArgs e)
		{
			ShowDockWindow(_pageErrorList);
		}

		private void ShowDockWindow(KryptonPage page)
		{
			// A page the user has closed is shown again before it is located, because
			// FindPageLocation needs it to be in the layout.
			if (!_dockingManager.IsPageShowing(page))
				_dockingManager.ShowPage(page);

			DockingLocation dockingLocation = _dockingManager.FindPageLocation(page.UniqueName);
			switch (dockingLocation)
			{
				case DockingLocation.Docked:

					KryptonDockingDockspace dockspace = _dockingManager.FindPageElement(page.UniqueName) as KryptonDockingDockspace;
					dockspace.SelectPage(page.UniqueName);
					break;
				case DockingLocation.Floating:

					KryptonDockingFloatspace floatspace = _dockingManager.FindPageElement(page.UniqueName) as KryptonDockingFloatspace;
					floatspace.SelectPage(page.UniqueName);
					break;
				case DockingLocation.AutoHidden:

					// An auto-hidden page is not visible just because it is shown, so the edge's
					// slide panel is asked to slide it out.
					KryptonDockingAutoHiddenGroup group = _dockingManager.FindPageElement(page.UniqueName) as KryptonDockingAutoHiddenGroup;

					KryptonDockingEdgeAutoHidden edge = _dockingManager.FindDockingEdgeAutoHidden(page.UniqueName);

					Type edgeType = typeof(KryptonDockingEdgeAutoHidden);
					// Reflection reads the edge's non-public _slidePanel field by name; if the
					// value is not a slide panel, the slide-out is skipped.
					FieldInfo fieldInfo = edgeType.GetField("_slidePanel", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
					KryptonAutoHiddenSlidePanel panel = fieldInfo.GetValue(edge) as KryptonAutoHiddenSlidePanel;

					if (panel != null)
						panel.SlideOut(page, group.AutoHiddenGroupControl, true);

					break;
			}

			// Focus comes last so the page receives it after it is selected or slid out.
			page.Focus();
		}




		void SaveSettings()
		{
			RegistryKey key = Application.UserAppDataRegistry;
			if (key != null)
			{
				RegistryKey subKey = key.CreateSubKey("DesignerFormSettings");
				if (subKey != null)
				{
					// The docking config bytes are decoded as Unicode to store them as a registry
					// string; LoadSettings encodes them back with the same encoding to get the
					// original bytes.
					string config = Encoding.Unicode.GetString(_dockingManager.SaveConfigToArray(Encoding.Unicode));
					subKey.SetValue("DockedWindows", config);
					// The theme is stored as its enum name so that LoadSettings can turn it back
					// with Enum.Parse.
					subKey.SetValue("Theme", _kryptonManager.GlobalPaletteMode.ToString());

					subKey.SetValue("QAT", _QATButtons.SaveSettins());
				}
			}
		}

		void LoadSettings()
		{
			RegistryKey key = Application.UserAppDataRegistry;
			if (key != null)
			{
				RegistryKey subKey = key.OpenSubKey("DesignerFormSettings");
				if (subKey != null)
				{
					// Enum.Parse throws if the stored name is not a PaletteModeManager member.
					string theme = (string)subKey.GetValue("Theme");
					if (!String.IsNullOrEmpty(theme))
					{
						PaletteModeManager manager = (PaletteModeManager)Enum.Parse(typeof(PaletteModeManager), theme);
						_kryptonManager.GlobalPaletteMode = manager;
					}

					string config = (string)subKey.GetValue("DockedWindows");
					if (!String.IsNullOrEmpty(config))
						_dockingManager.LoadConfigFromArray(Encoding.Unicode.GetBytes(config));
					
					string qat = (string)subKey.GetValue("QAT");
					// The QAT value is passed on even when the registry has none, in which case it
					// is null.
					_QATButtons.LoadSettings(qat);
				}
			}

			// Ruler and background settings are applied whether or not any saved settings were
			// found.
			SetRulerStyle();
			SetDesignerBackgrounBrush();
		}




		/// <summary>
		/// Any selection or document change refreshes every dependent view; a document change also
		/// rebuilds the style name list and the caption. The error list is handled separately,
		/// driven by its own flag.
		/// </summary>
		public void UpdateTool(DesignerToolArgs arg)
		{
			if (arg.UpdateErrorList)
				UpdateErroList();

			if (arg.SelectionChange || arg.DocumentChanged)
			{
				UpdateFontNameView();
				UpdateFontSizeView();
				UpdateFontBoldView();
				UpdateFontItalicView();
				UpdateFontUnderlineView();

				UpdateContentAlignView();
				UpdateAngle();

				UpdateDocumentStylesView();
				UpdateStyleNameView();

				UpdateMarginsView();

				UpdateStatus();

				UpdatePageOrientationView();
				UpdatePageSizeView();

				UpdateResizeControls();

				// Size-to-grid needs an open document and a non-empty selection whose main item is
				// not a Page.
				_rgBtnSizeToGrid.Enabled = Designer != null && Designer.Document != null && !Designer.Selection.IsEmpty && !(Designer.Selection.Main is Page);

				_rgBtnNewPage.Enabled = Designer != null && Designer.Document != null;
			}

			if (arg.DocumentChanged)
			{
				InitializeStyleNameView();
				SetDesignerCaption();
			}
		}

		void UpdateErroList()
		{
			// Any non-null compiler results bring the error list page forward.
			if (Designer.CompilerResults != null)
				ShowDockWindow(_pageErrorList);
		}




		#region IDesignerTool Members

		public void SetStatusText(string text)
		{
			textToolStripStatusLabel.Text = text;
		}

		#endregion





		private void RibbonDesignerForm_Load(object sender, EventArgs e)
		{
			// Localization runs first so that the captions read in PrepareInsertMenuAndTool and
			// InitializeView are already translated.
			lp.Localize();

			InitializeView();
			PrepareInsertMenuAndTool();
		}

		private void RibbonDesignerForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is cancelled when CheckSaveDocument returns false.
			e.Cancel = !Designer.CheckSaveDocument();

			if (!e.Cancel)
			{
				SaveSettings();

				// The global palette is reset only after SaveSettings, so the saved theme is the
				// user's choice and not ProfessionalSystem.
				_kryptonManager.GlobalPaletteMode = PaletteModeManager.ProfessionalSystem;
			}
		}



		private void UpdatePageOrientationView()
		{
			if (Designer != null && Designer.CurrentPage != null)
			{
				_rgBtnPageOrientation.Enabled = true;

				// Any orientation other than these two leaves both menu checks as they were.
				switch (Designer.CurrentPage.Orientation)
				{
					case PageOrientation.Portrait:
						_orientationPortraitContextMenuItem.Checked = true;
						_orientationLandscapeContextMenuItem.Checked = false;
						break;
					case PageOrientation.Landscape:
						_orientationPortraitContextMenuItem.Checked = false;
						_orientationLandscapeContextMenuItem.Checked = true;
						break;
				}
			}
			else
				_rgBtnPageOrientation.Enabled = false;
		}

		void SetNewPageOrientation(PageOrientation orientation)
		{
			if (Designer != null && Designer.CurrentPage != null)
			{
				// The command records the new and the old orientation before the assignment;
				// reading Orientation afterwards would capture the new value twice.
				ChangePropertyCommand command = new ChangePropertyCommand(Designer.CurrentPage, "Orientation", orientation, Designer.CurrentPage.Orientation);
				Designer.AddCommand(command);
				Designer.CurrentPage.Orientation = orientation;

				Designer.UpdateView();
			}
		}

		private void _orientationPortraitContextMenuItem_Click(object sender, EventArgs e)
		{
			if (Designer != null && Designer.CurrentPage != null)
			{
				// Choosing the orientation that is already set adds no command.
				if (Designer.CurrentPage.Orientation != PageOrientation.Portrait)
					SetNewPageOrientation(PageOrientation.Portrait);
			}
		}

		private void _orientationLandscapeContextMenuItem_Click(object sender, EventArgs e)
		{
			if (Designer != null && Designer.CurrentPage != null)
			{
				if (Designer.CurrentPage.Orientation != PageOrientation.Landscape)
					SetNewPageOrientation(PageOrientation.Landscape);
			}
		}




		void InitializePageSizeView()
		{
			Unit unit;
			if (Designer != null && Designer.Document != null)
				unit = Designer.Document.MetricUnit;
			else
				unit = Unit.Centimeter;

			// The list is rebuilt from scratch, with one item per PaperKind value, each tagged
			// with its enum value.
			_pageSizeContextMenuItems.Items.Clear();
			foreach (PaperKind e in Enum.GetValues(typeof(PaperKind)))
			{
				KryptonContextMenuItem item = new KryptonContextMenuItem();
				string name = Enum.GetName(typeof(PaperKind), e);
				item.Text = Language.CurrentLanguage.GetString("Reporting.Enums", name, name);
				item.Image = RibbonResources.BlankImage32;
				item.Tag = e;
				item.CheckOnClick = true;

				// Custom has no fixed size, so its item shows no dimensions.
				if (e != PaperKind.Custom)
				{
					Vector size = Page.GetPageSize(e);
					// Sizes are converted from the internal unit into the document's unit; a width
					// of 21 and height of 29.7 with ShortName "cm" give "21 cm x 29.7 cm".
					item.ExtraText = String.Format("{0} {2} x {1} {2}",
						Unit.Convert(size.Width, Unit.InternalUnit, unit),
						Unit.Convert(size.Height, Unit.InternalUnit, unit),
						unit.ShortName);
				}

				item.Click += paperKindContextMenuItem_Click;
				_pageSizeContextMenuItems.Items.Add(item);
			}
		}

		void paperKindContextMenuItem_Click(object sender, EventArgs e)
		{
			KryptonContextMenuItem item = sender as KryptonContextMenuItem;
			// The Tag check ignores items that do not carry a PaperKind, so only items built in
			// InitializePageSizeView act.
			if (item != null && item.Tag is PaperKind)
			{
				if ((PaperKind)item.Tag == PaperKind.Custom)
				{
					using (CustomPaperSizeForm form = new CustomPaperSizeForm())
					{
						form.Unit = Designer.Document.MetricUnit;
						Vector size = Designer.CurrentPage.CustomSize;
						// The dialog starts from the page's own custom size when its length is
						// non-zero, and otherwise from the standard size of the page's current
						// paper kind.
						form.CustomSize = size.Length != 0 ? Designer.CurrentPage.CustomSize : Page.GetPageSize(Designer.CurrentPage.PaperKind);


						// When the dialog is cancelled, the page is left unchanged; standard kinds
						// below are applied directly with Vector.Empty as their custom size.
						if (form.ShowDialog(this) == DialogResult.OK)
							SetNewPageSize(PaperKind.Custom, form.CustomSize);
					}
				}
				else
					SetNewPageSize((PaperKind)item.Tag, Vector.Empty);
			}
		}
	}
}
