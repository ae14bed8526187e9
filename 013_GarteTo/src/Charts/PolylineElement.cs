/*
 * A chart element drawn as one open polyline through a stored point array; painting, hit testing
 * and the bounding box all work from that same array.
 */
using System;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Design;
using System.Runtime.InteropServices;
using Element = GarteTo.Instrumentation.Model.Element;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	public class PolylineElement : Element
	{
		private Vector[] points;
			
		public PolylineElement() : this(new Vector[0]) {}

		public PolylineElement(Vector[] points)
		{
			this.points = points;
		}
		
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			args.Stream.DrawLine(stroke, points);
		}

		/// <summary>
		/// Tolerance is at least 5 units, widened to half the stroke width plus one; a stroke of
		/// width 14 gives 8.
		/// </summary>
		protected bool IsIncludePoint(Vector point, Vector startPoint, Vector endPoint)
		{
			double sensitivity = 5;
			if (Stroke != null)
				sensitivity = Math.Max(sensitivity, (this.Stroke.Width / 2 + 1));

			return GeometryUtilities.IsLineIncludePoint(point, startPoint, endPoint, sensitivity);			
		}

		public override bool GetHitTest(Vector point)
		{
			// Tests each pair of neighbouring points as a segment; with fewer than two points no
			// segment is tested and the base result decides.
			for (int i = 0; i < points.Length - 1; i++)
			{
				if (IsIncludePoint(point, points[i],  points[i+1]))
					return true;
			}
			return base.GetHitTest (point);
		}
		

		public override VectorRectangle GetBoundedBox()
		{
			return GeometryUtilities.GetPolygonBox(points);
		}
	}
}
