using System;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model;
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	/// <summary>
	/// Offers possibilities to work with polygon.
	/// </summary>
	[ComVisible(true)]
	public class PolygonElement : Element
	{
		/// <summary>
		/// The array is held by reference, so later changes to the caller's array reshape the
		/// element.
		/// </summary>
		private Vector[] points;

		/// <summary>
		/// Creates new instance of PolygonElement class.
		/// </summary>
		public PolygonElement() : this(new Vector[0])
		{}

		/// <summary>
		/// Creates new instance of PolygonElement class.
		/// </summary>
		/// <param name="points">points array.</param>
		public PolygonElement(Vector[] points)
		{
			this.points = points;
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="OnPaint"]/*' />
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			args.Stream.FillPolygon(fill, points);
			args.Stream.DrawPolygon(stroke, points);
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="GetHitTest"]/*' />
		public override bool GetHitTest(Vector point)
		{
			// The cheap bounding-box test runs first, and the && skips the polygon test for points
			// outside it.
			return GetBoundedBox().Contains(point) && GeometryUtilities.IsIncludePoint(points, point);
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="GetBoundedBox"]/*' />
		public override VectorRectangle GetBoundedBox()
		{
			return GeometryUtilities.GetPolygonBox(points);
		}
	}
}
