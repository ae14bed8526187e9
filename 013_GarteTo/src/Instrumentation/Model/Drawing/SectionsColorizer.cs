/*
 * Colorizer that maps a portion to the color of the first section whose portion is at or above it,
 * falling back to black when there is none.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Drawing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SectionsColorizer : Colorizer
    {
        private ColorSectionCollection colorSections = new ColorSectionCollection();

        [XSerializable]
        public ColorSectionCollection ColorSections
        {
            get { return colorSections; }
        }

        public override Color GetColor(double portion)
        {
            if (ColorSections.Count != 0)
            {
                // Sorting by portion lets the scan below stop at the first key not under the
                // input; when portions repeat, the first section in the collection wins.
                SortedList colors = new SortedList();
                
                foreach (ColorSection colorSection in ColorSections)
                {
                    if (!colors.ContainsKey(colorSection.Portion))
                        colors.Add(colorSection.Portion, colorSection.Color);
                }

                IList values = colors.GetKeyList();
                IList colorsList = colors.GetValueList();

                int i = 0;
                // E.g. sections 0.3 red and 0.7 blue: portion 0.5 stops at 0.7 and gives blue, 0.3
                // gives red, and 0.9 runs past the end and falls to black.
                for (; (colors.Count > i) && ((double)values[i] < portion); i++);

                if (colors.Count > i)
                    return (Color)colorsList[i];
            }
            return Color.Black;
        }
    }
}
