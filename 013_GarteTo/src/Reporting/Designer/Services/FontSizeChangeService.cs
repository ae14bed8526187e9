using System;
using GarteTo.Reporting.CommandModel;
using GarteTo.Framework.Drawing;
using PCDOM = GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM;
using System.Drawing;

namespace GarteTo.Reporting.Designer.Services
{
    /// <summary>
    /// Note that only the control with font is to take into consideration.
    /// Other  controls will be unaffected.
    /// </summary>
    internal class FontSizeChangeService
    {
        public enum Direction
        {
            Increase,
            Decrease
        }

        public enum FontChangeType
        {
            ChangeByOneUnit,
            UseStandartTable
        }

        #region Table of F(dimension)
        /// <summary>
        /// Must stay in ascending order. NextFont moves one index down or up to get the next
        /// smaller or larger size.
        /// </summary>
        private int[] fontTable = new int[] {
8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72
};
        #endregion

        #region Private class routines
        /// <summary>
        /// Discovery nearest element index of the passed in array.
        /// </summary>
        /// <param name="arr">in array.</param>
        /// <param name="element">in value if indexer element.</param>
        /// <returns>index of nearest element</returns>
        private int FindNearestArrayElementIndex(Array arr, double element)
        {
            // Returns -1 only for an empty array. Elements are cast to int, so the array must hold
            // ints.
            int answ = -1;
            double val = double.MaxValue;
            for (int i = 0; i < arr.Length; i++)
            {
                // The strict "<" keeps the earlier element on a tie. For example, 15 is 1 away
                // from both 14 and 16 and resolves to 14, at index 5.
                if (Math.Abs((int)arr.GetValue(i) - element) < val)
                {
                    answ = i;
                    val = Math.Abs((int)arr.GetValue(i) - element);
                }
            }
            return answ;
        }

        /// <summary>
        /// Takes Nearest font.
        /// </summary>
        /// <param name="changeType">font change type</param>
        /// <param name="direction">font change direction</param>
        /// <param name="size">current font size</param>
        /// <returns></returns>
        private double NextFont(FontSizeChangeService.FontChangeType changeType,
            FontSizeChangeService.Direction direction,
            double size)
        {

            // Steps by exactly one point and does not clamp the result to the table range.
            if (changeType == FontChangeType.ChangeByOneUnit)
            {
                if (direction == Direction.Increase)
                {
                    size += 1;
                }
                else
                {
                    size -= 1;
                }
            }
            else//changeType == FontChangeType.UseStandartTable
            {
                // Snaps to the nearest table size first, then steps one entry. For example, 13
                // snaps to 12 (index 4), then goes up to 14 or down to 11.
                int index = this.FindNearestArrayElementIndex(fontTable, size);
                if (direction == Direction.Decrease)
                {
                    // At either end the index stays put: 8 decreased stays 8, and 72 increased
                    // stays 72. Sizes outside the table still snap, so 100 increased gives 72.
                    if (index > 0) index--;
                    size = fontTable[index];
                }
                else
                {
                    if (index + 1 < fontTable.Length) index++;
                    size = fontTable[index];
                }
            }
            return size;
        }
        #endregion//Private class routines

        /// <summary>
        /// Applies font change to selected objects 
        /// </summary>
        /// <param name="designer">designer we will apply font change to</param>
        /// <param name="changeType">font change type</param>
        /// <param name="direction">font change direction</param>
        /// <param name="assignerService">Service that help us to apply<br />
        /// font c hange for a few selected elements that intersect for example.</param>
        public void ApplyFontSizeChange(ReportDesigner designer,
            FontChangeType changeType,
            Direction direction,
            PropertyAssignerService assignerService)
        {
            // Every per-control change goes into one composite command, so a single undo reverts
            // the whole selection.
            CompositeCommand cc = new CompositeCommand();
            ReportDesigner.MergablePropertyValue mpv =
                designer.GetSelectionMergablePropertyValue(
                11,
                "Font",
                typeof(FontDescriptor),
                "Size",
                typeof(double));
            // Each control steps from its own current size, so controls with mixed sizes keep
            // their differences.
            foreach (PCDOM.ReportControl rc in designer.Selection.Selection)
            {
                object ov = assignerService.GetPropertyValue(
                    "Font",
                    typeof(FontDescriptor),
                    delegate(object old)
                    {
                        return ((FontDescriptor)old).Size;
                    },
                    rc);

                // A null result skips the control. That is how controls without a font stay
                // unaffected.
                if (ov != null)
                {
                    double newFont = Convert.ToDouble(ov);
                    newFont = NextFont(changeType, direction, newFont);

                    assignerService.SetPropertyValue(
                        "Font",
                        typeof(FontDescriptor),
                        delegate(object oldO, object newO)
                        {
                            // Copies the descriptor so the old one is not mutated.
                            FontDescriptor fd =
                                new FontDescriptor((FontDescriptor)oldO);
                            fd.Size = Convert.ToDouble(newO);
                            return fd;
                        },
                        designer,
                        newFont,
                        rc,
                        cc);
                }
            }
            // Only registers an undo entry and refreshes the view when at least one control
            // changed.
            if (cc.Commands.Count > 0)
            {
                designer.AddCommand(cc);
                designer.UpdateView();
            }
        }

    }
}
