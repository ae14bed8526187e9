/*
 * Orders paths by their number of items, shallower first, and never returns 0, so paths of equal
 * depth keep no defined order.
 */
using System.Collections;

namespace GarteTo.Reporting.Data.Olap
{
    class NestedFieldsComparer : IComparer 
    {
        public int Compare(object x, object y)
        {
            return DataNavigationManager.StringToPath(x.ToString()).Length < DataNavigationManager.StringToPath(y.ToString()).Length ? -1 : 1;
        }
    }
}
