using System;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace GarteTo.Charts 
{
	/// <summary>
	/// Specifies a line arrow.
	/// </summary>
	[ComVisible(true)]
	public class LineAxisArrow : AxisArrow 
	{
	    private double length;
        private const double defaultLength = 10.0;

		#region Properties
		/// <summary>
		/// Determines arrow length.
		/// </summary>
		[XSerializable]
		[DefaultValue(defaultLength)]
		[LocalizableDescription("Charts.Description", "LineAxisArrow.Length", "Determines arrow length.")]
		public double Length
		{
			get
			{
				return length;
			}
			set
			{
				if (value < 0)
				{
					throw ExceptionBuilder.ArgumentNegative("Length");
				}
				length = value;
			}
		}
		#endregion

		/// <summary>
        /// Creates a new instance of the <b>LineAxisArrow</b> class.
		/// </summary>
		public LineAxisArrow() : this(defaultLength)
		{
		}

		/// <summary>
        /// Creates a new instance of the <b>LineAxisArrow</b> class.
		/// </summary>
		/// <param name="length">Arrow length.</param>
		public LineAxisArrow(double length) 
		{
			this.length = length;
		}			
		
		/// <summary>
		/// Returns size of arrow for the specified axis direction.
		/// </summary>
		/// <returns>Size of arrow.</returns>
		public override Vector GetSize(AxisDirection direction)
		{
			// Only X and Y directions have a size. Any other direction throws
			// NotImplementedException, and Paint throws with it.
			switch (direction)
			{
				case (AxisDirection.X) :
					// With the default length of 10, an X axis gives (10, 0).
					return new Vector(length, 0);
				case (AxisDirection.Y) :
					return new Vector(0, length);
			default:
				throw new NotImplementedException();
			}			
		}
		
		/// <summary>
		/// Draws arrow.
		/// </summary>
		public override void Paint(GraphicStream g, Vector startPoint, AxisDirection direction, 
			Stroke stroke, bool reverse) 
		{
			// The arrow is a single straight line from the start point, running along the axis by
			// the arrow length.
			g.DrawLine(stroke, startPoint, startPoint + GetSize(direction));
		}
	}
}
