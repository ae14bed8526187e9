/*
 * Supports case-insensitive lookup of member names in a sorted list. MemberItem pairs a name with
 * an index and prints as that name. The comparer orders entries by that text ignoring case and can
 * test whether a name matches a list entry by prefix.
 */
using GarteTo.Framework.Text;
using global::QWhale.Common;
using System.Collections;
using System.Collections.Generic;

namespace GarteTo.Reporting.QWhale.Syntax
{
    internal class MemberItem
    {
        public string String;
        public int Index;

        public MemberItem(string s, int index)
        {
            String = s;
            Index = index;
        }

        public override string ToString()
        {
            return String;
        }
    }

    internal class MemberItemComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            return string.Compare(x.ToString(), y.ToString(), true);
        }

        #endregion

        public int PartialCompare(object x, object y)
        {
            string xs = x.ToString();
            string ys = y.ToString();
            // Compares only as many characters as the shorter string has, so "Val" matches "value"
            // and "Value" matches "val".
            return string.Compare(xs, 0, ys, 0, System.Math.Min(xs.Length, ys.Length), true);
        }

        public bool FindPartial(SortList list, string name, out int idx)
        {
            list.FindFirst(name, out idx, this);
            // Checks that idx lies inside the list before reading the entry, then counts a prefix
            // match as found.
            return idx >= 0 && idx < list.Count && PartialCompare(name, list[idx].ToString()) == 0;
        }
    }
}
