/*
 * Base for shapes whose outline is a closed polygon. Subclasses return corner points from
 * GetPoints, and CreatePath turns them into a new GraphicsPath on each call, so the caller owns
 * it; ShapeBase.DrawShape and FillShape dispose it after use.
 */
using System;


using System.Drawing;

using System.Drawing.Drawing2D;


using System.Drawing.Design;


using GarteTo.Framework.Localization;

using GarteTo.Framework.Serialization;



namespace GarteTo.Framework.Drawing

{
	[System.Runtime.InteropServices.ComVisible(true)]

	public abstract class PolygonShape : ShapeBase

	{

		public abstract Vector[] GetPoints(Vector location, Vector size);



		public PolygonShape()

		{

		}

		/// <summary>

		/// Creates GraphicsPath object for the shape.

		/// </summary>

		/// <param name="rect">Bounds of the shape.</param>

		/// <returns>Created GraphicsPath object.</returns>

		public override GraphicsPath CreatePath(RectangleF rect)

		{

			GraphicsPath path = new GraphicsPath();

			Vector[] points = GetPoints((Vector)rect.Location, (Vector)rect.Size);

			if (points == null || points.Length == 0) 

			{

				throw new InvalidOperationException( "No points to create GraphicsPath");

			}

			PointF[] pointsF = new PointF[points.Length];

			for (int i = 0; i < points.Length; ++i)

			{

				pointsF[i] = (PointF)points[i];

			}

			// AddPolygon closes the figure, so the last point joins back to the first without
			// GetPoints repeating it.
			path.AddPolygon(pointsF);

			return path;

		}

	}

}
