/*
 * Builds a ribbon group named Render for one report control type and keeps it in step with the
 * designer's selection. Create reads the type's browsable properties in the Render category and
 * makes a check box for each bool property, a labelled numeric box for MinSpaceAfter and a
 * labelled PageBandMode drop-down for Mode, tagging each editor with its PropertyDescriptor.
 * Update loads these editors from the selected controls of exactly that type, while componentInit
 * makes the value and selection handlers return early. User edits then write the new value to
 * every matching selected control and hand one composite command to the designer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    internal class GroupRender : GroupBase
    {
        // Fields
        private ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox _modeComboBox;
        /// <summary>
        /// Every label and editor made by Create, in creation order. Update walks this list and
        /// passes over labels, because they match none of its branches.
        /// </summary>
        private List<ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem> controls = new List<ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem>();

        // Methods
        public GroupRender(ReportDesigner designer, Type type)
            : base(designer, type)
        {
        }

        /// <summary>
        /// Derives key tip letters from a property name: it drops Can, New and Repeat, shortens
        /// GrowToBottom to GB and keeps only the capitals A to Z. For example, CanGrowToBottom
        /// becomes GrowToBottom, then GB, giving GB. A name with no capitals left gives an empty
        /// string.
        /// </summary>
        private string GetShortCutByName(string name)
        {
            string result = "";
            string s = name.Replace("Can", "");
            s = s.Replace("New", "");
            s = s.Replace("GrowToBottom", "GB");
            s = s.Replace("Repeat", "");
            foreach (char c in s)
            {
                if (c <= 'Z' && c >= 'A')
                {
                    result += c;
                }
            }
            return result;
        }

        /// <summary>
        /// Lays out the group's editors in Medium-sized columns; the group itself gets key tip R
        /// and a localized caption.
        /// </summary>
        protected override ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup Create()
        {
            ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup modeGroup = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroup();
            modeGroup.KeyTipGroup = "R";
            modeGroup.Image = RibbonResources.Render16;
            Localizer.Add(modeGroup, "Render", "TextLine1", "Render");
            Localizer.Add(modeGroup, "Render", "TextLine2", "");
            modeGroup.DialogBoxLauncher = false;
            ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple boolGroup = null;
            ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple separatorGroup = null;
            ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple group = null;
            // Only properties carrying both the Render category and Browsable(true) are listed,
            // and they are sorted with PropertyDescriptorComparer before layout, which fixes their
            // ribbon order.
            PropertyDescriptorCollection propDescs =
                TypeDescriptor.GetProperties(_type, new Attribute[] { new CategoryAttribute("Render"), new BrowsableAttribute(true) });
            propDescs = propDescs.Sort(new PropertyDescriptorComparer());

            foreach (PropertyDescriptor desc in propDescs)
            {
                // A fresh three-slot column starts when none exists or the current one is full.
                // This test runs for every descriptor, before the type checks below.
                if (boolGroup == null || boolGroup.Items.Count == 3)
                {
                    boolGroup = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
                    modeGroup.Items.Add(boolGroup);
                    boolGroup.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                    boolGroup.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                }

                // Bool properties become check boxes in the current column, tagged with their
                // descriptor so the click handler knows which property to write.
                if (desc.PropertyType == typeof(bool))
                {
                    ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox item = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox();
                    boolGroup.Items.Add(item);
                    controls.Add(item);
                    string locName = string.Format("{0}.{1}", new object[] { "Render", desc.Name });
                    Localizer.Add(item, locName, "TextLine1", desc.Name);
                    Localizer.Add(item, locName, "TextLine2", "");
                    Localizer.Add(item, locName, "ToolTipBody", desc.Name);
                    item.Tag = desc;
                    // The key tip is R followed by the derived letters, e.g. RGB for
                    // CanGrowToBottom.
                    item.KeyTip = "R" + GetShortCutByName(desc.Name);
                    item.Click += checkBox_Click;
                }
                else if (string.Compare(desc.Name, "MinSpaceAfter", true) == 0)
                {
                    // The first MinSpaceAfter or Mode property adds a separator, then two paired
                    // columns: group holds the labels and separatorGroup the editors, so each
                    // label lines up with its editor. A new pair starts once the editor column
                    // holds two entries.
                    if (separatorGroup == null || separatorGroup.Items.Count == 2)
                    {
                        if (separatorGroup == null)
                        {
                            modeGroup.Items.Add(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupSeparator());
                        }
                        group = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
                        modeGroup.Items.Add(group);
                        group.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                        group.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                        separatorGroup = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
                        modeGroup.Items.Add(separatorGroup);
                        separatorGroup.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                        separatorGroup.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                    }


                    ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupLabel label = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupLabel();
                    group.Items.Add(label);
                    controls.Add(label);
                    string locName = string.Format("{0}.{1}", new object[] { "Render", desc.Name });
                    Localizer.Add(label, locName, "TextLine1", desc.Name);
                    Localizer.Add(label, locName, "TextLine2", "");
                    // The tooltip text is looked up under Reporting.Descriptions with a key of the
                    // declaring type's name and the property name, in the form
                    // TypeName.PropertyName.
                    Localizer.Add(label, "Reporting.Descriptions", string.Format("{0}.{1}", new object[] { desc.ComponentType.Name, desc.Name }), "ToolTipBody", desc.Name, false);
                    ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown numericUpDown = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown();
                    // The numeric box goes into the editor column, beside its label in the label
                    // column.
                    separatorGroup.Items.Add(numericUpDown);
                    controls.Add(numericUpDown);
                    numericUpDown.Tag = desc;
                    numericUpDown.ValueChanged += numericUpDown_Change;
                    // Three decimal places match the rounding of the grid-step increment set in
                    // Update.
                    numericUpDown.DecimalPlaces = 3;
                    numericUpDown.MinimumSize = numericUpDown.MaximumSize = new Size(60, 0);
                    numericUpDown.KeyTip = "RS";
                }
                else if (string.Compare(desc.Name, "Mode", true) == 0)
                {
                    if (separatorGroup == null || separatorGroup.Items.Count == 2)
                    {
                        if (separatorGroup == null)
                        {
                            modeGroup.Items.Add(new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupSeparator());
                        }
                        group = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
                        modeGroup.Items.Add(group);
                        group.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                        group.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                        separatorGroup = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupTriple();
                        modeGroup.Items.Add(separatorGroup);
                        separatorGroup.MaximumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                        separatorGroup.MinimumSize = ComponentFactory.Krypton.Ribbon.GroupItemSize.Medium;
                    }


                    ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupLabel label = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupLabel();
                    group.Items.Add(label);
                    controls.Add(label);
                    string locName = string.Format("{0}.{1}", new object[] { "Render", desc.Name });
                    Localizer.Add(label, locName, "TextLine1", desc.Name);
                    Localizer.Add(label, locName, "TextLine2", "");
                    Localizer.Add(label, "Reporting.Descriptions", string.Format("{0}.{1}", new object[] { desc.ComponentType.Name, desc.Name }), "ToolTipBody", desc.Name, false);

                    _modeComboBox = new ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox();
                    separatorGroup.Items.Add(_modeComboBox);
                    controls.Add(_modeComboBox);
                    _modeComboBox.KeyTip = "RM";
                    _modeComboBox.Tag = desc;
                    // DropDownList limits the choice to the listed PageBandMode entries; free text
                    // cannot be typed.
                    _modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    _modeComboBox.MinimumSize = _modeComboBox.MaximumSize = new Size(100, 0);
                    _modeComboBox.Items.Clear();

                    // One entry per PageBandMode value. Each is wrapped so its shown text can be
                    // localized, while AssociatedObject keeps the enum value that is written back.
                    foreach (PageBandMode pbm in Enum.GetValues(typeof(PageBandMode)))
                    {
                        GarteTo.Reporting.Designer.RibbonUI.Localization.LocalizationWrap wrap = new GarteTo.Reporting.Designer.RibbonUI.Localization.LocalizationWrap(pbm);
                        wrap.TextChanged += wrapItem_TextChanged;
                        Localizer.Add(wrap, pbm.GetType().Name + pbm.ToString(), "Text", pbm.ToString());
                        _modeComboBox.Items.Add(wrap);
                    }

                    _modeComboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
                }
            }
            return modeGroup;
        }

        private void wrapItem_TextChanged(object sender, EventArgs e)
        {
            // Reassigning the item to its own index makes the combo box show the wrap's new
            // localized text.
            _modeComboBox.Items[_modeComboBox.Items.IndexOf(sender)] = sender;
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selection changes made by Update while it loads values, so loading never
            // writes back to the controls.
            if (componentInit)
            {
                return;
            }
            ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox combo = (ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox)sender;
            // Index -1 is what Update sets when the selected controls disagree; nothing is written
            // then.
            if (combo.SelectedIndex != -1)
            {
                PropertyDescriptor desc = (PropertyDescriptor)combo.Tag;
                // Writes the wrapped PageBandMode value through the base class's SetPropertyValue.
                SetPropertyValue(desc.Name, ((GarteTo.Reporting.Designer.RibbonUI.Localization.LocalizationWrap)combo.SelectedItem).AssociatedObject);
            }
        }

        public override void Update()
        {
            // Stays set for the whole refresh, so the numeric and combo change handlers return
            // early during these programmatic updates.
            componentInit = true;
            // With no designer, document or selection, the editors keep whatever values they last
            // showed.
            if (this._designer != null && this._designer.Document != null && this._designer.Selection.Selection.Count > 0)
            {
                bool firstInit = true;
                foreach (GarteTo.Reporting.DOM.ReportControl rc in _designer.Selection.Selection)
                {
                    Type t = rc.GetType();
                    // Exact type match: controls of a derived type are skipped.
                    if (t == _type)
                    {
                        // The first matching control sets every editor; later ones only mark
                        // editors whose value differs from it as mixed.
                        if (firstInit)
                        {
                            firstInit = false;
                            foreach (ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem item in controls)
                            {
                                ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox checkBox = item as ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox;
                                ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown updown = item as ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown;
                                if (checkBox != null)
                                {
                                    PropertyDescriptor desc = checkBox.Tag as PropertyDescriptor;
                                    // The property must hold a bool. Both Checked and CheckState
                                    // are set, so the box leaves any earlier Indeterminate state.
                                    checkBox.Checked = (bool)desc.GetValue(rc);
                                    checkBox.CheckState = checkBox.Checked ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                                }
                                else if (updown != null)
                                {
                                    // The step is one grid step converted from the internal unit
                                    // to the document's metric unit and rounded to three places.
                                    // For example, a grid step worth 0.25 in the metric unit makes
                                    // each arrow click move by 0.25.
                                    updown.Increment = (decimal)Math.Round(Framework.Drawing.Unit.Convert(_designer.Document.GridStep
                                        , Framework.Drawing.Unit.InternalUnit, _designer.Document.MetricUnit), 3);
                                    PropertyDescriptor desc = updown.Tag as PropertyDescriptor;
                                    decimal val = (decimal)Framework.Drawing.Unit.Convert(Convert.ToDouble(desc.GetValue(rc)),
                                        Framework.Drawing.Unit.InternalUnit, _designer.Document.MetricUnit);
                                    // The box passes through 0 and 1 before taking the real value.
                                    // Because componentInit is set, numericUpDown_Change returns
                                    // without writing at each step.
                                    updown.Value = new decimal(0);
                                    updown.Value = new decimal(1);
                                    updown.Value = val;
                                }
                                else if (item is ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox)
                                {
                                    ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox combo = (ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox)item;
                                    PropertyDescriptor desc = combo.Tag as PropertyDescriptor;
                                    // Selects the entry whose wrapped enum equals the control's
                                    // Mode; if none matches, the earlier selection stays.
                                    PageBandMode rptMode = (PageBandMode)desc.GetValue(rc);
                                    foreach (GarteTo.Reporting.Designer.RibbonUI.Localization.LocalizationWrap lw in combo.Items)
                                    {
                                        if ((PageBandMode)lw.AssociatedObject == rptMode)
                                        {
                                            combo.SelectedItem = lw;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupItem item in controls)
                            {
                                ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox checkBox = item as ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox;
                                ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown updown = item as ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown;
                                if (checkBox != null)
                                {
                                    PropertyDescriptor desc = checkBox.Tag as PropertyDescriptor;
                                    bool isChecked = (bool)desc.GetValue(rc);
                                    // A value that differs from the first control's shows as
                                    // Indeterminate.
                                    if (isChecked != checkBox.Checked)
                                    {
                                        checkBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                                    }
                                }
                                else if (updown != null)
                                {
                                    PropertyDescriptor desc = updown.Tag as PropertyDescriptor;
                                    double val = Framework.Drawing.Unit.Convert(Convert.ToDouble(desc.GetValue(rc)),
                                                 Framework.Drawing.Unit.InternalUnit, _designer.Document.MetricUnit);
                                    double val1 = Convert.ToDouble(updown.Value);
                                    // Values are compared as doubles after unit conversion. On a
                                    // mismatch the shown text is cleared to signal mixed values,
                                    // while Value itself is not changed here.
                                    if (val1 != val)
                                    {
                                        updown.NumericUpDown.ResetText();
                                    }
                                }
                                else if (item is ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox)
                                {
                                    ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox combo = (ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupComboBox)item;
                                    PropertyDescriptor desc = combo.Tag as PropertyDescriptor;
                                    PageBandMode rptMode = (PageBandMode)desc.GetValue(rc);
                                    // A disagreement clears the selection to -1, which
                                    // comboBox_SelectedIndexChanged treats as nothing to write.
                                    if (combo.SelectedItem != null && (PageBandMode)((GarteTo.Reporting.Designer.RibbonUI.Localization.LocalizationWrap)combo.SelectedItem).AssociatedObject != rptMode)
                                    {
                                        combo.SelectedIndex = -1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Cleared at the end so later user edits reach the handlers again.
            componentInit = false;
        }

        private void numericUpDown_Change(object sender, EventArgs e)
        {
            if (componentInit)
            {
                return;
            }
            ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown updown = sender as ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupNumericUpDown;
            if (updown != null)
            {
                PropertyDescriptor desc = updown.Tag as PropertyDescriptor;
                if (desc != null)
                {
                    GarteTo.Reporting.CommandModel.CompositeCommand cm = new GarteTo.Reporting.CommandModel.CompositeCommand();
                    foreach (GarteTo.Reporting.DOM.ReportControl rc in _designer.Selection.Selection)
                    {
                        if (_type == rc.GetType())
                        {
                            // The property value must unbox as a double, or this cast throws.
                            double old = (double)desc.GetValue(rc);
                            // The box shows the metric unit, so its value is converted back to the
                            // internal unit before comparing and storing.
                            double newVal = Framework.Drawing.Unit.Convert(Convert.ToDouble(updown.Value), _designer.Document.MetricUnit, Framework.Drawing.Unit.InternalUnit);
                            // Only controls whose value really changes get a ChangePropertyCommand
                            // recording the new and old values. The value is also set directly on
                            // the control.
                            if (old != newVal)
                            {
                                GarteTo.Reporting.CommandModel.ChangePropertyCommand changeProp = new GarteTo.Reporting.CommandModel.ChangePropertyCommand(rc, desc.Name, newVal, old);
                                cm.Commands.Add(changeProp);
                                desc.SetValue(rc, newVal);
                            }
                        }
                    }
                    // When no selected control changed, nothing is recorded or redrawn, so
                    // re-entering the current value leaves the designer untouched.
                    if (cm.Commands.Count > 0)
                    {
                        this._designer.AddCommand(cm);
                        this._designer.UpdateView();
                    }
                }
            }
        }

        /// <summary>
        /// Has no componentInit check. The new value is the box's Checked state after the click,
        /// applied to every selected control of exactly _type whose bool value differs.
        /// </summary>
        private void checkBox_Click(object sender, EventArgs e)
        {
            ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox check = sender as ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupCheckBox;
            if (check != null)
            {
                PropertyDescriptor desc = check.Tag as PropertyDescriptor;
                if (desc != null)
                {
                    GarteTo.Reporting.CommandModel.CompositeCommand cm = new GarteTo.Reporting.CommandModel.CompositeCommand();
                    foreach (GarteTo.Reporting.DOM.ReportControl rc in _designer.Selection.Selection)
                    {
                        if (_type == rc.GetType())
                        {
                            bool old = (bool)desc.GetValue(rc);
                            bool newVal = check.Checked;
                            if (old != newVal)
                            {
                                GarteTo.Reporting.CommandModel.ChangePropertyCommand changeProp = new GarteTo.Reporting.CommandModel.ChangePropertyCommand(rc, desc.Name, newVal, old);
                                cm.Commands.Add(changeProp);
                                desc.SetValue(rc, newVal);
                            }
                        }
                    }
                    // All changes of one click go to the designer as a single composite command,
                    // followed by a view refresh.
                    if (cm.Commands.Count > 0)
                    {
                        this._designer.AddCommand(cm);
                        this._designer.UpdateView();
                    }
                }
            }
        }

    }
}
