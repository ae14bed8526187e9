using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Drawing;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Abstract class for all bevels.
    /// </summary>
    [Editor(typeof(FactoryTypeEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(GenericTypeConverter))]
    [ComVisible(true)] 
    public abstract class Bevel : Atom
    {
        /// <summary>
        /// Indicates are the bounds of this border.
        /// </summary>
        /// <param name="rectangle">Area that has border.</param>
        /// <param name="stream">Stream to render bevel shape.</param>
        public abstract void Paint(VectorRectangle rectangle, GraphicStream stream);

        /// <summary>
        /// Get dock bounds.
        /// </summary>
        /// <param name="rectangle">Rectangle to use for calculation.</param>
        /// <returns>Bounds for docking elements.</returns>
        public abstract VectorRectangle GetDockingBounds(VectorRectangle rectangle);

    }
}
