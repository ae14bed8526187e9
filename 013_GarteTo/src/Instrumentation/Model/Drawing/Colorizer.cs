using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model.Drawing
{
    /// <summary>
    /// Defines the colorizer which used by Scale, RangeSet etc. to colorize PrimaryScale, 
    /// TextItem and other elements, relative to the values.
    /// </summary>
    [Editor(typeof(Design.ColorizerEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class Colorizer
    {
        /// <summary>
        /// Puts a color for the specified value.
        /// </summary>
        /// <param name="portion">Specifies the value for which will be returned the color.</param>
        /// <returns>Color, assigned to the specified value.</returns>
        public abstract Color GetColor(double portion);
    }
}
