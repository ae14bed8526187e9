/*
 * Records which series are being painted in one pass, as a list without duplicates that Clear
 * resets; membership uses the list's equality check.
 */
using System;
using System.Collections;

namespace GarteTo.Charts
{
    [System.Runtime.InteropServices.ComVisible(true)]public class ChartPaintContext
    {
        private ArrayList paintingSeries = new ArrayList();

        public bool IsSeriesPainted(Series series)
        {
            return paintingSeries.Contains(series);
        }

        public void Clear()
        {
            paintingSeries.Clear();
        }

        public void AddSeries(Series series)
        {
            if (!paintingSeries.Contains(series))
                paintingSeries.Add(series);
        }
    }
}
