/*
 * An axis arrow that takes no room and draws nothing, so an axis that uses it shows no arrow head.
 */
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	public class EmptyAxisArrow : AxisArrow
	{
		public EmptyAxisArrow() : base(){}
		

		/// <summary>
		/// An empty size means layout reserves no space for the arrow.
		/// </summary>
		public override Vector GetSize(AxisDirection direction)
		{
			return Vector.Empty;
		}

		public override void Paint(GraphicStream g, Vector startPoint, AxisDirection direction, Stroke stroke, bool reverse) 		
		{}				
	}
}
