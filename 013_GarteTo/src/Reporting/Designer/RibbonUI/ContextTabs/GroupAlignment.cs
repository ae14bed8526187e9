/*
 * Builds the Alignment ribbon group for the selected report controls and keeps its nine check
 * buttons in step with the selection's alignment property. Create picks the property, preferring
 * TextAlign and falling back to ImageAlign, and returns null when the type has neither, so no
 * group is built. Each button's Tag holds its ContentAlignment, and every button sits in
 * _alignList. A click saves the chosen value and checks only that button, while Update reads the
 * value back from the selection and checks the matching button or none. Create has to run before
 * Update, since it may switch propertyAlign.
 */
using System;
using System.Collections.Generic;
using ComponentFactory.Krypton.Toolkit;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using System.Drawing;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Reporting.Designer.RibbonUI.Localization;
using GarteTo.Reporting.Designer.RibbonUI.Controls;
using GarteTo.Reporting.Designer.Actions;
using GarteTo.Reporting.Designer.RibbonUI.ActionBinds;
using GarteTo.Reporting.Designer.RibbonUI;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    internal class GroupAlignment : GroupBase
    {
        /// <summary>
        /// Holds the last alignment either clicked or read in Update; it keeps its previous value
        /// when the selection disagrees, and Update then unchecks every button instead.
        /// </summary>
        private ContentAlignment _align;
        /// <summary>
        /// Holds all nine alignment buttons in creation order; both AlignButtonClick and
        /// MarkAlignment scan it to set the check marks.
        /// </summary>
        private List<KryptonRibbonGroupButton> _alignList = new List<KryptonRibbonGroupButton>();
        private List<ToolStripMenuItem> _angleList = new List<ToolStripMenuItem>();
        private int _angle;
        /// <summary>
        /// Names the property the group edits; Create may overwrite it with "ImageAlign", and every
        /// later read and save uses the value left here.
        /// </summary>
        private string propertyAlign = "TextAlign";

        public GroupAlignment(ReportDesigner designer, Type type)
            : base(designer, type)
        { }

        protected override KryptonRibbonGroup Create()
        {
            // If the type lacks TextAlign the group edits ImageAlign instead; if it lacks that
            // too, the next check fails and Create returns null.
            if (!HasProperty(propertyAlign))
                propertyAlign = "ImageAlign";
            KryptonRibbonGroup group = null;
            if (HasProperty(propertyAlign))
            {
                group = new KryptonRibbonGroup();
                group.KeyTipGroup = "A";
                group.TextLine1 = "Alignment";
                group.Image = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.Alignment16;
                Localizer.Add(group, "Alignment", "TextLine1", "Alignment");
                Localizer.Add(group, "Alignment", "TextLine2", "");
                group.DialogBoxLauncher = false;

                // 1
                KryptonRibbonGroupTriple triple = new KryptonRibbonGroupTriple();
                // The first triple is the left column, holding the top, middle and bottom buttons;
                // the second and third triples hold the center and right columns in the same
                // order, so the nine buttons form a 3x3 grid matching ContentAlignment.
                triple.MaximumSize = GroupItemSize.Small;
                group.Items.Add(triple);
                // Left_Top
                KryptonRibbonGroupButton align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentTopLeft16;
                align.KeyTip = "TL";
                Localizer.Add(align, "Alignment.AlignTopLeft", "ToolTipBody", "Align Top Left");
                // The Tag carries the ContentAlignment this button stands for; AlignButtonClick
                // and MarkAlignment compare against it, so each of the nine buttons needs a
                // distinct value.
                align.Tag = ContentAlignment.TopLeft;
                align.Click += new EventHandler(AlignButtonClick);
                // Check buttons show a pressed state, which AlignButtonClick and MarkAlignment
                // drive through Checked.
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);
                //Left_Middle
                align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentMiddleLeft16;
                align.KeyTip = "ML";
                Localizer.Add(align, "Alignment.AlignMiddleLeft", "ToolTipBody", "Align Middle Left");
                align.Tag = ContentAlignment.MiddleLeft;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                //Left_Bottom
                align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentBottomLeft16;
                align.KeyTip = "BL";
                Localizer.Add(align, "Alignment.AlignBottomLeft", "ToolTipBody", "Align Bottom Left");
                align.Tag = ContentAlignment.BottomLeft;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                // 2
                triple = new KryptonRibbonGroupTriple();
                triple.MaximumSize = GroupItemSize.Small;
                group.Items.Add(triple);
                // Center_Top
                align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentTopCenter16;
                align.KeyTip = "TC";
                Localizer.Add(align, "Alignment.AlignTopCenter", "ToolTipBody", "Align Top Center");
                align.Tag = ContentAlignment.TopCenter;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                // Center_Middle
                align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentMiddleCenter16;
                align.KeyTip = "MC";
                Localizer.Add(align, "Alignment.AlignMiddleCenter", "ToolTipBody", "Align Middle Center");
                align.Tag = ContentAlignment.MiddleCenter;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                // Center_Bottom
                align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentBottomCenter16;
                align.KeyTip = "BC";
                Localizer.Add(align, "Alignment.AlignBottomCenter", "ToolTipBody", "Align Bottom Center");
                align.Tag = ContentAlignment.BottomCenter;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                // 3
                triple = new KryptonRibbonGroupTriple();
                triple.MaximumSize = GroupItemSize.Small;
                group.Items.Add(triple);

                // Right_Top
                align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentTopRight16;
                align.KeyTip = "TR";
                Localizer.Add(align, "Alignment.AlignTopRight", "ToolTipBody", "Align Top Right");
                align.Tag = ContentAlignment.TopRight;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                // Right_Middle
                align = new KryptonRibbonGroupButton();
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentMiddleRight16;
                align.KeyTip = "MR";
                Localizer.Add(align, "Alignment.AlignMiddleRight", "ToolTipBody", "Align Middle Right");
                align.Tag = ContentAlignment.MiddleRight;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                // Right_Bottom
                align = new KryptonRibbonGroupButton();
                align.KeyTip = "BR";
                align.ImageSmall = global::GarteTo.Reporting.Designer.RibbonUI.RibbonResources.AlignContentBottomRight16;
                Localizer.Add(align, "Alignment.AlignBottomRight", "ToolTipBody", "Align Bottom Right");
                align.Tag = ContentAlignment.BottomRight;
                align.Click += new EventHandler(AlignButtonClick);
                align.ButtonType = GroupButtonType.Check;
                _alignList.Add(align);
                triple.Items.Add(align);

                // 4
                triple = new KryptonRibbonGroupTriple();
                // This fourth triple is added to the group with Large size and no items.
                triple.MaximumSize = GroupItemSize.Large;
                group.Items.Add(triple);
            }
            return group;
        }

        private void AlignButtonClick(object sender, EventArgs e)
        {
            // The handler is attached only to the buttons built in Create, whose Tag is a
            // ContentAlignment, so both casts match.
            _align = (ContentAlignment)((KryptonRibbonGroupButton)sender).Tag;
            // Example: clicking the MiddleCenter button sets _align to MiddleCenter, checks only
            // that button, clears the other eight, and then saves MiddleCenter.
            foreach (KryptonRibbonGroupButton ogbi in _alignList)
                ogbi.Checked = ((ContentAlignment)_align).Equals(ogbi.Tag);
            // The value is saved after the check marks are set, under whichever property Create
            // settled on.
            SaveValue(propertyAlign, _align);
        }

        /// <summary>
        /// Checks the button whose Tag equals align; when UncheckAll is true, every button is
        /// cleared regardless of align.
        /// </summary>
        private void MarkAlignment(ContentAlignment align, bool UncheckAll)
        {
            foreach (KryptonRibbonGroupButton ogbi in _alignList)
                ogbi.Checked = ogbi.Tag.Equals(align) && !UncheckAll;
        }
        
        public override void Update()
        {
            // componentInit stays true while the buttons are re-marked from the selection and is
            // cleared at the end.
            componentInit = true;
            bool isEqual = false;
            // When isEqual comes back false, val is not used and unCheckAll clears every button,
            // so the old value in _align is not shown.
            object val = GetOnlyPropertyValue(propertyAlign, out isEqual);
            bool unCheckAll = false;
            if (isEqual)
                _align = (ContentAlignment)val;
            else
                unCheckAll = true;
            MarkAlignment(_align, unCheckAll);
            componentInit = false;
        }
    }
}
