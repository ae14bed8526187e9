/*
 * Hosts a report designer in a Windows Forms window and keeps its menus, toolbars, tool window,
 * error list and caption in step with the designer's state. Construction builds the controls and
 * hosts the expression editor on the expressions strip. It then lays out the toolbars, binds menu
 * items and buttons to the designer's named actions and fills the control palette. OnLoad then
 * restores user settings, localizes and fills the combo boxes. Afterwards the designer drives the
 * form through UpdateTool, whose flags choose which views to refresh. Edits typed into the font,
 * size, style and zoom boxes flow back to the designer through SetSelectionPropertyValue or its
 * Zoom property.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Utilities;
using GarteTo.Reporting.View;
using System.Text;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.QWhale.Editor;

namespace GarteTo.Reporting.Designer
{
    public partial class DesignerForm : Form, GarteTo.Reporting.DOM.Design.IDesignerTool,
        GarteTo.Framework.Localization.ILocalize
    {
        /// <summary>
        /// Builds the form in the order later steps depend on: the designer controls must exist
        /// before the editor is hosted and before Initialize binds actions and registers the form.
        /// The designer's DoValidateLicense call runs last.
        /// </summary>
        public DesignerForm()             
		{
            InitializeComponent();
            InitializeToolStripEditor();
            Initialize();
			reportDesigner.DoValidateLicense();
		}

        /// <summary>
        /// Turns the script editor into a one-line, gutterless box and hosts it on the expressions
        /// strip. The font is copied from the style combo so both boxes match.
        /// </summary>
        private void InitializeToolStripEditor()
        {
            bindingScriptToolStripTextBox.Gutter.Width = 0;
            bindingScriptToolStripTextBox.SingleLineMode = true;
            bindingScriptToolStripTextBox.BorderStyle = EditBorderStyle.FixedSingle;
            bindingScriptToolStripTextBox.Scrolling.ScrollBars = RichTextBoxScrollBars.None;
            bindingScriptToolStripTextBox.Font = styleNameToolStripComboBox.Font;
            bindingScriptToolStripTextBox.Size = new Size(250, 22);
            ToolStripControlHost textHost = new ToolStripControlHost(bindingScriptToolStripTextBox);
            expressionsToolStrip.SuspendLayout();
            // The editor is inserted before the strip's last item, so the strip must already hold
            // at least one item. Layout is suspended around the insert so the strip is arranged
            // only once.
            expressionsToolStrip.Items.Insert(expressionsToolStrip.Items.Count - 1, textHost);
            expressionsToolStrip.ResumeLayout();
        }

        /// <summary>
        /// Performs the same setup as the public constructor but makes no DoValidateLicense call;
        /// CreateUnlicenseDesignerForm reaches it.
        /// </summary>
        private DesignerForm( Type t )
		{
			InitializeComponent();
            InitializeToolStripEditor();
            Initialize();
		}

		internal static DesignerForm CreateUnlicenseDesignerForm()
		{
			return new DesignerForm( typeof( DesignerForm ) );
		}

		/// <summary>
		/// Size of the palette buttons. Changing it rebuilds the whole insert menu and palette so
		/// every button gets an image of the new size; setting the same value again does nothing.
		/// </summary>
		[DefaultValue( ToolButtonsDisplayMode.Small )]
		public ToolButtonsDisplayMode ToolButtonsDisplayMode
		{
			get{ return toolButtonsDisplayMode; }
			set
			{
				if( toolButtonsDisplayMode != value )
				{
					toolButtonsDisplayMode = value;
					PrepareInsertMenuAndTool();
				}
			}
		}

        /// <summary>
        /// Localized window title, looked up on every read so a language switch shows the next time
        /// the caption or a message box uses it; the third argument is the fallback text.
        /// </summary>
        private string FormCaption
        {
            get
            {
                return Language.CurrentLanguage.GetString(
                    "Reporting.Designer.DesignerForm", "ReportSharpShooterDesigner", "Report Sharp-Shooter Designer");
            }
        }

		/// <summary>
		/// Shows or hides the lower split pane holding the error list and keeps the menu check mark
		/// in step; the equality guard means repeated sets with the same value touch no controls.
		/// </summary>
		public bool ShowErrorList
		{
			get{ return showErrorList; }
			set
			{
				if( showErrorList != value )
				{
					showErrorList = value;
					horizontalSplitContainer.Panel2Collapsed = !value;
					designerErrorList.Visible = value;
					errorListToolStripMenuItem.Checked = value;
				}
			}
		}

		/// <summary>
		/// Unlike ShowErrorList there is no stored field: the getter reads the tab control's
		/// visibility, while the setter collapses the split container's second panel and sets the
		/// check mark.
		/// </summary>
		public bool ShowToolWindow
		{
			get{ return toolWindowTabControl.Visible; }
			set
			{
				verticalSplitContainer.Panel2Collapsed = !value;
				toolWindowToolStripMenuItem.Checked = value;
			}
		}

		public ReportDesigner Designer
		{
			get{ return reportDesigner; }
		}

		/// <summary>
		/// Static, so it applies to every designer form at once. When true, controls marked
		/// Obsolete are listed with the ordinary ones on the next PrepareInsertMenuAndTool run
		/// instead of in the Obsolete submenu and strip.
		/// </summary>
		public static bool IgnoreObsoleteWarning
        {
			get{ return ignoreObsoleteWarning; }
			set{ ignoreObsoleteWarning = value; }
		}

        #region DesignerTool
        /// <summary>
        /// Callback from the designer, where each flag in arg triggers one refresh in a fixed
        /// order: caption, then session setup, error list and style and lexer refresh, then
        /// selection views, tool items, and finally zoom and status. For example, an arg with only
        /// SelectionChange set refreshes the binding view and all tool items but not the zoom box.
        /// </summary>
        public void UpdateTool( DesignerToolArgs arg )
        {
            SetDesignerCaption();
            if( arg.Init )
            {
                DesignSessionInit();
            }
            if( arg.UpdateErrorList )
            {
                UpdateErroList();
            }
            // Style list and lexer are rebuilt only when the document itself is the selected
            // object.
            if( arg.DocumentChanged && Designer.Document != null
                && Designer.Selection.SelectedObject == Designer.Document)
            {
                DocumentPropertiesChanged();
            }
            if( arg.SelectionChange )
            {
                SelectionChanged();
            }
            if( arg.SelectionChange || arg.DocumentChanged )
            {
                SelectionOrDocumentChanged();
            }
            if( arg.UpdateView )
            {
                UpdateView();
            }
        }

        /// <summary>
        /// Explicit interface implementation, so status text can be set only through IDesignerTool,
        /// not as a public member of the form.
        /// </summary>
        void GarteTo.Reporting.DOM.Design.IDesignerTool.SetStatusText( string text )
        {
            textToolStripStatusLabel.Text = text;
        }
		#endregion

		#region EventHendlers
        /// <summary>
        /// Stacks the toolbars by hand below the menu: file/edit, view and report strips side by
        /// side in the first row, then the properties-edit and expressions strips each on its own
        /// row. Each row's y is the previous y plus a strip height, so the first row's height is
        /// taken from the report strip; with a 24-pixel menu and a 25-pixel report strip, the
        /// properties strip lands at y 49.
        /// </summary>
        private void InstallToToolStrip()
        {
            mainMenuStrip.Dock = DockStyle.Top;
            Size mainMenuStripSize = mainMenuStrip.Size;
            int toolStripH = mainMenuStripSize.Height;
            fileEditToolStrip.Location = new Point(0, toolStripH);
            int toolStripW = fileEditToolStrip.Size.Width;
            viewToolStrip.Location = new Point(toolStripW, toolStripH);
            toolStripW += viewToolStrip.Size.Width;
            reportToolStrip.Location = new Point(toolStripW, toolStripH);
            toolStripH += reportToolStrip.Size.Height; ;
            propertiesEditToolStrip.Location = new Point(0, toolStripH);
            toolStripH += propertiesEditToolStrip.Size.Height;
            expressionsToolStrip.Location = new Point(0, toolStripH);
        }

        /// <summary>
        /// Runs after construction, with settings loaded before localization and tool item setup.
        /// The Properties action gets two more handlers, so running it both reveals the tool window
        /// and selects the properties tab.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UserSettingsManager.LoadSettings(this);
            lp.Localize();
            InitToolItems();
            Designer.ActionByItem["Properties"].Execute += toolWindow_Show;
            Designer.ActionByItem["Properties"].Execute += DesignerForm_DocumentProperties_Execute;
        }

        /// <summary>
        /// Saves settings after the form has closed, pairing with the load in OnLoad.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            UserSettingsManager.SaveSettings(this);
        }

        /// <summary>
        /// Shared handler for language changes, localized-property changes and the SelectLanguage
        /// action; it refreshes only the property binding view.
        /// </summary>
        private void Localize(object sender, System.EventArgs e)
        {
            UpdatePropertyBindingView();
        }

        /// <summary>
        /// Registers the form as a designer tool, lays out the toolbars, subscribes to localization
        /// events and binds actions before the palette is built. The caption is set here only if a
        /// document is already loaded; otherwise UpdateTool sets it later. SelectLanguageExecute is
        /// called directly with null arguments to apply the language menu label once at start-up.
        /// </summary>
        private void Initialize()
        {
            Designer.Tools.Add(this);
            InstallToToolStrip();
            lp.CurrentLangugeChanged += Localize;
            lp.LocalizePropertiesChanged += Localize;
            InitActions();
            Designer.Tools.Add(this);
            if (Designer != null && Designer.Document != null)
                SetDesignerCaption();
            Designer.Load += Designer_Load;
            SelectLanguageExecute(null, null);
            PrepareInsertMenuAndTool();
        }

		private void SelectionChanged()
		{
            UpdatePropertyBindingView();
		}

		private void UpdateView()
		{
			UpdateZoomFactorView();
			UpdateStatus();
		}

		private void SelectionOrDocumentChanged()
		{
			UpdateToolItems();
		}

        /// <summary>
        /// Rebuilds the style list and gives the expression editor a lexer made by a ScriptParser
        /// over the current document in expression mode; with no document the previous lexer stays
        /// in place.
        /// </summary>
        private void DocumentPropertiesChanged()
        {
            InitStyleNameView();
            if (Designer.Document != null)
            {
                ScriptParser expressionParser = new ScriptParser(Designer.Document, 
                    ScriptParserType.Expression);
                bindingScriptToolStripTextBox.Lexer = expressionParser.CreateParser();
            }
        }

        /// <summary>
        /// The error list is shown exactly when the designer holds compiler results, whatever those
        /// results contain. Update then repaints the invalidated parts of the form at once instead
        /// of waiting for the message loop.
        /// </summary>
        private void UpdateErroList()
        {
            if (Designer.CompilerResults != null)
            {
                ShowErrorList = true;
            }
            else
            {
                ShowErrorList = false;
            }
            Update();
        }

		/// <summary>
		/// Enables the insert menu and both palettes only when a document is open, then adjusts the
		/// tool window to that document.
		/// </summary>
		private void DesignSessionInit()
		{
			insertToolStripMenuItem.Enabled = (Designer.Document != null);
			paleteToolStrip.Enabled = (Designer.Document != null);
            obsoleteToolStrip.Enabled = (Designer.Document != null);
			UpdateToolWindowVisible();
		}

        /// <summary>
        /// Ties each named designer action to its menu item and toolbar button, so the action
        /// drives enabling and execution. Names must match actions the designer defines, since
        /// Actions is indexed directly. Extra handlers follow: new, open and save also rerun
        /// Designer_Load to relocalize and rebuild the expression lexer for the resulting document.
        /// </summary>
        private void InitActions()
        {
            // Tool
            BindAction("SelectMode", selectToolStripMenuItem, selectToolToolStripButton);
            BindAction("PanMode", panToolStripMenuItem, panToolToolStripButton);
            BindAction("ZoomInMode", zoomInToolStripMenuItem, zoomInToolStripButton);
            BindAction("ZoomOutMode", zoomOutToolStripMenuItem, zoomOutToolStripButton);
            BindAction("WindowZoomMode", zoomToRectangleToolStripMenuItem, regionZoomToolStripButton);
            BindAction("DynamicZoomMode", dynamicZoomToolStripMenuItem, dynamicZoomToolStripButton);

            // File
            BindAction("NewDocument", newToolStripMenuItem, newToolStripButton);
            BindAction("Open", openToolStripMenuItem, openToolStripButton);
            BindAction("Save", saveToolStripMenuItem, saveToolStripButton);
            BindAction("SaveAs", saveAsToolStripMenuItem);

            // Edit
            BindAction("DeleteObjects", deleteObjectsToolStripMenuItem, deleteObjectsToolStripButton);

            // Page
            BindAction("AddPage", addPageToolStripMenuItem, addPageToolStripButton);
            BindAction("DeletePage", deletePageToolStripMenuItem, deletePageToolStripButton);

            // Properties
            BindAction("DocumentProperties", documentPropertiesToolStripMenuItem, documentPropertiesToolStripButton);
            BindAction("PageProperties", pagePropertiesToolStripMenuItem, pagePropertiesToolStripButton);

            // Clipboard
            BindAction("CutObjects", cutObjectsToolStripMenuItem, cutObjectsToolStripButton);
            BindAction("CopyObjects", copyObjectsToolStripMenuItem, copyObjectsToolStripButton);
            BindAction("PasteObjects", pasteObjectsToolStripMenuItem, pasteObjectsToolStripButton);

            // Zoom
            BindAction("CustomZoom", customZoomToolStripMenuItem);

            // Undo
            BindAction("Undo", undoToolStripMenuItem, undoToolStripButton);
            BindAction("Redo", redoToolStripMenuItem, redoToolStripButton);

            // Report
            BindAction("Preview", previewReportToolStripMenuItem, previewReportToolStripButton);
            BindAction("CheckScript", checkScriptToolStripMenuItem, checkScriptToolStripButton);

            // Format box
            BindAction("BringToFront", bringToFrontToolStripMenuItem, bringToFrontToolStripButton);
            BindAction("MoveForward", moveToForwardToolStripMenuItem, moveToForwardToolStripButton);
            BindAction("MoveBack", moveToBackToolStripMenuItem, moveToBackToolStripButton);
            BindAction("SendToBack", sendToBackToolStripMenuItem, sendToBackToolStripButton);

            // View
            BindAction("PageWidth", fitToPageWidthToolStripMenuItem, fitToPageWidthToolStripButton);
            BindAction("WholePage", fitWholePageToolStripMenuItem, fitWholePageToolStripButton);
            BindAction("ActualSize", actualSizeToolStripMenuItem, actualSizeToolStripButton);
            BindAction("ShowAlignForm", alignObjectsToolStripButton);
            BindAction("ShowGrid", showGridToolStripMenuItem, showGridToolStripButton);
            BindAction("SnapToGrid", snapToGridToolStripMenuItem, snapToGridToolStripButton);
            BindAction("ShowObjectBounds", showObjectsBoundsToolStripMenuItem, showObjectBoundsToolStripButton);
            BindAction("LayoutBands", layoutBandsToolStripMenuItem, layoutBandsToolStripButton);
            BindAction("SelectLanguage", selectLanguageToolStripMenuItem);
            BindAction("ShowRulers", showRulersToolStripMenuItem, showRulersToolStripButton);

            // About
            BindAction("About", aboutToolStripMenuItem);

            // Data source
            BindAction("DataSources", dataSourcesToolStripButton);

            // Event handlers
            Designer.Actions["SelectLanguage"].Execute
                += SelectLanguageExecute;
            Designer.Actions["DocumentProperties"].Execute
                += DesignerForm_DocumentProperties_Execute;
            Designer.Actions["PageProperties"].Execute
                += DesignerForm_DocumentProperties_Execute;
            Designer.Actions["NewDocument"].Execute
                += Designer_Load;
            Designer.Actions["Save"].Execute
                += Designer_Load;
            Designer.Actions["Open"].Execute
                += Designer_Load;
        }

        /// <summary>
        /// Binds every given control to the one action; controls is a params array, so an action
        /// may have only a menu item, only a button, or both.
        /// </summary>
        private void BindAction(string actionName, params object[] controls)
        {
            foreach (object control in controls)
            {
                Designer.Actions[actionName].BindControl(control);
            }
        }

		/// <summary>
		/// The data source tab is shown only for template documents. While removed from the tab
		/// control it is added to components so it is still disposed with the form. When brought
		/// back it is taken out of components first, and the Contains check keeps it from being
		/// added twice.
		/// </summary>
		private void UpdateToolWindowVisible()
		{
            if (Designer.Document != null)
            {
                toolWindowTabControl.Enabled = true;

                if (!Designer.Document.IsTemplate)
                {
                    toolWindowTabControl.TabPages.Remove(dataSourceTabPage);
                    components.Add(dataSourceTabPage);
                }
                else if (!toolWindowTabControl.TabPages.Contains(dataSourceTabPage))
                {
                    components.Remove(dataSourceTabPage);
                    toolWindowTabControl.TabPages.Add(dataSourceTabPage);
                }
            }
            else
                toolWindowTabControl.Enabled = false;

		    SetDesignerCaption();
		}

        /// <summary>
        /// Rebuilds the insert menu, palette strip and obsolete strip from scratch out of
        /// ReportControl.ControlTypes, so repeated calls after a mode or document change leave no
        /// duplicates. Each control type gets one menu item and one button, both tagged with the
        /// Type that the click handler later inserts.
        /// </summary>
        private void PrepareInsertMenuAndTool()
        {
            insertToolStripMenuItem.DropDownItems.Clear();
            paleteToolStrip.Items.Clear();
            obsoleteToolStrip.Items.Clear();
            insertToolStripMenuItem.Enabled = (Designer.Document != null);
            ToolStripMenuItem obsoleteInsertToolStripMenuItem = new ToolStripMenuItem();
            obsoleteInsertToolStripMenuItem.Text = Language.CurrentLanguage.GetString(
                "Reporting.Designer.ReportDesigner", "Obsolete", "Obsolete");
            obsoleteInsertToolStripMenuItem.Name = Language.CurrentLanguage.GetString(
                "Reporting.Designer.ReportDesigner", "Obsolete", "Obsolete");
            paleteToolStrip.Enabled = (Designer.Document != null);
            obsoleteToolStrip.Enabled = (Designer.Document != null);
            foreach( Type type in ReportControl.ControlTypes )
            {
                // Section subclasses are offered only for template documents, or when no document
                // is open.
                if (Designer.Document == null || Designer.Document.IsTemplate ||
                    !type.IsSubclassOf(typeof(Section)))
                {
                    string caption = Language.CurrentLanguage.GetString(
                        "Reporting.Controls", type.Name, type.Name);

                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Tag = type;
                    item.Text = caption;
                    item.ToolTipText = caption;
                    item.ImageTransparentColor = Color.Magenta;

                    // Types carrying ObsoleteAttribute, inherited ones included, go to the nested
                    // Obsolete submenu and the obsolete strip, with a handler that warns first.
                    // This holds unless IgnoreObsoleteWarning is set, in which case they are
                    // listed like any other control.
                    var attrs = type.GetCustomAttributes(typeof(ObsoleteAttribute), true);
                    if (attrs.Length > 0 && !IgnoreObsoleteWarning)
                    {
                        item.Click += insertObsoleteReportControl;
                        obsoleteInsertToolStripMenuItem.DropDownItems.Add(item);
                    }
                    else
                    {
                        item.Click += insertReportControl;
                        insertToolStripMenuItem.DropDownItems.Add(item);
                    }

                    ToolStripButton button = new ToolStripButton();
                    button.Tag = type;
                    button.ToolTipText = caption;
                    button.ImageTransparentColor = Color.Magenta;
                    button.Padding = new Padding(0, 0, 1, 0);
                    button.ImageScaling = ToolStripItemImageScaling.None;

                    if (attrs.Length > 0 && !IgnoreObsoleteWarning)
                    {
                        // The button tooltip gains a localized obsolete note keyed by the type
                        // name, with the attribute's own message as fallback text.
                        button.ToolTipText += ". " + Language.CurrentLanguage.GetString(
                            "Reporting.Obsolete", type.Name,
                            ((ObsoleteAttribute)attrs[0]).Message);
                        button.Click += insertObsoleteReportControl;
                        obsoleteToolStrip.Items.Add(button);
                    }
                    else
                    {
                        button.Click += insertReportControl;
                        paleteToolStrip.Items.Add(button);
                    }

                    // Menu items always use the small image; only palette buttons follow
                    // ToolButtonsDisplayMode.
                    item.Image = ToolboxImageAttribute.GetImage(type, ToolButtonsDisplayMode.Small);
                    button.Image = ToolboxImageAttribute.GetImage(type, ToolButtonsDisplayMode);
                }
            }

            // The Obsolete submenu and strip appear only when at least one obsolete type was
            // listed.
            if (obsoleteInsertToolStripMenuItem.DropDownItems.Count > 0)
            {
                insertToolStripMenuItem.DropDownItems.Add(obsoleteInsertToolStripMenuItem);
                obsoleteToolStrip.Visible = true;
            }
            else
                obsoleteToolStrip.Visible = false;
        }

        /// <summary>
        /// Called once from OnLoad: fills the preset lists, sets up the status bar, then shows
        /// values for the current selection.
        /// </summary>
        private void InitToolItems()
        {
            InitZoomFactorView();
            InitFontNameView();
            InitFontSizeView();
            InitStyleNameView();
            InitBorderView();
            InitTextFillView();
            InitBackFillView();
            InitMarginsView();
            InitTextFormatView();
            InitStatusBar();

            UpdateToolItems();

            UpdatePropertyBindingView();
            InitPropertyBindingView();
        }

        /// <summary>
        /// Refreshes every toolbar view from the current selection and document; UpdateTool calls
        /// it on any selection or document change.
        /// </summary>
        private void UpdateToolItems()
        {
            UpdateZoomFactorView();
            UpdateFontNameView();
            UpdateFontSizeView();
            UpdateStyleNameView();
            UpdateBorderView();
            UpdateFontBoldView();
            UpdateFontItalicView();
            UpdateFontUnderlineView();
            UpdateResetSettingsView();
            UpdateTextFormatView();
            UpdateNameView();
            UpdateDocumentStylesView();
            UpdateAlignView();
            UpdateMarginsView();
            UpdateBindingScriptView();
        }

        /// <summary>
        /// Appends " (Language)" when the localized menu text lacks that word, so the entry stays
        /// recognisable in any language; the IndexOf check stops the suffix from being added again
        /// on later calls.
        /// </summary>
        private void SelectLanguageExecute(object sender, EventArgs e)
        {
            Localize(sender, e);
            if (selectLanguageToolStripMenuItem.Text.IndexOf("Language") == -1)
                selectLanguageToolStripMenuItem.Text += " (Language)";
        }

		private void insertReportControl(object sender, System.EventArgs e)
		{
			InsertReportControl( sender );
		}

		/// <summary>
		/// The item's Tag holds the control Type set in PrepareInsertMenuAndTool; senders that are
		/// not tool strip items are ignored.
		/// </summary>
		private void InsertReportControl( object sender )
		{
			ToolStripItem item = sender as ToolStripItem;
			if( item != null )
			{
				Designer.InsertControl( (Type)item.Tag );
			}
		}

		/// <summary>
		/// The warning is shown on every obsolete insert until MessageForm.Show returns true;
		/// againShow then stays false for the life of the form. The control is inserted whatever
		/// the answer.
		/// </summary>
		private void insertObsoleteReportControl( object sender, System.EventArgs e )
		{
			if( againShow )
			{
                string obsolete = Language.CurrentLanguage.GetString(
                    "Reporting.Designer.DesignerForm", "ElementsPaletteObsolete.", "Elements of this palette are obsolete.");
                againShow = !MessageForm.Show( obsolete, FormCaption );
			}
			InsertReportControl( sender );
		}

		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Closing is cancelled when CheckSaveDocument returns false.
		/// </summary>
		private void NewDesignerForm_FormClosing( object sender, System.Windows.Forms.FormClosingEventArgs e )
		{
			e.Cancel = !Designer.CheckSaveDocument();
		}

		private void errorListMenuItem_Click( object sender, System.EventArgs e )
		{
			ShowErrorList = !ShowErrorList;
		}

		private void toolWindow_Show( object sender, System.EventArgs e )
		{
			ShowToolWindow = true;
		}

		private void toolWindow_Click(object sender, System.EventArgs e)
		{
			ShowToolWindow = !ShowToolWindow;
		}

		private void DesignerForm_DocumentProperties_Execute( object sender, System.EventArgs e )
		{
			toolWindowTabControl.SelectedTab = propertiesTabPage;
		}

        void Designer_Load(object sender, System.EventArgs e)
        {
            lp.Localize();
            if (Designer.Document != null)
            {
                ScriptParser expressionParser = new ScriptParser(Designer.Document, ScriptParserType.Expression);
                bindingScriptToolStripTextBox.Lexer = expressionParser.CreateParser(); 
            }
        }

		/// <summary>
		/// Clears the check marks in the icon size context menu; every item there must be a
		/// ToolStripMenuItem, or the foreach cast throws.
		/// </summary>
		private void DeselectAll()
		{
			foreach( ToolStripMenuItem item in contextMenuStrip1.Items )
				item.Checked = false;
		}

		/// <summary>
		/// The three icon size handlers leave exactly one size checked, then rebuild the palette
		/// through the ToolButtonsDisplayMode setter.
		/// </summary>
		private void smallIconToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DeselectAll();
			smallIconsToolStripMenuItem.Checked = true;
			ToolButtonsDisplayMode = ToolButtonsDisplayMode.Small;
		}

		private void mediumIconToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DeselectAll();
			mediumIconsToolStripMenuItem.Checked = true;
			ToolButtonsDisplayMode = ToolButtonsDisplayMode.Medium;
		}

		private void largeIconToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DeselectAll();
			largeIconsToolStripMenuItem.Checked = true;
			ToolButtonsDisplayMode = ToolButtonsDisplayMode.Large;
		}
        #endregion

		#region update view
		/// <summary>
		/// Title is "document name - localized caption", or only the caption when no document is
		/// open.
		/// </summary>
		protected virtual void SetDesignerCaption()
		{
            Text = (Designer.Document != null ? Designer.Document.Name + " - " : "") + FormCaption;
		}

		#region ZoomFactor
		/// <summary>
		/// Preset zoom choices shown as text with a percent sign, such as "150%"; SetNewZoomFactor
		/// parses that same form.
		/// </summary>
		private void InitZoomFactorView()
		{
			int[] zoomFactorList = { 25, 50, 75, 100, 125, 150, 200, 300, 500 };
			foreach( int zoom in zoomFactorList )
				zoomFactorToolStripComboBox.Items.Add( zoom.ToString() + "%" );
		}

		private void UpdateZoomFactorView()
		{
			zoomFactorToolStripComboBox.Enabled = (Designer.Document != null);
			// Scale is a fraction, so 1.25 shows as "125%"; Math.Round keeps whole percents.
			zoomFactorToolStripComboBox.Text = Math.Round( Designer.Zoom.Scale * 100 ).ToString( "0" ) + "%";
		}

		private void zoomFactorToolStripComboBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			SetNewZoomFactor();
		}

		/// <summary>
		/// Leaving the box without confirming discards typed text by showing the current zoom
		/// again.
		/// </summary>
		private void zoomFactorToolStripComboBox_Leave( object sender, EventArgs e )
		{
			UpdateZoomFactorView();
		}
		
		private void zoomFactorToolStripComboBox_KeyDown( object sender, KeyEventArgs e )
		{
			if( e.KeyData == Keys.Enter)
			{
				e.Handled = true;
				SetNewZoomFactor();
			}
		}

		/// <summary>
		/// Accepts text with or without a trailing percent sign, so " 150% " becomes 150 and a
		/// scale of 1.5. Text that is not a positive integer shows a message and leaves the zoom
		/// unchanged, while the box keeps the text until it loses focus.
		/// </summary>
		private void SetNewZoomFactor()
		{
			string txt = zoomFactorToolStripComboBox.Text.Trim();
			if( txt.EndsWith( "%" ) )
				txt = txt.Remove( txt.Length - 1 );

			int value = 0;
			if( !int.TryParse( txt, out value ) || value <= 0 )
			{
                string message = Language.CurrentLanguage.GetString(
                    "Reporting.Designer.DesignerForm", "NotValidMeasurementMessage", "This measurement is not valid.");
                MessageBox.Show(message, FormCaption, 
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				return;
			}
			Designer.Zoom = new Zoom( value / 100.0 );
		}
		#endregion

		#region FontName
		/// <summary>
		/// Lists installed font families by name and sorts them; SetNewFontName checks typed names
		/// against this list to spot fonts that are not installed.
		/// </summary>
		private void InitFontNameView()
		{
			fontNameToolStripComboBox.Items.Clear();
			foreach( FontFamily family in FontFamily.Families )
				fontNameToolStripComboBox.Items.Add( family.GetName(0) );
			fontNameToolStripComboBox.Sorted = true;
		}

		/// <summary>
		/// Shows the FamilyName of the Font of all selected objects as one merged value; the box is
		/// disabled when the merged value IsEmpty.
		/// </summary>
		private void UpdateFontNameView()
		{
			ReportDesigner.MergablePropertyValue descriptor
				= Designer.GetSelectionMergablePropertyValue( String.Empty, "Font", 
				typeof( FontDescriptor ), "FamilyName", typeof( string ) );


			fontNameToolStripComboBox.Text = descriptor.Value.ToString();
			fontNameToolStripComboBox.Enabled = !descriptor.IsEmpty;
		}
		
		/// <summary>
		/// Empty text restores the shown value. A name not in the installed list needs
		/// confirmation, and Cancel restores the view; the check compares strings exactly, so
		/// "arial" counts as missing when the list has "Arial". For each selected object, the
		/// delegate returns a new FontDescriptor copy with the family changed, or the old value
		/// itself when the family already matches.
		/// </summary>
		private void SetNewFontName()
		{
			string name = fontNameToolStripComboBox.Text.Trim();
			if( name.Length == 0 )
			{
				UpdateFontNameView();
				return;
			}
			if( !fontNameToolStripComboBox.Items.Contains( name ) )
			{
                string message = Language.CurrentLanguage.GetString(
                    "Reporting.Designer.DesignerForm", "FontIsNotInstaled", "The '{0}' font is not installed in the system. Still want to use it?", new object[] { name } );
                if (MessageBox.Show(message, FormCaption, MessageBoxButtons.OKCancel,
					MessageBoxIcon.Question) == DialogResult.Cancel)
				{
					UpdateFontNameView();
					return;
				}
			}
			Designer.SetSelectionPropertyValue("Font",  typeof( FontDescriptor ), 
				delegate( object oldValue, object newValue )
				{
					if( ((FontDescriptor)oldValue).FamilyName != (string)newValue )
					{
						FontDescriptor fd = new FontDescriptor( (FontDescriptor)oldValue );
						fd.FamilyName = (string)newValue;
						return fd;
					}
					return oldValue;
				}, name );
		}

		private void fontNameToolStripComboBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			SetNewFontName();
		}

		private void fontNameToolStripComboBox_KeyDown( object sender, KeyEventArgs e )
		{
			if( e.KeyData == Keys.Enter )
			{
				e.Handled = true;
				SetNewFontName();
			}
		}

		private void fontNameToolStripComboBox_Leave( object sender, EventArgs e )
		{
			UpdateFontNameView();
		}
		#endregion

		#region FontSize
		/// <summary>
		/// Preset point sizes stored as integers; SetNewFontSize parses the box text as a double,
		/// so typed values such as 10.5 are accepted too.
		/// </summary>
		private void InitFontSizeView()
		{
			fontSizeToolStripComboBox.Items.Clear();
			fontSizeToolStripComboBox.Items.AddRange( new object[]
				{
					8,9,10,11,12,14,16,18,20,22,24,26,28,36,48,72
				} );
		}

		private void UpdateFontSizeView()
		{
			ReportDesigner.MergablePropertyValue sizeValue 
				= Designer.GetSelectionMergablePropertyValue( "", "Font", typeof( FontDescriptor ), "Size",
				typeof( double ) );
			fontSizeToolStripComboBox.Text = sizeValue.Value.ToString();
			fontSizeToolStripComboBox.Enabled = !sizeValue.IsEmpty;
		}

		/// <summary>
		/// Parsing follows the current culture, so the decimal separator comes from system
		/// settings. A failed parse shows a message and restores the shown size. As with fonts, the
		/// delegate builds a new descriptor only when the size differs.
		/// </summary>
		private void SetNewFontSize()
		{
			double fontSize = 0.0;
			if( !double.TryParse( fontSizeToolStripComboBox.Text, out fontSize ) )
			{
                string msg = Language.CurrentLanguage.GetString(
                    "Reporting.Designer.DesignerForm", "WrongNumberSpecifiedMassage", "The wrong number is specified.");
				MessageBox.Show( msg, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				UpdateFontSizeView();
				return;
			}

			Designer.SetSelectionPropertyValue("Font",  typeof( FontDescriptor ), 
				delegate( object oldValue, object newValue )
				{
					if( ((FontDescriptor)oldValue).Size != (double)newValue )
					{
						FontDescriptor fd = new FontDescriptor( (FontDescriptor)oldValue );
						fd.Size = (double)newValue;
						return fd;
					}
					return oldValue;
				}, fontSize );
		}

		private void fontSizeToolStripComboBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			SetNewFontSize();
		}

		private void fontSizeToolStripComboBox_KeyDown( object sender, KeyEventArgs e )
		{
			if( e.KeyData == Keys.Enter)
			{
				e.Handled = true;
				SetNewFontSize();
			}
		}

		private void fontSizeToolStripComboBox_Leave( object sender, EventArgs e )
		{
			UpdateFontSizeView();
		}
		#endregion

		#region StyleName
		/// <summary>
		/// Collects the document's style names, then adds named styles from the master report's
		/// sub-report template when a slot manager exists. Template styles with empty or
		/// already-listed names are skipped. "None" is appended last, and with no document the list
		/// stays empty.
		/// </summary>
		private void InitStyleNameView()
		{
			styleNameToolStripComboBox.Items.Clear();
			if( Designer.Document != null )
			{
				foreach( Style newStyle in Designer.Document.StyleSheet.Styles )
				{
					styleNameToolStripComboBox.Items.Add( newStyle.Name );
				}
				if( Designer.reportSlot != null && Designer.reportSlot.Manager != null )
				{
					Document subReportTemplate =
						Designer.reportSlot.Manager.GetSubReportTemplate( Designer.Document.MasterReport );
					if( subReportTemplate != null && subReportTemplate.StyleSheet != null )
						foreach( Style newStyle in subReportTemplate.StyleSheet.Styles )
						{
							if( newStyle.Name.Length > 0 && 
								!styleNameToolStripComboBox.Items.Contains( newStyle.Name ) )
								styleNameToolStripComboBox.Items.Add( newStyle.Name );
						}
				}

				styleNameToolStripComboBox.Items.Add( "None" );
			}
		}

		/// <summary>
		/// Shows the merged StyleName of the selection; the box is disabled when the merged value
		/// IsEmpty.
		/// </summary>
		private void UpdateStyleNameView()
		{
			ReportDesigner.MergablePropertyValue descriptor 
				= Designer.GetSelectionMergablePropertyValue( "", "StyleName", typeof( string ) );

			styleNameToolStripComboBox.Text = descriptor.Value.ToString();
			styleNameToolStripComboBox.Enabled = !descriptor.IsEmpty;
		}

		private void UpdateDocumentStylesView()
		{
			documentStylesToolStripButton.Enabled = ( Designer.Document != null );
		}

		/// <summary>
		/// Edits the style sheet in a modal dialog and needs an open document. On OK, an undoable
		/// ChangePropertyCommand records the new and old sheets; the old one is read before the
		/// assignment that follows. The style list is then rebuilt and the designer notified with
		/// DocumentChanged. Cancel leaves the document untouched.
		/// </summary>
		private void ShowDocumentStyles()
		{
			using( StyleSheetEditorForm form = new StyleSheetEditorForm( Designer.Document.StyleSheet, Designer ) )
				if( form.ShowDialog() == DialogResult.OK )
				{
					Designer.AddCommand( new GarteTo.Reporting.CommandModel.ChangePropertyCommand(
						Designer.Document, "StyleSheet", form.StyleSheet, Designer.Document.StyleSheet ) );
					Designer.Document.StyleSheet =  form.StyleSheet;
					InitStyleNameView();

					DesignerToolArgs arg = new DesignerToolArgs();
					arg.DocumentChanged = true;
					Designer.UpdateView( arg );
				}
		}

		/// <summary>
		/// Empty or whitespace text restores the shown value. Any other trimmed name is set on
		/// every selected object as typed, without being checked against the list.
		/// </summary>
		private void SetNewStyleName()
		{
			string name = styleNameToolStripComboBox.Text.Trim();

			if( String.IsNullOrEmpty(name) )
			{
				UpdateStyleNameView();
				return;
			}

			Designer.SetSelectionPropertyValue("StyleName", typeof( string ),
				delegate( object oldValue, object newValue ) { return newValue; }, name );
		}
		#endregion
		#endregion
	}
}
