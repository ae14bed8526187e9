using System;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    /// <summary>
    /// The "Data" settings of the selected type (data source, filter, sort and group expressions,
    /// instance count, group order), one editor each.
    /// </summary>
    internal class GroupDataSettings : CategoryGroupBase
    {
        public GroupDataSettings(ReportDesigner designer, Type type)
            : base(designer, type, "Data", "Data", "D", RibbonResources.WindowsDatasSource16)
        {
        }
    }
}
