using System;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Charts.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Utilities;
using System.ComponentModel;

namespace GarteTo.Charts
{
    /// <summary>
    /// Abstract base class for mapping series values to color, shape and line stroke of elements.
    /// </summary>
    [ComVisible(true)]
    [TypeConverter(typeof(GenericTypeConverter))]
    [Editor(typeof(PaletteTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public abstract class Palette
    {
        /// <summary>
        /// Occurs when the setting of the palette changed.
        /// </summary>
        public event EventHandler PaletteChanged;

        /// <summary>
        /// Returns color corresponding to specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public abstract Color GetColor(int index);
		
        /// <summary>
        /// Returns line stroke corresponding to specified index.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="width">The width.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public abstract Stroke GetLineStroke(Color color, double width, int index);
		
        /// <summary>
        /// Returns shape corresponding to specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public abstract ShapeBase GetShape(int index);
		
        /// <summary>
		/// Gets the fill corresponding to the given index.<see cref="Fill"/>
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public virtual Fill GetFill(int index)
        {
            // The default fill is a solid fill of the index colour; override this to supply other
            // fills.
            return new SolidFill(GetColor(index));
        }

        /// <summary>
        /// Raises the PaletteChanged event.
        /// </summary>
        protected virtual void OnPaletteChanged()
        {
            // With no subscribers, nothing is raised. Subclasses call this after changing a
            // setting.
            if(PaletteChanged != null)
                PaletteChanged(this, new EventArgs());
        }
    }
}
