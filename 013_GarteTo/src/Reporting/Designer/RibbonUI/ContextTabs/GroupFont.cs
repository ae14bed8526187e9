/*
 * Builds and drives the Font group of a ribbon context tab for report controls of one type. Create
 * looks up the Font, TextFill, Fill, Border and TextAlign property descriptors on that type, and
 * the name, size and style descriptors on the Font property's own type. It then builds the combo
 * boxes and cluster buttons and wires their events. User input flows through the handlers into
 * SetPropertyValue, SetSubPropertyValue or CompositeCommand objects handed to the designer. Update
 * reads the current selection back into the controls, and meanwhile sets the shared componentInit
 * flag so the selection handlers ignore the changes it makes.
 */
using System;
using GarteTo.Reporting.Designer.RibbonUI.Controls;
using GarteTo.Reporting.DOM;
using ComponentFactory.Krypton.Ribbon;
using System.Drawing;
using ComponentFactory.Krypton.Toolkit;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using GarteTo.Reporting.CommandModel;
using GarteTo.Framework.Drawing;
using ComponentFactory.Krypton.Navigator;
using GarteTo.Reporting.Windows.Forms;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    /// <summary>
    /// The handlers below only read or change selected controls whose runtime type equals _type
    /// exactly; subclasses are skipped.
    /// </summary>
    class GroupFont : GroupBase
    {
        KryptonRibbonGroupComboBoxP _fontNameComboBox;
        KryptonRibbonGroupComboBoxP _fontSizeComboBox;
        KryptonRibbonGroupClusterButton _fontStyleBoldClusterButton;
        KryptonRibbonGroupClusterButton _fontStyleItalicClusterButton;
        KryptonRibbonGroupClusterButton _fontStyleUnderlineClusterButton;
        KryptonRibbonGroupClusterButton _fontSizeIncreaseClusterButton;
        KryptonRibbonGroupClusterButton _fontSizeDecreaseClusterButton;
        FillKryptonRibbonGroupClusterButton _textFillClusterButton;
        KryptonRibbonGroupClusterButton _clearFormatClusterButton;

        /// <summary>
        /// Descriptor of the Font property on _type. It is null when the type has no browsable
        /// Font, and then Create builds no group.
        /// </summary>
        PropertyDescriptor _fontPropertyDescriptor;

        /// <summary>
        /// Sub-property descriptors found on the Font property's own type; they are read and
        /// written against the font value, not the control.
        /// </summary>
        PropertyDescriptor _fontNamePropertyDescriptor;
        PropertyDescriptor _fontSizePropertyDescriptor;
        PropertyDescriptor _fontStyleBoldPropertyDescriptor;
        PropertyDescriptor _fontStyleItalicPropertyDescriptor;
        PropertyDescriptor _fontStyleUnderlinePropertyDescriptor;

        /// <summary>
        /// Descriptors on _type used by the text color button and the clear-format button; each may
        /// be null when _type lacks that property.
        /// </summary>
        PropertyDescriptor _textFillPropertyDescriptor;
        PropertyDescriptor _borderPropertyDescriptor;
        PropertyDescriptor _fillPropertyDescriptor;
        PropertyDescriptor _textAlignPropertyDescriptor;

        public GroupFont(ReportDesigner designer, System.Type type)
            : base(designer, type)
        { }

        protected override KryptonRibbonGroup Create()
        {
            KryptonRibbonGroup group = null;
            // Only properties marked Browsable(true) are found, so a property hidden from the
            // property grid is treated as absent here too.
            Attribute[] attrs = new Attribute[] { new BrowsableAttribute(true) };
            PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(_type, attrs);
            _fontPropertyDescriptor = propertyDescriptors.Find("Font", false);
            _textFillPropertyDescriptor = propertyDescriptors.Find("TextFill", false);
            _fillPropertyDescriptor = propertyDescriptors.Find("Fill", false);
            _borderPropertyDescriptor = propertyDescriptors.Find("Border", false);
            _textAlignPropertyDescriptor = propertyDescriptors.Find("TextAlign", false);

            // Without a Font property the method returns null and every control field stays null.
            if (_fontPropertyDescriptor != null)
            {
                // The font sub-properties are looked up on the declared type of Font, not on
                // _type.
                propertyDescriptors = TypeDescriptor.GetProperties(_fontPropertyDescriptor.PropertyType, attrs);
                _fontNamePropertyDescriptor = propertyDescriptors.Find("FamilyName", false);
                _fontSizePropertyDescriptor = propertyDescriptors.Find("Size", false);
                _fontStyleBoldPropertyDescriptor = propertyDescriptors.Find("Bold", false);
                _fontStyleItalicPropertyDescriptor = propertyDescriptors.Find("Italic", false);
                _fontStyleUnderlinePropertyDescriptor = propertyDescriptors.Find("Underline", false);

                group = new KryptonRibbonGroup();
                group.KeyTipGroup = "F";
                group.Image = RibbonResources.Font16;
                group.KeyTipDialogLauncher = "FD";

                Localizer.Add(group, "Font", "TextLine1", "Font");
                Localizer.Add(group, "Font", "TextLine2", "");

                group.Image = RibbonResources.FontTextColor16;
                group.DialogBoxLauncher = true;
                group.DialogBoxLauncherClick += new EventHandler(group_DialogBoxLauncherClick);

                KryptonRibbonGroupLines groupLines = new KryptonRibbonGroupLines();
                group.Items.Add(groupLines);
                groupLines.MinimumSize = groupLines.MaximumSize = GroupItemSize.Medium;

                _fontNameComboBox = new KryptonRibbonGroupComboBoxP();
                _fontNameComboBox.KeyTip = "FN";
                groupLines.Items.Add(_fontNameComboBox);
                _fontNameComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                _fontNameComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                _fontNameComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
                // Width is fixed at 128 by giving minimum and maximum the same size.
                _fontNameComboBox.MinimumSize = _fontNameComboBox.MaximumSize = new System.Drawing.Size(128, 0);
                _fontNameComboBox.Items.Clear();
                // The list holds the names of font families installed on this machine, and typed
                // text is auto-completed from these list items.
                foreach (System.Drawing.FontFamily font in System.Drawing.FontFamily.Families)
                {
                    _fontNameComboBox.Items.Add(font.Name);
                }
                // TrackingIndex drives the temporary change, where index -1 ends tracking;
                // SelectedIndexChanged handles the committed selection.
                _fontNameComboBox.TrackingIndex += new EventHandler<TrackingIndexEventArgs>(_fontNameComboBox_TrackingIndex);
                _fontNameComboBox.SelectedIndexChanged += new EventHandler(_fontNameComboBox_SelectedIndexChanged);

                _fontSizeComboBox = new KryptonRibbonGroupComboBoxP();
                _fontSizeComboBox.KeyTip = "FS";
                groupLines.Items.Add(_fontSizeComboBox);
                _fontSizeComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                _fontSizeComboBox.AutoCompleteMode = AutoCompleteMode.None;
                _fontSizeComboBox.MinimumSize = _fontSizeComboBox.MaximumSize = new System.Drawing.Size(45, 0);
                _fontSizeComboBox.Items.Clear();
                // The sizes are boxed int values, and the increase and decrease handlers cast
                // items back with (int), so every entry added here must stay an int.
                _fontSizeComboBox.Items.AddRange(new object[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 });
                _fontSizeComboBox.TrackingIndex += new EventHandler<TrackingIndexEventArgs>(_fontSizeComboBox_TrackingIndex);
                _fontSizeComboBox.SelectedIndexChanged += new EventHandler(_fontSizeComboBox_SelectedIndexChanged);

                #region Bold, Italic, Underline

                // Bold, italic and underline sit in one cluster as check buttons, so each keeps
                // its own on or off state.
                KryptonRibbonGroupCluster cluster = new KryptonRibbonGroupCluster();
                groupLines.Items.Add(cluster);

                _fontStyleBoldClusterButton = new KryptonRibbonGroupClusterButton();
                _fontStyleBoldClusterButton.KeyTip = "FB";
                cluster.Items.Add(_fontStyleBoldClusterButton);
                Localizer.Add(_fontStyleBoldClusterButton, "Font.Bold", "ToolTipBody", "Bold");
                _fontStyleBoldClusterButton.ImageSmall = RibbonResources.FontBold16;
                _fontStyleBoldClusterButton.ButtonType = GroupButtonType.Check;
                _fontStyleBoldClusterButton.Click += new EventHandler(_fontStyleBoldClusterButton_Click);

                _fontStyleItalicClusterButton = new KryptonRibbonGroupClusterButton();
                _fontStyleItalicClusterButton.KeyTip = "FI";
                cluster.Items.Add(_fontStyleItalicClusterButton);
                Localizer.Add(_fontStyleItalicClusterButton, "Font.Italic", "ToolTipBody", "Italic");
                _fontStyleItalicClusterButton.ImageSmall = RibbonResources.FontItalic16;
                _fontStyleItalicClusterButton.ButtonType = GroupButtonType.Check;
                _fontStyleItalicClusterButton.Click += new EventHandler(_fontStyleItalicClusterButton_Click);

                _fontStyleUnderlineClusterButton = new KryptonRibbonGroupClusterButton();
                _fontStyleUnderlineClusterButton.KeyTip = "FU";
                cluster.Items.Add(_fontStyleUnderlineClusterButton);
                Localizer.Add(_fontStyleUnderlineClusterButton, "Font.Italic", "ToolTipBody", "Underline");
                _fontStyleUnderlineClusterButton.ImageSmall = RibbonResources.FontUnderline16;
                _fontStyleUnderlineClusterButton.ButtonType = GroupButtonType.Check;
                _fontStyleUnderlineClusterButton.Click += new EventHandler(_fontStyleUnderlineClusterButton_Click);
                #endregion

                #region Size
                cluster = new KryptonRibbonGroupCluster();
                groupLines.Items.Add(cluster);

                _fontSizeIncreaseClusterButton = new KryptonRibbonGroupClusterButton();
                _fontSizeIncreaseClusterButton.KeyTip = "FG";
                cluster.Items.Add(_fontSizeIncreaseClusterButton);
                Localizer.Add(_fontSizeIncreaseClusterButton, "Font.IncreaseSize", "ToolTipBody", "Increase font size");
                _fontSizeIncreaseClusterButton.ImageSmall = RibbonResources.FontFontSizeIncrease16;
                _fontSizeIncreaseClusterButton.Click += new EventHandler(_fontSizeIncreaseClusterButton_Click);

                _fontSizeDecreaseClusterButton = new KryptonRibbonGroupClusterButton();
                _fontSizeDecreaseClusterButton.KeyTip = "FL";
                cluster.Items.Add(_fontSizeDecreaseClusterButton);
                Localizer.Add(_fontSizeDecreaseClusterButton, "Font.DecreaseSize", "ToolTipBody", "Decrease font size");
                _fontSizeDecreaseClusterButton.ImageSmall = RibbonResources.FontFontSizeDecrease16;
                _fontSizeDecreaseClusterButton.Click += new EventHandler(_fontSizeDecreaseClusterButton_Click);
                #endregion

                #region Fill
                cluster = new KryptonRibbonGroupCluster();
                groupLines.Items.Add(cluster);

                // The text color button is bound to the TextFill property name; its Click and
                // TrackingFill events are handled below.
                _textFillClusterButton = new FillKryptonRibbonGroupClusterButton(_designer, false);
                _textFillClusterButton.KeyTip = "FC";
                cluster.Items.Add(_textFillClusterButton);
                Localizer.Add(_textFillClusterButton, "Font.TextFill", "ToolTipBody", "Font color");
                _textFillClusterButton.FillPropertyName = "TextFill";
                _textFillClusterButton.ImageSmall = RibbonResources.FontTextColor16;
                // As a split button it has a main click, which applies the currently selected
                // fill, separate from its choice list.
                _textFillClusterButton.ButtonType = GroupButtonType.Split;
                _textFillClusterButton.Click += new EventHandler(_textFillClusterButton_Click);
                _textFillClusterButton.TrackingFill += new EventHandler<TrackingFillEventArgs>(_textFillClusterButton_TrackingFill);

                #endregion

                #region ClearFormat
                cluster = new KryptonRibbonGroupCluster();
                groupLines.Items.Add(cluster);

                _clearFormatClusterButton = new KryptonRibbonGroupClusterButton();
                _clearFormatClusterButton.KeyTip = "FE";
                cluster.Items.Add(_clearFormatClusterButton);
                Localizer.Add(_clearFormatClusterButton, "Font.ClearFormat", "ToolTipBody", "Use style only");
                _clearFormatClusterButton.ImageSmall = RibbonResources.FontClearFormat16;
                _clearFormatClusterButton.Click += new EventHandler(_clearFormatClusterButton_Click);
                #endregion
            }

            return group;
        }

        /// <summary>
        /// Skipped while Update fills the controls, so showing a selection's size does not write it
        /// back. Otherwise the chosen item goes into Font.Size with the last argument false,
        /// whereas the tracking handler passes true.
        /// </summary>
        private void _fontSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!componentInit)
            {
                SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontSizePropertyDescriptor.Name, _fontSizeComboBox.SelectedItem, false);
            }
        }

        /// <summary>
        /// Same as the size handler, for the font family name.
        /// </summary>
        private void _fontNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!componentInit)
            {
                SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontNamePropertyDescriptor.Name, _fontNameComboBox.SelectedItem, false);
            }
        }

        /// <summary>
        /// An empty fill ends tracking, so the pending command is reset and the view refreshed; any
        /// other fill is written to TextFill with the last argument true.
        /// </summary>
        void _textFillClusterButton_TrackingFill(object sender, TrackingFillEventArgs e)
        {
            if (Fill.IsNullOrEmpty(e.Fill))
            {
                // прерываем выполнение предыдущей команды
                ResetPreviewCommand();
                // следует вызвать проверку на наличие измененений. Если внесены изменения - их следует откатить
                _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
            }
            else
            {
                SetPropertyValue(_textFillPropertyDescriptor.Name, e.Fill, true);
            }
        }

        /// <summary>
        /// Index -1 ends tracking and resets the pending command. Any other index writes the
        /// combo's SelectedItem into Font.Size with the last argument true.
        /// </summary>
        private void _fontSizeComboBox_TrackingIndex(object sender, TrackingIndexEventArgs e)
        {
            if (e.Index == -1)
            {
                // прерываем выполнение предыдущей команды
                ResetPreviewCommand();
                // следует вызвать проверку на наличие измененений. Если внесены измененния - их следует откатить
                _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
            }
            else
            {
                SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontSizePropertyDescriptor.Name, _fontSizeComboBox.SelectedItem, true);
            }
        }

        /// <summary>
        /// Same tracking logic as the size list, applied to the family name.
        /// </summary>
        void _fontNameComboBox_TrackingIndex(object sender, TrackingIndexEventArgs e)
        {
            if (e.Index == -1)
            {
                // прерываем выполнение предыдущей команды
                ResetPreviewCommand();
                // следует вызвать проверку на наличие измененений. Если внесены измененния - их следует откатить
                _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
            }
            else
            {
                SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontNamePropertyDescriptor.Name, _fontNameComboBox.SelectedItem, true);
            }
        }

        /// <summary>
        /// Opens the standard font dialog, primed with the current font when
        /// TryGetSimplePropertyValue yields a FontDescriptor. On OK it writes a new FontDescriptor
        /// built from the chosen Font to the Font property.
        /// </summary>
        void group_DialogBoxLauncherClick(object sender, EventArgs e)
        {
            if (_designer != null && _designer.Document != null)
            {
                System.Windows.Forms.FontDialog fontDialog = new System.Windows.Forms.FontDialog();
                object value;
                if (TryGetSimplePropertyValue(_fontPropertyDescriptor, out value) && value != null && value is FontDescriptor)
                {
                    fontDialog.Font = ((FontDescriptor)value).GetFont();
                }
                // Cancel leaves the property untouched.
                if (fontDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    SetPropertyValue(_fontPropertyDescriptor.Name, new GarteTo.Framework.Drawing.FontDescriptor(fontDialog.Font));
                }
            }
        }

        /// <summary>
        /// Applies the button's SelectedFill to TextFill of every matching selected control,
        /// gathered in one CompositeCommand.
        /// </summary>
        void _textFillClusterButton_Click(object sender, EventArgs e)
        {
            // прерываем выполнение предыдущей команды
            ResetPreviewCommand();

            if (_designer != null && _designer.Document != null && _designer.Selection.Selection.Count > 0)
            {
                CompositeCommand command = new CompositeCommand();
                foreach (ReportControl item in _designer.Selection.Selection)
                {
                    System.Type type = item.GetType();
                    if (type == _type)
                    {
                        if (_textFillPropertyDescriptor != null)
                        {
                            // The value is set first and read back afterwards, so the command
                            // records what the property actually holds after the setter, with the
                            // old value kept beside it.
                            object oldValue = _textFillPropertyDescriptor.GetValue(item);
                            _textFillPropertyDescriptor.SetValue(item, _textFillClusterButton.SelectedFill);
                            object newValue = _textFillPropertyDescriptor.GetValue(item);
                            command.Commands.Add(new ChangePropertyCommand(item, _textFillPropertyDescriptor.Name, newValue, oldValue));
                        }
                    }
                }
                // When no selected control matched, nothing is added and the view is not
                // refreshed.
                if (command.Commands.Count > 0)
                {
                    _designer.AddCommand(command);
                    _designer.UpdateView(new DesignerToolArgs { DocumentChanged = true });
                }
            }
        }

        /// <summary>
        /// Steps down to the largest list size below the typed size. For text "11" the loop from
        /// the end reaches 10 first and sets 10; "10.5" also gives 10. For "8" or "5" no item is
        /// smaller, so the typed value is written back unchanged.
        /// </summary>
        void _fontSizeDecreaseClusterButton_Click(object sender, EventArgs e)
        {
            double result;
            // Text that does not parse, such as the empty string Update sets for a mixed
            // selection, makes the click do nothing.
            if (double.TryParse(_fontSizeComboBox.Text, out result))
            {
                for (int i = _fontSizeComboBox.Items.Count - 1; i >= 0; i--)
                {
                    // Items are cast to int, so this relies on every list entry being a boxed int.
                    if ((int)_fontSizeComboBox.Items[i] - result < 0)
                    {
                        result = (int)_fontSizeComboBox.Items[i];
                        break;
                    }
                }
                SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontSizePropertyDescriptor.Name, result);
            }
        }

        /// <summary>
        /// Steps up to the smallest list size above the typed size: "11" gives 12 and "13" gives
        /// 14. For "72" or anything larger no item is found, so the value stays as typed.
        /// </summary>
        void _fontSizeIncreaseClusterButton_Click(object sender, EventArgs e)
        {
            double result;
            if (double.TryParse(_fontSizeComboBox.Text, out result))
            {
                for (int i = 0; i < _fontSizeComboBox.Items.Count; i++)
                {
                    if ((int)_fontSizeComboBox.Items[i] - result > 0)
                    {
                        result = (int)_fontSizeComboBox.Items[i];
                        break;
                    }
                }
                SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontSizePropertyDescriptor.Name, result);
            }
        }

        void _fontStyleUnderlineClusterButton_Click(object sender, EventArgs e)
        {
            // Writes FontStyleMode.On when the button is checked at click time and Off otherwise;
            // the italic and bold handlers below do the same.
            SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontStyleUnderlinePropertyDescriptor.Name, _fontStyleUnderlineClusterButton.Checked ? FontStyleMode.On : FontStyleMode.Off);
        }

        void _fontStyleItalicClusterButton_Click(object sender, EventArgs e)
        {
            SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontStyleItalicPropertyDescriptor.Name, _fontStyleItalicClusterButton.Checked ? FontStyleMode.On : FontStyleMode.Off);
        }

        void _fontStyleBoldClusterButton_Click(object sender, EventArgs e)
        {
            SetSubPropertyValue(_fontPropertyDescriptor.Name, _fontStyleBoldPropertyDescriptor.Name, _fontStyleBoldClusterButton.Checked ? FontStyleMode.On : FontStyleMode.Off);
        }

        /// <summary>
        /// Resets Font, Fill, TextFill, Border and TextAlign to their defaults on each matching
        /// selected control. It records one ChangePropertyCommand per property actually reset, all
        /// in one CompositeCommand.
        /// </summary>
        void _clearFormatClusterButton_Click(object sender, EventArgs e)
        {
            if (_designer != null && _designer.Document != null && _designer.Selection.Selection.Count > 0)
            {
                CompositeCommand command = new CompositeCommand();
                foreach (ReportControl item in _designer.Selection.Selection)
                {
                    System.Type type = item.GetType();
                    // Controls of other types in a mixed selection are left alone.
                    if (type == _type)
                    {
                        // CanResetValue guards each reset, so a property already at its default
                        // adds no command. The same five checks decide in Update whether this
                        // button is enabled.
                        if (_fontPropertyDescriptor != null && _fontPropertyDescriptor.CanResetValue(item))
                        {
                            object oldValue = _fontPropertyDescriptor.GetValue(item);
                            _fontPropertyDescriptor.ResetValue(item);
                            object newValue = _fontPropertyDescriptor.GetValue(item);
                            command.Commands.Add(new ChangePropertyCommand(item, _fontPropertyDescriptor.Name, newValue, oldValue));
                        }
                        if (_fillPropertyDescriptor != null && _fillPropertyDescriptor.CanResetValue(item))
                        {
                            object oldValue = _fillPropertyDescriptor.GetValue(item);
                            _fillPropertyDescriptor.ResetValue(item);
                            object newValue = _fillPropertyDescriptor.GetValue(item);
                            command.Commands.Add(new ChangePropertyCommand(item, _fillPropertyDescriptor.Name, newValue, oldValue));
                        }
                        if (_textFillPropertyDescriptor != null && _textFillPropertyDescriptor.CanResetValue(item))
                        {
                            object oldValue = _textFillPropertyDescriptor.GetValue(item);
                            _textFillPropertyDescriptor.ResetValue(item);
                            object newValue = _textFillPropertyDescriptor.GetValue(item);
                            command.Commands.Add(new ChangePropertyCommand(item, _textFillPropertyDescriptor.Name, newValue, oldValue));
                        }
                        if (_borderPropertyDescriptor != null && _borderPropertyDescriptor.CanResetValue(item))
                        {
                            object oldValue = _borderPropertyDescriptor.GetValue(item);
                            _borderPropertyDescriptor.ResetValue(item);
                            object newValue = _borderPropertyDescriptor.GetValue(item);
                            command.Commands.Add(new ChangePropertyCommand(item, _borderPropertyDescriptor.Name, newValue, oldValue));
                        }
                        if (_textAlignPropertyDescriptor != null && _textAlignPropertyDescriptor.CanResetValue(item))
                        {
                            object oldValue = _textAlignPropertyDescriptor.GetValue(item);
                            _textAlignPropertyDescriptor.ResetValue(item);
                            object newValue = _textAlignPropertyDescriptor.GetValue(item);
                            command.Commands.Add(new ChangePropertyCommand(item, _textAlignPropertyDescriptor.Name, newValue, oldValue));
                        }
                    }
                }
                if (command.Commands.Count > 0)
                {
                    _designer.AddCommand(command);
                    _designer.UpdateView(new DesignerToolArgs { DocumentChanged = true });
                }
            }
        }

        /// <summary>
        /// Mirrors the selection into the controls. The first matching control with a font sets
        /// every field, and each later one blanks or unchecks any field whose value differs, so a
        /// mixed selection shows as empty or unchecked.
        /// </summary>
        public override void Update()
        {
            // Set for the whole method so the SelectedIndexChanged handlers ignore text changes
            // made here; it is cleared again at the end.
            componentInit = true;
            if (_designer != null && _designer.Document != null && _designer.Selection.Selection.Count > 0)
            {
                bool groupInit = true;
                // Starts disabled and is OR-ed per matching control, so it ends enabled if any one
                // of them has a resettable property.
                _clearFormatClusterButton.Enabled = false;
                foreach (ReportControl item in _designer.Selection.Selection)
                {
                    System.Type type = item.GetType();
                    if (type == _type)
                    {
                        _clearFormatClusterButton.Enabled |=
                            (_fontPropertyDescriptor != null && _fontPropertyDescriptor.CanResetValue(item)) ||
                            (_fillPropertyDescriptor != null && _fillPropertyDescriptor.CanResetValue(item)) ||
                            (_textFillPropertyDescriptor != null && _textFillPropertyDescriptor.CanResetValue(item)) ||
                            (_borderPropertyDescriptor != null && _borderPropertyDescriptor.CanResetValue(item)) ||
                            (_textAlignPropertyDescriptor != null && _textAlignPropertyDescriptor.CanResetValue(item));

                        // A null font skips this control entirely, so it neither sets nor clears
                        // any field.
                        FontDescriptor font = (FontDescriptor)_fontPropertyDescriptor.GetValue(item);
                        if (font != null)
                        {
                            // groupInit stays true until the first control with a font is seen.
                            // For example, with sizes 10 and 12 the first control sets the text to
                            // "10", then the second blanks it.
                            if (groupInit)
                            {
                                _fontNameComboBox.Text = _fontNamePropertyDescriptor.GetValue(font).ToString();
                                _fontSizeComboBox.Text = _fontSizePropertyDescriptor.GetValue(font).ToString();
                                _fontStyleBoldClusterButton.Checked = (FontStyleMode)_fontStyleBoldPropertyDescriptor.GetValue(font) == FontStyleMode.On;
                                _fontStyleItalicClusterButton.Checked = (FontStyleMode)_fontStyleItalicPropertyDescriptor.GetValue(font) == FontStyleMode.On;
                                _fontStyleUnderlineClusterButton.Checked = (FontStyleMode)_fontStyleUnderlinePropertyDescriptor.GetValue(font) == FontStyleMode.On;

                                _fontSizeIncreaseClusterButton.Enabled = true;
                                _fontSizeDecreaseClusterButton.Enabled = true;
                                groupInit = false;
                            }
                            else
                            {
                                string name = (string)_fontNamePropertyDescriptor.GetValue(font);
                                // A name differing from the one already shown blanks the combo
                                // text, so Arial followed by Calibri leaves it empty.
                                if (string.Compare(_fontNameComboBox.Text, name) != 0)
                                {
                                    _fontNameComboBox.Text = "";
                                }

                                string size = _fontSizePropertyDescriptor.GetValue(font).ToString();
                                if (string.Compare(_fontSizeComboBox.Text, size) != 0)
                                {
                                    // An empty size text also disables the step buttons, whose
                                    // handlers could not parse it anyway.
                                    _fontSizeComboBox.Text = "";
                                    _fontSizeIncreaseClusterButton.Enabled = false;
                                    _fontSizeDecreaseClusterButton.Enabled = false;
                                }

                                FontStyleMode bold = (FontStyleMode)_fontStyleBoldPropertyDescriptor.GetValue(font);
                                // A style button only ever gets unchecked here: if one control is
                                // bold and another is not, Bold ends up unchecked whichever came
                                // first.
                                if (_fontStyleBoldClusterButton.Checked != (bold == FontStyleMode.On))
                                {
                                    _fontStyleBoldClusterButton.Checked = false;
                                }

                                FontStyleMode italic = (FontStyleMode)_fontStyleItalicPropertyDescriptor.GetValue(font);
                                if (_fontStyleItalicClusterButton.Checked != (italic == FontStyleMode.On))
                                {
                                    _fontStyleItalicClusterButton.Checked = false;
                                }

                                FontStyleMode underline = (FontStyleMode)_fontStyleUnderlinePropertyDescriptor.GetValue(font);
                                if (_fontStyleUnderlineClusterButton.Checked != (underline == FontStyleMode.On))
                                {
                                    _fontStyleUnderlineClusterButton.Checked = false;
                                }
                            }
                        }
                    }
                }
            }
            // Also reached with an empty selection, in which case the controls keep their previous
            // values.
            componentInit = false;
        }
    }
}
