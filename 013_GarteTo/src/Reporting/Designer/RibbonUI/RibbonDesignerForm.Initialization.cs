/*
 * Connects the ribbon controls of the report designer form to the designer's actions, its
 * selection and its document. Tracking events from the font combos, the fill buttons and the
 * rotate menu give a live preview: they pass a preview flag, and the resulting composite command
 * is kept in _previewCommand instead of being added to the designer's history. Clicks and
 * committed changes go through Designer.AddCommand or Designer.SetSelectionPropertyValue.
 * InitializeRibbonButtons, InitializeActions and InitializeView build and bind controls through
 * the Designer property, so the designer must already exist when they run. Localize re-reads every
 * user-visible string after the language changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Docking;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.Designer.RibbonUI.ActionBinds;
using GarteTo.Reporting.Designer.RibbonUI.ContextTabs;
using GarteTo.Reporting.Designer.RibbonUI.Controls;
using GarteTo.Reporting.Designer.RibbonUI.Localization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Windows.Forms;
using Action = GarteTo.Reporting.Windows.Forms.Action;

namespace GarteTo.Reporting.Designer.RibbonUI
{
    /// <summary>
    /// Представляет форму дизайнера отчетов, использующую Ribbon для управления.
    /// </summary>
    public partial class RibbonDesignerForm : KryptonForm, IDesignerTool
    {
        /// <summary>
        /// Changes one member of a compound property, such as Font.Size, on every selected control,
        /// and wraps the changes in one composite command. The controls themselves are changed in
        /// both modes. In preview mode the command is only stored and a redraw is requested.
        /// Otherwise it is added to the designer's history and the document is marked changed.
        /// </summary>
        protected void SetSubPropertyValue(string propertyName, string subPropertyName, 
            object value, bool previewMode)
        {
            // Runs before anything else, so a preview built by an earlier tracking event is
            // dropped before a new one is made.
            ResetPreview();
            if (Designer != null && Designer.Document != null && Designer.Selection.Selection.Count > 0)
            {
                CompositeCommand compositeCommand = new CompositeCommand();
 
                foreach (ReportControl control in Designer.Selection.Selection)
                {
                    // Descriptors are looked up per control type because a selection can mix
                    // report control types.
                    PropertyDescriptor propDescriptor = GetPropertyDescriptor(control.GetType(), propertyName);
                    PropertyDescriptor subPropDescriptor = GetSubPropertyDescriptor(control.GetType(), propertyName, subPropertyName);
                    // Controls whose type lacks the property or the sub-property are skipped
                    // rather than failing the whole change.
                    if (propDescriptor == null || subPropDescriptor == null)
                        continue;

                    object oldValue = propDescriptor.GetValue(control);
                    // The sub-property is set on a copy, so oldValue keeps the untouched instance
                    // that the command needs for undo.
                    object newValue = CopyObjectHelper.CopyObject(oldValue);
                    subPropDescriptor.SetValue(newValue, value);
                    // The whole property is assigned back to the control, so the control's own
                    // setter runs instead of an in-place change to the shared object.
                    propDescriptor.SetValue(control, newValue);
                    // Reads the value back so the command records what the control actually holds
                    // after its setter ran.
                    newValue = propDescriptor.GetValue(control);

                    // For example, with two selected controls and Font.Size set to 12, each
                    // control gets a copy of its own font value with Size 12, and the composite
                    // ends up with two ChangePropertyCommand entries.
                    compositeCommand.Commands.Add(new ChangePropertyCommand(control, propDescriptor.Name, newValue, oldValue));
                }

                // When no selected control has the property, nothing is stored or redrawn.
                if (compositeCommand.Commands.Count > 0)
                {
                    if (previewMode)
                    {
                        _previewCommand = compositeCommand;
                        Designer.UpdateView(new DesignerToolArgs() { UpdateView = true });
                    }
                    else
                    {
                        Designer.AddCommand(compositeCommand);
                        Designer.UpdateView(new DesignerToolArgs() { DocumentChanged = true });
                    }
                }
            }
        }

        // Кэш для таблицы свойств
        private PropertyDescriptor GetPropertyDescriptor(Type type, string propertyName)
        {
            // The cache key is the short type name joined to the property name, for example
            // "TextBox.Font". A failed lookup stores null under its key as well, so a missing
            // property is not searched for again. Only browsable properties are considered, and
            // the name match is case-sensitive.
            string key = string.Format("{0}.{1}", type.Name, propertyName);
            PropertyDescriptor descriptor;
            if (!propertyDescriptors.TryGetValue(key, out descriptor))
            {
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(type, new Attribute[] { BrowsableAttribute.Yes });
                descriptor = props.Find(propertyName, false);
                propertyDescriptors.Add(key, descriptor);
            }
            return descriptor;
        }

        private PropertyDescriptor GetSubPropertyDescriptor(Type type, string propertyName, string subPropertyName)
        {
            // Resolves the parent property first, then looks the sub-property up on the parent's
            // declared type: for "Font" and "FamilyName" the second lookup runs against the Font
            // property's type. The result is null when either step fails.
            PropertyDescriptor propDescriptor = GetPropertyDescriptor(type, propertyName);
            if (propDescriptor != null)
            {
                propDescriptor = GetPropertyDescriptor(propDescriptor.PropertyType, subPropertyName);
            }
            return propDescriptor;
        }

        private void _rgCbFontName_TrackingIndex(object sender, TrackingIndexEventArgs e)
        {
            // An index of -1 means no list item is under tracking, so the preview is dropped
            // instead of applied.
            if (e.Index == -1)
            {
                ResetPreview();
            }
            else
            {
                // The combo items are the family-name strings filled in by InitializeFontNameView,
                // so the string itself is previewed as FamilyName.
                SetSubPropertyValue("Font", "FamilyName", _rgCbFontName.Items[e.Index], true);
            }
        }

        private void _rgCbFontSize_TrackingIndex(object sender, TrackingIndexEventArgs e)
        {
            if (e.Index == -1)
            {
                ResetPreview();
            }
            else
            {
                // Previews the font size under the pointer for the whole selection, using the same
                // preview path as the font name.
                SetSubPropertyValue("Font", "Size", _rgCbFontSize.Items[e.Index], true);
            }
        }

        private void _fillRibbonGroupButton_TrackingFill(object sender, TrackingFillEventArgs e)
        {
            // An empty fill ends the preview, and this handler also requests an explicit redraw.
            if (Fill.IsNullOrEmpty(e.Fill))
            {
                ResetPreview();
                Designer.UpdateView(new DesignerToolArgs() { UpdateView = true });
            }
            else
            {
                // Previews the tracked fill on the Fill property through the form's own
                // SetSelectionPropertyValue with the preview flag set.
                SetSelectionPropertyValue("Fill", e.Fill, true);
            }
        }

        private void _textFillRibbonGroupClasterTextButton_TrackingFill(object sender, TrackingFillEventArgs e)
        {
            // Same handling as the Fill button, but applied to the text fill property.
            if (Fill.IsNullOrEmpty(e.Fill))
            {
                ResetPreview();
                Designer.UpdateView(new DesignerToolArgs() { UpdateView = true });
            }
            else
            {
                SetSelectionPropertyValue("TextFill", e.Fill, true);
            }
        }

        private void _contextMenuRotate_TrackingMenuItem(object sender, TrackingMenuItemEventArgs e)
        {
            // A null menu item means tracking left the menu, so the preview is discarded and the
            // view redrawn.
            if (e.MenuItem == null)
            {
                ResetPreview();
                Designer.UpdateView(new DesignerToolArgs() { UpdateView = true });
            }
            else
            {
                // The three known items map to 90, 180 and 270 degrees, and any other item
                // previews an angle of 0.
                int angle = 0;
                if (e.MenuItem == _contextMenuItem90)
                    angle = 90;
                else if (e.MenuItem == _contextMenuItem180)
                    angle = 180;
                else if (e.MenuItem == _contextMenuItem270)
                    angle = 270;
                SetSelectionPropertyValue("Angle", angle, true);
            }
        }

        /// <summary>
        /// Creates the custom Border, Fill and text-fill ribbon buttons, registers their
        /// localizable texts, attaches the preview and commit handlers, and puts the zoom slider
        /// into the status strip.
        /// </summary>
        private void InitializeRibbonButtons()
        {
            // Set before the Add calls below, which give no section of their own.
            _localizer.DefaultSectionName = "Reporting.Designer.RibbonUI.RibbonDesignerForm";

            _borderRibbonGroupButton = new BorderKryptonRibbonGroupButton(Designer, _localizer);
            
            _localizer.Add(_borderRibbonGroupButton, "Appearance.Border", "TextLine1", "Border");
            // The second text line is registered with an empty default, so the button shows a
            // single line unless a translation gives one.
            _localizer.Add(_borderRibbonGroupButton, "Appearance.Border", "TextLine2", "");
            _localizer.Add(_borderRibbonGroupButton, "Appearance.Border", "ToolTipBody", "Border");

            _fillRibbonGroupButton = new FillKryptonRibbonGroupButton(Designer, _localizer);

            _localizer.Add(_fillRibbonGroupButton, "Appearance.Fill", "TextLine1", "Fill");
            _localizer.Add(_fillRibbonGroupButton, "Appearance.Fill", "TextLine2", "");
            _localizer.Add(_fillRibbonGroupButton, "Appearance.Fill", "ToolTipBody", "Fill");

            _fillRibbonGroupButton.FillPropertyName = "Fill";
            _fillRibbonGroupButton.ImageLarge = RibbonResources.BorderFill32;
            _fillRibbonGroupButton.ImageSmall = RibbonResources.BorderFill16;
            _fillRibbonGroupButton.TrackingFill += _fillRibbonGroupButton_TrackingFill;
            _fillRibbonGroupButton.Click += _fillRibbonGroupButton_Click;

            // Both buttons are inserted at index 0. Border goes in first and Fill is then placed
            // in front of it, so the group starts with Fill and then Border.
            kryptonRibbonGroupTriple32.Items.Insert(0, _borderRibbonGroupButton);
            kryptonRibbonGroupTriple32.Items.Insert(0, _fillRibbonGroupButton);

            // The text-fill button gets no localizer in its constructor. It is localized through
            // its own Localize call in Localize and through the entries added below.
            _textFillRibbonGroupClasterTextButton = new FillKryptonRibbonGroupClusterButton(Designer);

            _localizer.Add(_textFillRibbonGroupClasterTextButton, "Appearance.TextFill", "TextLine1", "Fill");
            _localizer.Add(_textFillRibbonGroupClasterTextButton, "Appearance.TextFill", "TextLine2", "");
            _localizer.Add(_textFillRibbonGroupClasterTextButton, "Appearance.TextFill", "ToolTipBody", "Fill");

            _textFillRibbonGroupClasterTextButton.FillPropertyName = "TextFill";
            _textFillRibbonGroupClasterTextButton.ImageSmall = RibbonResources.FontTextColor16;
            _textFillRibbonGroupClasterTextButton.TrackingFill += _textFillRibbonGroupClasterTextButton_TrackingFill;
            _textFillRibbonGroupClasterTextButton.Click += _textFillRibbonGroupClasterTextButton_Click;

            // Unlike the Border and Fill buttons, this one is appended to the end of its cluster.
            kryptonRibbonGroupCluster3.Items.Add(_textFillRibbonGroupClasterTextButton);

            _zoomSlider = new ZoomSlider(Designer);
            // A ToolStripControlHost is needed because the status strip holds only ToolStrip
            // items. The separator added first sets the slider apart from the items already in the
            // strip.
            ToolStripControlHost _zoomSliderHost = new ToolStripControlHost(_zoomSlider);
            _statusStrip.Items.Add(new ToolStripSeparator());
            _statusStrip.Items.Add(_zoomSliderHost);
        }

        private void _textFillRibbonGroupClasterTextButton_Click(object sender, EventArgs e)
        {
            // Ends any tracking preview before the chosen text fill is committed through the
            // designer, so the preview and the real change do not overlap.
            ResetPreview();
            Designer.SetSelectionPropertyValue("TextFill", typeof(Fill), _textFillRibbonGroupClasterTextButton.SelectedFill);
        }

        private void _fillRibbonGroupButton_Click(object sender, EventArgs e)
        {
            // Commits the fill chosen in the button as a real change to the selection's Fill
            // property, after the preview is reset.
            ResetPreview();
            Designer.SetSelectionPropertyValue("Fill", typeof(Fill), _fillRibbonGroupButton.SelectedFill);
        }

        private void InitializeQAT()
        {
            // Every button held in _QATButtons is added to the ribbon's quick access toolbar, in
            // the order its Buttons dictionary enumerates them.
            foreach (KryptonRibbonQATButton button in _QATButtons.Buttons.Values)
                _ribbon.QATButtons.Add(button);
        }

        public ReportDesigner Designer
        {
            // Most methods in this form use this value without a null check.
            get { return _reportDesigner; }
        }

        private string FormCaption
        {
            get
            {
                // Localized caption with an English fallback when the current language has no
                // entry.
                return Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", 
                                                          "ReportSharpShooterDesigner",
                                                          "Report Sharp-Shooter Designer");
            }
        }

        private void InitializeView()
        {
            // выбираем "главную" закладку
            if (_ribbon.SelectedTab != _rtHome)
                _ribbon.SelectedTab = _rtHome;

            // Fills the font-name, font-size and style-name lists after the Home tab is selected.
            // The status bar is set up last.
            InitializeFontNameView();
            InitializeFontSizeView();
            InitializeStyleNameView();

            InitializeStatusBar();
        }

        /// <summary>
        /// Binds designer actions to ribbon buttons, context-menu items and check boxes, and adds
        /// the form's own actions for showing the dock windows and working with styles.
        /// </summary>
        private void InitializeActions()
        {
            // Every name passed to BindAction must exist in Designer.Actions or
            // Designer.ActionByItem, because the action found is used without a null check.
            BindAction("SelectMode", RibbonResources.SelectionSelect16, null, _rgBtnSelect);
            BindAction("PanMode", RibbonResources.ZoomPan16, null, _rgBtnPan);
            BindAction("ZoomInMode", RibbonResources.ZoomZoomIn16, null, _rgBtnZoomIn);
            BindAction("ZoomOutMode", RibbonResources.ZoomZoomOut16, null, _rgBtnZoomOut);
            BindAction("WindowZoomMode", RibbonResources.ZoomRegionZoom16, null, _rgBtnZoomRegion);
            BindAction("DynamicZoomMode", RibbonResources.ZoomZoomDynamic16, null, _rgBtnZoomDynamic);
            BindAction("NewDocument", RibbonResources.DocumentNew32, null, _contextMenuMainNew);
            BindAction("Open", RibbonResources.DocumentOpen32, null, _contextMenuMainOpen);
            BindAction("Save", RibbonResources.DocumentSave32, null, _contextMenuMainSave);
            BindAction("SaveAs", RibbonResources.DocumentSaveAs32, null, _contextMenuMainSaveAs);
            BindAction("DeleteObjects", RibbonResources.ClipboardDelete16, null, _rgBtnDelete);
            // New Page is not bound to an action; its click handler runs the AddPage action
            // directly when that action exists.
            _rgBtnNewPage.Click += _rgBtnNewPage_Click;
            BindAction("CutObjects", RibbonResources.ClipboardCut16, null, _rgBtnCut);
            BindAction("CopyObjects", RibbonResources.ClipboardCopy16, null, _rgBtnCopy);
            BindAction("PasteObjects", null, RibbonResources.ClipboardPaste32, _rgBtnPaste);
            BindAction("BringToFront", RibbonResources.LayoutBringToFront16, null, _bringToFrontContextMenuItem);
            // MoveForward and MoveBack each bind two controls. The ribbon button gets both images,
            // and the context-menu item gets the 32-pixel image because BindAction prefers the
            // large one for menu items.
            BindAction("MoveForward", RibbonResources.LayoutMoveForward16, 
                       RibbonResources.LayoutMoveForward32, _rgBtnMoveForward, _moveForwardContextMenuItem);
            BindAction("MoveBack", RibbonResources.LayoutMoveBack16, 
                       RibbonResources.LayoutMoveBack32, _rgBtnMoveBack, _moveBackContextMenuItem);
            BindAction("SendToBack", RibbonResources.LayoutSendToBack16, null, _sendToBackContextMenuItem);
            BindAction("PageWidth", RibbonResources.ZoomFitToPageWidth16, null, _rgBtnFitToPageWidth);
            BindAction("WholePage", RibbonResources.ZoomFitToWholePage16, null, _rgBtnFitToWholePage);
            BindAction("ActualSize", null, RibbonResources.ZoomActualSize32, _rgBtnZoomActual);
            BindAction("ShowAlignForm", RibbonResources.LayoutAlign16, RibbonResources.LayoutAlign32, _rgBtnAlignObjects);
            BindAction("ShowGrid", RibbonResources.ShowShowGrid16, null, _showGridRibbonGroupCheckBox);
            BindAction("SnapToGrid", RibbonResources.ShowSnapToGrid16, null, _snapToGridRibbonGroupCheckBox);
            BindAction("ShowObjectBounds", RibbonResources.ShowBounds16, null, _showObjectBoundsRibbonGroupCheckBox);
            BindAction("LayoutBands", RibbonResources.AutoLayoutBands16, null, _autoLayoutBandsRibbonGroupCheckBox);
            BindAction("ShowRulers", RibbonResources.ShowRuler16, null, _showRulersRibbonGroupCheckBox);
            BindAction("SelectLanguage", RibbonResources.SelectLanguage16, RibbonResources.SelectLanguage32, _contextMenuMainSelectLanguage);
            BindAction("About", RibbonResources.Help16, null, _btnHelp);

            // These handlers refresh localization or the insert view when their actions execute,
            // in addition to what the action does itself.
            Designer.Actions["SelectLanguage"].Execute += SelectLanguage_Execute;
            Designer.Actions["NewDocument"].Execute += NewDocument_Execute;
            Designer.Actions["Open"].Execute += Open_Execute;
            // The Pan button is also bound to PanMode, and this extra click handler returns to
            // select mode when the click leaves it unchecked.
            _rgBtnPan.Click += PanMode_Execute;
            BindAction("ResetStyleToDefaults", RibbonResources.FontClearFormat16, null, _rgBtnClearFormat);

            // Replaces the designer's Properties behaviour with showing the docked property grid.
            Designer.ActionByItem["Properties"].Executing += Properties_Executing;

            // From here on, the localizer entries for the new actions resolve under the designer's
            // section instead of the form's.
            _localizer.DefaultSectionName = "Reporting.Designer.ReportDesigner";

            // Each new action gets localized Text and ToolTip entries and an Executing handler,
            // and is then registered with the designer so it can be found by name.
            Action action = new Action {Name = "ShowDocumentTree", Text = "ShowDocumentTree"};
            _localizer.Add(action, "ShowDocumentTree", "ToolTip", "Show document tree");
            _localizer.Add(action, "ShowDocumentTree", "Text", "Show document tree");
            action.Executing += OnShowDocumentTreeActionExecuting;
            Designer.Actions.Add(action);

            action = new Action {Name = "ShowDataSource", Text = "ShowDataSource"};
            _localizer.Add(action, "ShowDataSource", "ToolTip", "Show data sources");
            _localizer.Add(action, "ShowDataSource", "Text", "Show data sources");
            action.Executing += OnShowDataSourceActionExecuting;
            Designer.Actions.Add(action);

            action = new Action {Name = "ShowErrorList", Text = "ShowErrorList"};
            _localizer.Add(action, "ShowErrorList", "ToolTip", "Show error list");
            _localizer.Add(action, "ShowErrorList", "Text", "Show error list");
            action.Executing += OnShowErrorListActionExecuting;
            Designer.Actions.Add(action);

            action = new Action {Name = "ShowProperties", Text = "ShowProperties"};
            _localizer.Add(action, "ShowProperties", "ToolTip", "Show properties");
            _localizer.Add(action, "ShowProperties", "Text", "Show properties");
            action.Executing += OnShowPropertiesActionExecuting;
            Designer.Actions.Add(action);

            action = new Action {Name = "ShowStyleSheetEditor"};
            _localizer.Add(action, "ShowStyleSheetEditor", "Text", "Show style sheet editor");
            _localizer.Add(action, "ShowStyleSheetEditor", "ToolTip", "Show style sheet editor");
            action.Executing += OnShowStyleSheetEditor;
            Designer.Actions.Add(action);

            action = new Action { Name = "SaveSelectionStyle", Text = "Save Selection as a New Style" };
            _localizer.Add(action, "SaveSelectionStyle", "Text", "Save Selection as a New Style");
            _localizer.Add(action, "SaveSelectionStyle", "ToolTip", "Save Selection as a New Style");
            action.Executing += OnSaveSelectionStyle;
            Designer.Actions.Add(action);

            // The action is bound after it is added to the designer; the same variable is then
            // reused for the next action.
            action.Bind(new KryptonContextMenuItemActionBind(_saveStyle));

            action = new Action { Name="SelectControlsWithSameStyle", Text="Select Controls with Similar Style" };
            _localizer.Add(action, "SelectControlsWithSameStyle", "Text", "Select Controls with Similar Style");
            _localizer.Add(action, "SelectControlsWithSameStyle", "ToolTip", "Select Controls with Similar Style");
            action.Executing += OnSelectControlsWithSameStyle;
            Designer.Actions.Add(action);

            action.Bind(new KryptonContextMenuItemActionBind(_selectSameStyleStyle));

            // ResetStyleToDefaults is already bound to the Clear Format button above. Here it is
            // also bound to a context-menu item when the designer supplies it.
            action = Designer.ActionByItem["ResetStyleToDefaults"];
            if (action != null)
                action.Bind(new KryptonContextMenuItemActionBind(_useStyleOnlyStyle));
            // A localizable wrapper for the "No Style" text. When its text changes, the style-name
            // list is rebuilt so that entry shows the new language.
            _lwNoStyles = new LocalizationWrap();
            _lwNoStyles.TextChanged += LocalizationNoChangeTextChanged;
            _localizer.Add(_lwNoStyles, "NoStyle", "Text", "No Style");
        }

        void _rgBtnNewPage_Click(object sender, System.EventArgs e)
        {
            // AddPage is looked up on each click, and nothing happens when the designer has no
            // such action.
            Action a = Designer.Actions["AddPage"];
            if (a != null)
                a.ExecuteAction();
        }

        void LocalizationNoChangeTextChanged(object sender, EventArgs e)
        {
            InitializeStyleNameView();
        }

        private void OnShowStyleSheetEditor(object sender, ExecutingEventArgs e)
        {
            // Does nothing without a designer or an open document.
            if (Designer != null && Designer.Document != null)
            {
                // The editor works on the document's style sheet, and the using block disposes the
                // dialog whatever the result.
                using (StyleSheetEditorForm form = new StyleSheetEditorForm(Designer.Document.StyleSheet,
                                                                            Designer))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // The command is built while Document.StyleSheet still holds the old
                        // sheet, so its old value is correct. That is why it comes before the
                        // assignment on the next line.
                        Designer.AddCommand(new ChangePropertyCommand(Designer.Document, "StyleSheet", form.StyleSheet, Designer.Document.StyleSheet));
                        Designer.Document.StyleSheet = form.StyleSheet;
                        Designer.UpdateView(new DesignerToolArgs() {DocumentChanged = true});
                    }
                }
            }
        }

        private void OnShowPropertiesActionExecuting(object sender, ExecutingEventArgs e)
        {
            ShowDockWindow(_pagePropertyGrid);
        }

        private void OnSelectControlsWithSameStyle(object sender, ExecutingEventArgs e)
        {
            // Needs a non-empty selection, because the style name is taken from its main control.
            if (Designer != null && 
                Designer.Document != null &&
                !Designer.Selection.IsEmpty)
            {
                // The style name is read before the selection is cleared, since clearing it
                // removes the main control this line reads from.
                string styleName = Designer.Selection.Main.StyleName;
                Designer.Selection.Selection.Clear();
                // Selects, on the current page only, the controls whose style matches the name
                // saved above.
                SelectControlsWithSameStyle(Designer.CurrentPage, styleName);
            }
        }

        private void OnSaveSelectionStyle(object sender, ExecutingEventArgs e)
        {
            CreateSelectionStyle();
        }

        private void OnShowErrorListActionExecuting(object sender, ExecutingEventArgs e)
        {
            ShowDockWindow(_pageErrorList);
        }

        private void OnShowDataSourceActionExecuting(object sender, ExecutingEventArgs e)
        {
            ShowDockWindow(_pageDataSources);
        }

        private void OnShowDocumentTreeActionExecuting(object sender, ExecutingEventArgs e)
        {
            ShowDockWindow(_pageDocumentTree);
        }

        private void Properties_Executing(object sender, ExecutingEventArgs e)
        {
            // Marks the event as handled before the property grid's dock window is shown.
            e.Handled = true;
            ShowDockWindow(_pagePropertyGrid);
        }

        private void NewDocument_Execute(object sender, EventArgs e)
        {
            // After a new or opened document the insert view is refreshed first, then the designer
            // view is redrawn.
            UpdateInsertView();
            Designer.UpdateView();
        }

        private void Open_Execute(object sender, EventArgs e)
        {
            UpdateInsertView();
            Designer.UpdateView();
        }

        private void SelectLanguage_Execute(object sender, EventArgs e)
        {
            // Choosing a language re-applies every localized string in the form.
            Localize();
        }

        /// <summary>
        /// Updates all visible texts after a language change: the two style actions by direct
        /// lookup, the insert menu, the ribbon and docking strings, the binding panel, the
        /// text-fill button and every entry registered with _localizer.
        /// </summary>
        private void Localize()
        {
            ILanguage lang = Language.CurrentLanguage;
            Action action = Designer.Actions["SaveSelectionStyle"];
            // These actions are added in InitializeActions, so the null checks only matter if
            // Localize runs before that.
            if (action != null)
                action.Text = lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "SaveSelectionText", "Save Selection as a New Style");
            action = Designer.Actions["SelectControlsWithSameStyle"];
            if (action != null)
                action.Text = lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "SelectSameStyleText", "Select Controls with Similar Style");

            PrepareInsertMenuAndTool();

            lp.Localize();
            RibbonLocalize();
            _ribbonBindingPanel.Localize();

            _textFillRibbonGroupClasterTextButton.Localize();

            _localizer.Localize();
        }

        private void RibbonLocalize()
        {
            // Each ribbon and docking string is read from the form's section with an English
            // fallback, so a language without an entry keeps the English text.
            ILanguage lang = Language.CurrentLanguage;

            _ribbon.RibbonStrings.CustomizeQuickAccessToolbar =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm",
                               "TextCustomizeQuickAccessToolbar", "Customize Quick Access Toolbar");

            _ribbon.RibbonStrings.Minimize = lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm",
                                                            "TextMinimize", "Minimize the Ribbon");

            _ribbon.RibbonStrings.ShowAboveRibbon =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextShowAboveRibbon",
                               "Show Above the Ribbon");

            _ribbon.RibbonStrings.ShowBelowRibbon =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextShowBelowRibbon",
                               "Show Below the Ribbon");

            _ribbon.RibbonStrings.ShowQATAboveRibbon =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextShowQATAboveRibbon", 
                               "Show Quick Access Toolbar Above the Ribbon");

            _ribbon.RibbonStrings.ShowQATBelowRibbon =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextShowQATBelowRibbon",
                               "Show Quick Access Toolbar Below the Ribbon");

            _dockingManager.Strings.TextAutoHide =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextAutoHide", "Auto Hide");

            _dockingManager.Strings.TextClose =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextClose", "Close");

            _dockingManager.Strings.TextDock =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextDock", "Dock");

            _dockingManager.Strings.TextFloat =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextFloat", "Float");

            _dockingManager.Strings.TextTabbedDocument =
                lang.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "TextTabbedDocument", "Tabbed Document");
        }

        private void PanMode_Execute(object sender, EventArgs e)
        {
            // Runs after the click has toggled the button. An unchecked Pan button means pan mode
            // was turned off, so SelectMode is executed.
            if (!_rgBtnPan.Checked)
                Designer.Actions["SelectMode"].ExecuteAction();
        }

        /// <summary>
        /// Binds one action to any number of controls and sets their images when images are given.
        /// The action is looked up by name first and then by item. Controls of a type not handled
        /// below are skipped without error.
        /// </summary>
        private void BindAction(string actionName, Image imageSmall, Image imageLarge, params object[] controls)
        {
            Action action = Designer.Actions[actionName];
            if (action == null)
                action = Designer.ActionByItem[actionName];
            foreach (object control in controls)
            {
                // Ribbon buttons take both sizes, and each null image leaves that image of the
                // button unchanged.
                if (control is KryptonRibbonGroupButton)
                {
                    KryptonRibbonGroupButton button = (KryptonRibbonGroupButton)control;
                    action.Bind(new KryptonRibbonGroupButtonActionBind(button));
                    if (imageLarge != null)
                        button.ImageLarge = imageLarge;
                    if (imageSmall != null)
                        button.ImageSmall = imageSmall;
                }
                else if (control is KryptonRibbonQATButton)
                {
                    KryptonRibbonQATButton button = (KryptonRibbonQATButton)control;
                    action.Bind(new KryptonRibbonQATButtonActionBind(button));
                    if (imageSmall != null)
                        button.Image = imageSmall;
                }
                else if (control is ButtonSpecAny)
                {
                    ButtonSpecAny button = (ButtonSpecAny)control;
                    action.Bind(new ButtonSpecAnyActionBind(button));
                    if (imageSmall != null)
                        button.Image = imageSmall;
                }
                else if (control is KryptonContextMenuItem)
                {
                    KryptonContextMenuItem contextItem = (KryptonContextMenuItem)control;
                    action.Bind(new KryptonContextMenuItemActionBind(contextItem));
                    // Menu items have a single image, so the large image wins when both are given.
                    if (imageLarge != null)
                        contextItem.Image = imageLarge;
                    else if (imageSmall != null)
                        contextItem.Image = imageSmall;
                }
                else if (control is KryptonRibbonGroupCheckBox)
                {
                    // Check boxes are bound without images.
                    KryptonRibbonGroupCheckBox checkBox = (KryptonRibbonGroupCheckBox)control;
                    action.Bind(new KryptonRibbonGroupCheckBoxActionBind(checkBox));
                }
                else if (control is KryptonRibbonGroupClusterButton)
                {
                    KryptonRibbonGroupClusterButton button = (KryptonRibbonGroupClusterButton)control;
                    action.Bind(new KryptonRibbonGroupClusterButtonActionBind(button));
                    if (imageSmall != null)
                        button.ImageSmall = imageSmall;
                }
            }
        }

        private void InitializeFontNameView()
        {
            // The list is cleared first so a repeated call does not add the fonts twice.
            _rgCbFontName.Items.Clear();
            foreach (FontFamily fm in FontFamily.Families)
                _rgCbFontName.Items.Add(fm.GetName(0));
            // Sorting is turned on after filling, so the list shows installed families
            // alphabetically.
            _rgCbFontName.Sorted = true;
        }

        private void UpdateFontNameView()
        {
            // Merges the Font.FamilyName value across the selection. The combo shows the merged
            // value, and is disabled when the result is empty.
            ReportDesigner.MergablePropertyValue result = Designer.GetSelectionMergablePropertyValue("",
                                                                "Font",
                                                                typeof(FontDescriptor), "FamilyName",
                                                                typeof(string));
            _rgCbFontName.Text = result.Value.ToString();
            _rgCbFontName.Enabled = !result.IsEmpty;
        }

    }
}
