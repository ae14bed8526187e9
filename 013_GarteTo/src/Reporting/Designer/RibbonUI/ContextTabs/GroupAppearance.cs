using System;
using System.ComponentModel;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    /// <summary>
    /// The plain "Appearance" switches of the selected type (bools, enums, ints such as ClipText,
    /// RightToLeft, StringTrimming). Texts, fonts, fills, borders, the alignment (Alignment group)
    /// and the angle (Home tab) have their own controls.
    /// </summary>
    internal class GroupAppearance : CategoryGroupBase
    {
        public GroupAppearance(ReportDesigner designer, Type type)
            : base(designer, type, "Appearance", "Appearance", "A", RibbonResources.BorderFill16)
        {
        }

        protected override bool IsEdited(PropertyDescriptor desc)
        {
            return desc.PropertyType != typeof(string) && desc.PropertyType != typeof(System.Drawing.ContentAlignment)
                && desc.Name != "Angle" && base.IsEdited(desc);
        }
    }
}
