using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Ribbon;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    /// <summary>
    /// Ribbon group with one caption and one editor per browsable property of `_type` in one
    /// category (as GroupRender does for "Render"): a check box for a bool, a numeric up-down for
    /// an int, a list for an enum, a text combo for a string. IsEdited picks the properties; a type
    /// with none gets no group. Every change is one undo step through SetPropertyValue.
    /// </summary>
    internal abstract class CategoryGroupBase : GroupBase
    {
        private readonly string category;
        private readonly string title;
        private readonly string keyTip;
        private readonly Image image;
        /// <summary>
        /// Each editor's Tag holds its property descriptor.
        /// </summary>
        private readonly List<KryptonRibbonGroupItem> editors = new List<KryptonRibbonGroupItem>();

        protected CategoryGroupBase(ReportDesigner designer, Type type, string category, string title, string keyTip, Image image)
            : base(designer, type)
        {
            this.category = category;
            this.title = title;
            this.keyTip = keyTip;
            this.image = image;
        }

        protected virtual bool IsEdited(PropertyDescriptor desc)
        {
            Type t = desc.PropertyType;
            return t == typeof(bool) || t == typeof(int) || t.IsEnum || t == typeof(string);
        }

        protected override KryptonRibbonGroup Create()
        {
            KryptonRibbonGroup group = null;
            KryptonRibbonGroupTriple captions = null;
            KryptonRibbonGroupTriple inputs = null;
            PropertyDescriptorCollection propDescs = TypeDescriptor.GetProperties(_type, new Attribute[] { new CategoryAttribute(category), new BrowsableAttribute(true) });
            propDescs = propDescs.Sort(new PropertyDescriptorComparer());
            foreach (PropertyDescriptor desc in propDescs)
            {
                if (desc.IsReadOnly || !IsEdited(desc))
                    continue;
                if (group == null)
                {
                    group = new KryptonRibbonGroup();
                    group.KeyTipGroup = keyTip;
                    group.Image = image;
                    Localizer.Add(group, category, "TextLine1", title);
                    Localizer.Add(group, category, "TextLine2", "");
                    group.DialogBoxLauncher = false;
                }
                // Captions and editors go in two parallel triples, three rows each.
                if (captions == null || captions.Items.Count == 3)
                {
                    captions = new KryptonRibbonGroupTriple();
                    captions.MaximumSize = captions.MinimumSize = GroupItemSize.Medium;
                    group.Items.Add(captions);
                    inputs = new KryptonRibbonGroupTriple();
                    inputs.MaximumSize = inputs.MinimumSize = GroupItemSize.Medium;
                    group.Items.Add(inputs);
                }
                string locName = string.Format("{0}.{1}", category, desc.Name);
                KryptonRibbonGroupLabel caption = new KryptonRibbonGroupLabel();
                Localizer.Add(caption, locName, "TextLine1", desc.Name);
                Localizer.Add(caption, locName, "TextLine2", "");
                captions.Items.Add(caption);

                KryptonRibbonGroupItem editor;
                if (desc.PropertyType == typeof(bool))
                {
                    KryptonRibbonGroupCheckBox check = new KryptonRibbonGroupCheckBox();
                    check.Click += delegate { if (!componentInit) SetPropertyValue(desc.Name, check.Checked); };
                    editor = check;
                }
                else if (desc.PropertyType == typeof(int))
                {
                    KryptonRibbonGroupNumericUpDown upDown = new KryptonRibbonGroupNumericUpDown();
                    upDown.Minimum = int.MinValue;
                    upDown.Maximum = int.MaxValue;
                    upDown.ValueChanged += delegate { if (!componentInit) SetPropertyValue(desc.Name, (int)upDown.Value); };
                    editor = upDown;
                }
                else
                {
                    KryptonRibbonGroupComboBox combo = new KryptonRibbonGroupComboBox();
                    combo.MinimumSize = combo.MaximumSize = new Size(120, 0);
                    if (desc.PropertyType.IsEnum)
                    {
                        // Only the listed values can be chosen.
                        combo.DropDownStyle = ComboBoxStyle.DropDownList;
                        foreach (object value in Enum.GetValues(desc.PropertyType))
                            combo.Items.Add(value);
                        combo.SelectedIndexChanged += delegate
                        {
                            if (!componentInit && combo.SelectedItem != null)
                                SetPropertyValue(desc.Name, combo.SelectedItem);
                        };
                    }
                    else
                    {
                        // Free text, taken when the box loses the focus or on Enter.
                        combo.DropDownStyle = ComboBoxStyle.DropDown;
                        combo.LostFocus += delegate { SaveText(combo, desc); };
                        combo.KeyDown += delegate(object sender, KeyEventArgs e)
                        {
                            if (e.KeyCode == Keys.Enter)
                                SaveText(combo, desc);
                        };
                    }
                    editor = combo;
                }
                editor.KeyTip = keyTip + editors.Count;
                editor.Tag = desc;
                inputs.Items.Add(editor);
                editors.Add(editor);
            }
            return group;
        }

        private void SaveText(KryptonRibbonGroupComboBox combo, PropertyDescriptor desc)
        {
            object value;
            // A text equal to the selection's common value writes nothing.
            if (componentInit || (TryGetSimplePropertyValue(desc, out value) && combo.Text == (value as string ?? "")))
                return;
            SetPropertyValue(desc.Name, combo.Text);
        }

        /// <summary>
        /// Shows the selection's common value in each editor; where the values differ the editor
        /// is cleared.
        /// </summary>
        public override void Update()
        {
            componentInit = true;
            foreach (KryptonRibbonGroupItem editor in editors)
            {
                PropertyDescriptor desc = (PropertyDescriptor)editor.Tag;
                object value;
                bool same = TryGetSimplePropertyValue(desc, out value);
                if (editor is KryptonRibbonGroupCheckBox)
                    ((KryptonRibbonGroupCheckBox)editor).Checked = same && value is bool && (bool)value;
                else if (editor is KryptonRibbonGroupNumericUpDown)
                    ((KryptonRibbonGroupNumericUpDown)editor).Value = same && value is int ? (int)value : 0;
                else if (desc.PropertyType.IsEnum)
                    ((KryptonRibbonGroupComboBox)editor).SelectedItem = same ? value : null;
                else
                    ((KryptonRibbonGroupComboBox)editor).Text = same ? (value as string ?? "") : "";
            }
            componentInit = false;
        }
    }
}
