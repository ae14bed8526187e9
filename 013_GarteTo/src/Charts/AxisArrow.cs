using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;


namespace GarteTo.Charts 
{
	/// <summary>
	/// Represents an axis arrow.
	/// </summary>
#pragma warning disable
	[TypeConverter(typeof(GenericTypeConverter))]
	[Editor(typeof(FactoryTypeEditor), typeof(UITypeEditor))]
    [ComVisible(true)]
	public abstract class AxisArrow 
	{
		/// <summary>
		/// Returns size of arrow for the specified axis direction.
		/// </summary>
		/// <returns>Size of arrow.</returns>
		public abstract Vector GetSize(AxisDirection direction);
		
		/// <summary>
		/// Draws arrow.
		/// </summary>
		public abstract void Paint(GraphicStream g, Vector startPoint, AxisDirection direction, 
			Stroke stroke, bool reverse);
	}
#pragma warning restore
}
