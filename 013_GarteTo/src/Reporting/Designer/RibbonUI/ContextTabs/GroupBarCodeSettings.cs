/*
 * Builds the BarCode Settings ribbon group and keeps it in step with the selected bar codes'
 * ShowLabel, LabelPosition, BackColor, BarColor and TextColor properties. Create builds the group
 * only when the type has all five properties, returning null otherwise. The label-position combo
 * box and the three color pickers each have two paths. Tracking handlers push a hovered value with
 * the trailing true argument and undo it through ResetPreviewCommand when tracking ends without a
 * choice. Change handlers reset that tracked value and save the chosen one with SaveValue. Update
 * reads the selection back into the controls and is skipped while doNotUpdate is set.
 */
using System;
using System.Collections.Generic;
using GarteTo.Framework.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Reporting.Designer.RibbonUI.Localization;
using System.Drawing;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    internal class GroupBarCodeSettings : GroupBase
    {
        private bool _showLabel;
        private BarCodeLabelPosition _labelPosition;
        /// <summary>
        /// Hold the last colors saved or read; when the selection does not share a color, Update
        /// sets that color to black.
        /// </summary>
        private Color _backColor, _barColor, _textColor;
        private Controls.KryptonRibbonGroupComboBoxP _cbLabelPosition;
        private KriptonRibbonGroupColorPicker _btBackColor, _btColor, _btTextColor;
        /// <summary>
        /// Runs parallel to the combo's items: index 0 is null for the "None" entry, and each later
        /// index holds the BarCodeLabelPosition shown at the same combo index.
        /// </summary>
        private List<object> _labelPositionList = new List<object>();
        /// <summary>
        /// Set only while SelectedIndexChanged saves ShowLabel and LabelPosition one after the
        /// other, so Update returns early and does not reset the combo between the two saves.
        /// </summary>
        private bool doNotUpdate = false;
        private string
               propertyShowLabel = "ShowLabel"
            , propertyLabelPosition = "LabelPosition"
            , propertyBackColor = "BackColor"
            , propertyBarColor = "BarColor"
            , propertyTextColor = "TextColor";

        public GroupBarCodeSettings(ReportDesigner designer, Type type)
            : base(designer, type)
        { }

        protected override KryptonRibbonGroup Create()
        {
            KryptonRibbonGroup group = null;
            // All five properties must exist; if any is missing, Create returns null and none of
            // the controls below is built.
            if (HasProperty(propertyBackColor) &&
                HasProperty(propertyBarColor) &&
                HasProperty(propertyLabelPosition) &&
                HasProperty(propertyShowLabel) &&
                HasProperty(propertyTextColor))
            {
                group = new KryptonRibbonGroup();
                group.KeyTipGroup = "S";
                group.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BarCodeSettings16;
                Localizer.Add(group, "BarCodeSettings", "TextLine1", "BarCode");
                Localizer.Add(group, "BarCodeSettings", "TextLine2", "Settings");
                group.DialogBoxLauncher = false;

                // add 'space' and label
                KryptonRibbonGroupTriple triple = new KryptonRibbonGroupTriple();
                triple.MaximumSize = GroupItemSize.Small;
                group.Items.Add(triple);

                // label
                KryptonRibbonGroupLabel label = new KryptonRibbonGroupLabel();
                Localizer.Add(label, "BarCodeSettings.LabelPosition", "TextLine1", "Label Position");
                Localizer.Add(label, "BarCodeSettings.LabelPosition", "ToolTipBody", "");
                triple.Items.Add(label);

                _cbLabelPosition = new Controls.KryptonRibbonGroupComboBoxP();
                _cbLabelPosition.KeyTip = "SL";
                triple.Items.Add(_cbLabelPosition);
                
                // The "None" entry is added first so it lands at combo index 0, matching the null
                // that is added to _labelPositionList below.
                LocalizationWrap ow = new LocalizationWrap();
                _cbLabelPosition.Items.Add(ow);
                Localizer.Add(ow, "BarCodeSettings.LabelPosition.None", "Text", "None");
                // DropDownList style stops free typing, so a choice can only come from the entries
                // listed here.
                _cbLabelPosition.DropDownStyle = ComboBoxStyle.DropDownList;
                _cbLabelPosition.SelectedIndexChanged += new EventHandler(_cbLabelPosition_SelectedIndexChanged);
                _cbLabelPosition.TrackingIndex += new EventHandler<Controls.TrackingIndexEventArgs>(_cbLabelPosition_TrackingIndex);
                _labelPositionList.Add(null);
                // Example: if Enum.GetValues yields k positions, combo indexes 1 to k map to them
                // in that order, so the position listed first sits at index 1.
                foreach(BarCodeLabelPosition pos in Enum.GetValues(typeof(BarCodeLabelPosition)))
                {
                    ow = new LocalizationWrap();
                    ow.TextChanged += new EventHandler(owItem_TextChanged);
                    Localizer.Add(ow, "BarCodeSettings.LabelPosition." + pos.ToString(), "Text", pos.ToString());
                    _cbLabelPosition.Items.Add(ow);
                    _labelPositionList.Add(pos);
                }

                // add 'space' and colors
                triple = new KryptonRibbonGroupTriple();
                triple.MaximumSize = GroupItemSize.Medium;
                group.Items.Add(triple);

                _btBackColor = new KriptonRibbonGroupColorPicker(_designer, Localizer);
                _btBackColor.KeyTip = "SB";
                _btBackColor.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BorderFill16;
                _btBackColor.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BorderFill32;
                // Initial picker colors before any Update: transparent for the back color, and
                // black for the bar and text colors.
                _btBackColor.SelectedColor = Color.Transparent;
                _btBackColor.ColorChanged += new EventHandler(_btBackColor_ColorChanged);
                _btBackColor.ColorTracking += new KriptonRibbonGroupColorPicker.ColorChangedEventHandler(_btBackColor_ColorTracking);
                Localizer.Add(_btBackColor, "BarCodeSettings.BackColor", "TextLine1", "Back");
                Localizer.Add(_btBackColor, "BarCodeSettings.BackColor", "TextLine2", "Color");
                Localizer.Add(_btBackColor, "BarCodeSettings.BackColor", "ToolTipBody", "Back Color");
                triple.Items.Add(_btBackColor);

                _btColor = new KriptonRibbonGroupColorPicker(_designer, Localizer);
                _btColor.KeyTip = "SC";
                _btColor.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BarColor16;
                _btColor.ImageLarge = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.BarColor32;
                _btColor.SelectedColor = Color.Black;
                _btColor.ColorChanged += new EventHandler(_btColor_ColorChanged);
                _btColor.ColorTracking += new KriptonRibbonGroupColorPicker.ColorChangedEventHandler(_btColor_ColorTracking);
                Localizer.Add(_btColor, "BarCodeSettings.BarColor", "TextLine1", "Bar");
                Localizer.Add(_btColor, "BarCodeSettings.BarColor", "TextLine2", "Color");
                Localizer.Add(_btColor, "BarCodeSettings.BarColor", "ToolTipBody", "Bar Color");
                triple.Items.Add(_btColor);

                _btTextColor = new KriptonRibbonGroupColorPicker(_designer, Localizer);
                _btTextColor.KeyTip = "ST";
                _btTextColor.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.FontTextColor16;
                _btTextColor.SelectedColor = Color.Black;
                _btTextColor.ColorChanged += new EventHandler(_btTextColor_ColorChanged);
                _btTextColor.ColorTracking += new KriptonRibbonGroupColorPicker.ColorChangedEventHandler(_btTextColor_ColorTracking);
                Localizer.Add(_btTextColor, "BarCodeSettings.TextColor", "TextLine1", "Text");
                Localizer.Add(_btTextColor, "BarCodeSettings.TextColor", "TextLine2", "Color");
                Localizer.Add(_btTextColor, "BarCodeSettings.TextColor", "ToolTipBody", "Text Color");
                triple.Items.Add(_btTextColor);
            }
            return group;
        }

        void owItem_TextChanged(object sender, EventArgs e)
        {
            // Writes the item back into the slot it already occupies, found through
            // IndexOf(sender), so the combo sets that entry again after the wrap's localized text
            // changes.
            _cbLabelPosition.Items[_cbLabelPosition.Items.IndexOf(sender)] = _cbLabelPosition.Items[_cbLabelPosition.Items.IndexOf(sender)];
        }

        private void _cbLabelPosition_TrackingIndex(object sender, Controls.TrackingIndexEventArgs e)
        {
            // Index -1 means tracking ended with no entry chosen: the tracked value is reset and
            // the view is redrawn with UpdateView set.
            if (e.Index == -1)
            {
                ResetPreviewCommand();
                _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
                return;
            }
            if (e.Index != 0)
            {
                // A real position is tracked together with ShowLabel true in one call, so both
                // properties are set at once while hovering.
                PropertyAccessor.SetPropertyValue(
                    new PropertyDefinition(propertyLabelPosition, _labelPositionList[e.Index]),
                    new PropertyDefinition(propertyShowLabel, true, false),
                    true);
                return;
            }
            // else
            SetPropertyValue(propertyShowLabel, false, true);
        }

        private void _btTextColor_ColorTracking(object Sender, ColorEventArgs e)
        {
            // Color.Empty is treated as tracking that ended without a choice, so the tracked color
            // is dropped and the view is redrawn instead of applying it.
            if (e.Color.IsEmpty)
            {
                ResetPreviewCommand();
                _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
                return;
            }
            SetPropertyValue(propertyTextColor, e.Color, true);
        }

        private void _btColor_ColorTracking(object Sender, ColorEventArgs e)
        {
            // Follows the same pattern as the text color handler, applied to BarColor.
            if (e.Color.IsEmpty)
            {
                ResetPreviewCommand();
                _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
                return;
            }
            SetPropertyValue(propertyBarColor, e.Color, true);
        }

        private void _btBackColor_ColorTracking(object Sender, ColorEventArgs e)
        {
            // Follows the same pattern, applied to BackColor.
            if (e.Color.IsEmpty)
            {
                ResetPreviewCommand();
                _designer.UpdateView(new DesignerToolArgs { UpdateView = true });
                return;
            }
            SetPropertyValue(propertyBackColor, e.Color, true);
        }

        private void _cbLabelPosition_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1, which Update sets when the selection disagrees, is ignored, as is any
            // index past the list, so no value is saved for them.
            if (_cbLabelPosition.SelectedIndex < 0 || 
                _cbLabelPosition.SelectedIndex >= _labelPositionList.Count)
                return;
            object selected = _labelPositionList[_cbLabelPosition.SelectedIndex];
            // "None" saves only ShowLabel as false; LabelPosition is left as stored.
            if (selected == null)
            {
                _showLabel = false;
                SaveValue(propertyShowLabel, _showLabel);
                return;
            }
            _showLabel = true;
            // Every non-null entry in _labelPositionList was added as a BarCodeLabelPosition, so
            // the cast matches.
            _labelPosition = (BarCodeLabelPosition)selected;
            //
            // this is done to ensure that both 
            // LabelPosition and ShowLabel are transfered at once
            // not chanching LabelPosition to `Top` on selection
            //
            doNotUpdate = true;
            SaveValue(propertyShowLabel, _showLabel);
            SaveValue(propertyLabelPosition, _labelPosition);
            doNotUpdate = false;
        }

        private void _btTextColor_ColorChanged(object sender, EventArgs e)
        {
            // Resets the tracked color first, then stores and saves the picker's final color.
            ResetPreviewCommand();
            _textColor = _btTextColor.SelectedColor;
            SaveValue(propertyTextColor, _textColor);
        }

        private void _btColor_ColorChanged(object Sender, EventArgs e)
        {
            ResetPreviewCommand();
            _barColor = _btColor.SelectedColor;
            SaveValue(propertyBarColor, _barColor);
        }

        private void _btBackColor_ColorChanged(object Sender, EventArgs e)
        {
            ResetPreviewCommand();
            _backColor = _btBackColor.SelectedColor;
            SaveValue(propertyBackColor, _backColor);
        }
        
        public override void Update()
        {
            if (doNotUpdate)
                return;
            componentInit = true;            
            bool isEqual;
            bool s;
            // When the selected bar codes agree on LabelPosition, ShowLabel decides between "None"
            // at index 0 and the position's own index; otherwise the combo shows no entry, at
            // index -1.
            object p = GetOnlyPropertyValue(propertyLabelPosition, out isEqual);
            object l = GetOnlyPropertyValue(propertyShowLabel, out s);
            if (isEqual)
            {
                // With ShowLabel true, the combo index comes from IndexOf on _labelPositionList,
                // which matches the boxed enum added in Create; for example, the first enum
                // position gives index 1.
                _labelPosition = (BarCodeLabelPosition)p;
                _showLabel = (bool)l;
                if (!_showLabel)
                    _cbLabelPosition.SelectedIndex = 0;
                else
                    _cbLabelPosition.SelectedIndex = _labelPositionList.IndexOf(_labelPosition);
            }
            else
                _cbLabelPosition.SelectedIndex = -1;
            
            // Each color is read the same way: a shared value is shown as is, and differing values
            // fall back to black in the picker.
            isEqual = false;
            object val = GetOnlyPropertyValue(propertyBarColor, out isEqual);
            if (isEqual)
                _barColor = (Color)val;
            else
            {
                _barColor = Color.Black;
            }
            
            isEqual = false;
            val = GetOnlyPropertyValue(propertyBackColor, out isEqual);
            if (isEqual)
                _backColor = (Color)val;
            else
            {
                _backColor = Color.Black;
            }
            
            isEqual = false;
            val = GetOnlyPropertyValue(propertyTextColor, out isEqual);
            if (isEqual)
                _textColor = (Color)val;
            else
            {
                _textColor = Color.Black;
            }
            // The pickers are set only after all three reads, while componentInit is still true.
            _btColor.SelectedColor = _barColor;
            _btBackColor.SelectedColor = _backColor;
            _btTextColor.SelectedColor = _textColor;
            componentInit = false;
        }
    }
}
