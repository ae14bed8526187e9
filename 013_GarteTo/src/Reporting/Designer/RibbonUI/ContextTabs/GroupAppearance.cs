using System;
using System.ComponentModel;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    /// <summary>
    /// The plain "Appearance" switches of the selected type (bools, enums, ints such as ClipText,
    /// RightToLeft, StringTrimming, Angle). Texts, fonts, fills and borders have their own groups.
    /// </summary>
    internal class GroupAppearance : CategoryGroupBase
    {
        public GroupAppearance(ReportDesigner designer, Type type)
            : base(designer, type, "Appearance", "Appearance", "A", RibbonResources.BorderFill16)
        {
        }

        protected override bool IsEdited(PropertyDescriptor desc)
        {
            return desc.PropertyType != typeof(string) && base.IsEdited(desc);
        }
    }
}
