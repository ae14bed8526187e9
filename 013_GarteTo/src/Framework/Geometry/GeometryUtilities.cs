using System;
using GarteTo.Framework.Drawing;
using System.Drawing.Drawing2D;

namespace GarteTo.Framework.Geometry
{
	/// <summary>
	/// Provides the set of utilities helping to work with geometric primitives and objects.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class GeometryUtilities
	{
		/// <summary>
		/// Tangent magnitude above which GetEllipsePoint treats the angle as vertical. |tan| &gt;
		/// 1000 means within about 0.06 degrees of 90 or 270.
		/// </summary>
		private static readonly double roundingNan = 1000;
		#region public static methods: Ellipse processing
		/// <summary>
		/// Gets the point on the ellipse.
		/// </summary>
		/// <param name="center">The ellipse center.</param>
		/// <param name="radii">The ellipse radii.</param>
		/// <param name="angleInDegrees">The angle in degrees.</param>
		/// <returns>The point on the ellipse.</returns>
		public static Vector GetEllipsePoint(Vector center, Vector radii, double angleInDegrees)
		{
			// Angle 0 points along +X. The result is where a ray from the center at this angle
			// meets the ellipse.
			double angle = System.Math.PI * angleInDegrees / 180.0;
			double a = radii.X;
			double b = radii.Y;
			double tg = System.Math.Tan(angle);

			double x, y;
			if (System.Math.Abs(tg) > roundingNan)
			{
				x = center.X;
				// A negative sine means the angle points near 270 degrees (in any turn), so it
				// takes center.Y - b. Every other near-vertical angle takes center.Y + b.
				if (System.Math.Sin(angle) < 0.0)
					y = center.Y - b;
				else
					y = center.Y + b;
			}
			else if (radii != Vector.Empty)
			{
				// Solves x²/a² + y²/b² = 1 with y = x·tan, and the sign of cos picks the left or
				// right half. With a = b = r this gives r·|cos|.
				x = center.X + System.Math.Sqrt((a * a * b * b) / (b * b + a * a * tg * tg)) *
					System.Math.Sign(System.Math.Cos(angle));
				y = center.Y + (x - center.X) * tg;
			}
			else
			{
				x = center.X;
				y = center.Y;
			}

			return new Vector(x, y);
		}


		/// <summary>
		/// Gets the radius of rectangle with ellipse for specified angle.
		/// </summary>
		/// <param name="ellipseBounds">The bounds of ellipse.</param>
		/// <param name="angle">Rotation angle.</param>
		/// <returns>Lenght of radius.</returns>
		public static double GetEllipseRadius(VectorRectangle ellipseBounds, double angle)
		{
			// Polar radius of the axis-aligned ellipse, with the angle in radians from +X. Width
			// 200 and height 100 give 100 at angle 0 and 50 at π/2.
			double sa = ellipseBounds.Height / 2.0;
			double sb = ellipseBounds.Width / 2.0;

			double cos = System.Math.Cos(angle);
			double sin = System.Math.Sin(angle);

			return sb * sa / System.Math.Sqrt(sa * sa * cos * cos + sb * sb * sin * sin);
		}
		#endregion


		#region public static methods: Line processing
		/// <summary>
		/// Determines whether the line contains the point.
		/// </summary>
		/// <param name="point">The point for testing.</param>
		/// <param name="sPoint">The start point of the line.</param>
		/// <param name="ePoint">The end point of the line.</param>
		/// <param name="accuracy">The accuracy for point detection.</param>
		/// <returns>Returns <b>true</b> if the line contains the specified point, <b>false</b> otherwise.</returns>
		public static bool IsLineIncludePoint(Vector point, Vector sPoint, Vector ePoint, double accuracy)
		{
			// Both vectors are turned by the line's direction so the line lies along X. vpoint.X
			// is then the distance back from ePoint along the line, and vpoint.Y is the sideways
			// offset.
			Vector vline = ePoint - sPoint;
			Vector vpoint = ePoint - point;
			vpoint.Rotation -= vline.Rotation;

			// Accuracy widens only the sideways tolerance. Points beyond either end fail, however
			// close.
			return (vpoint.X <= vline.Length && vpoint.X >= 0.0 && System.Math.Abs(vpoint.Y) < accuracy);
		}


		/// <summary>
		/// Gets the cross point of 2 vectors lines.
		/// </summary>
		/// <param name="aStart">The A-line start.</param>
		/// <param name="aEnd">The A-line end.</param>
		/// <param name="bStart">The B-line start.</param>
		/// <param name="bEnd">The B-line end.</param>
		/// <returns>The cross point.</returns>
		public static Vector GetCrossPoint(Vector aStart, Vector aEnd, Vector bStart, Vector bEnd)
		{
			Vector result = Vector.Empty;

			// A vertical line gives an infinite slope here.
			double aTg = (aStart.Y - aEnd.Y) / (aStart.X - aEnd.X);
			double bTg = (bStart.Y - bEnd.Y) / (bStart.X - bEnd.X);

			double X = 0;
			double Y = 0;

			// Line A is vertical, so X is fixed by A and Y comes from B's equation y = bTg·x + bB.
			// The 0.0001 test also catches a near-vertical A whose slope is finite.
			if ((double.IsInfinity(aTg) || System.Math.Abs(aStart.X - aEnd.X) < 0.0001) &&
			   !double.IsInfinity(bTg))
			{
				double bB = bEnd.Y - bTg * bEnd.X;
				X = aStart.X;
				Y = bTg * X + bB;
			}
			else if (!double.IsInfinity(aTg) &&
				 (double.IsInfinity(bTg) || System.Math.Abs(aStart.X - aEnd.X) < 0.0001))
			{
				double aB = aEnd.Y - aTg * aEnd.X;

				X = bStart.X;
				Y = aTg * X + aB;
			}
			else if (aTg != bTg)
			{
				double aB = aEnd.Y - aTg * aEnd.X;
				double bB = bEnd.Y - bTg * bEnd.X;

				// Solves aTg·x + aB = bTg·x + bB.
				X = (bB - aB) / (aTg - bTg);
				Y = bTg * X + bB;
			}

			result = new Vector(X, Y);
			return result;
		}
		#endregion

		#region public static methods: Pie processing
		/// <summary>
		/// Determines whether the model contains the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="bounds">The model bounds.</param>
		/// <param name="angle">Angle of rotation.</param>
		/// <param name="startAngle">The angle of sweep start.</param>
		/// <param name="sweepAngle">The angle of sweep end.</param>
		/// <param name="accuracy">Accuracy.</param>
		/// <returns>True if the model contains the specified point, false otherwise.</returns>
		public static bool IsPieIncludePoint(Vector point,
			VectorRectangle bounds, double angle, double startAngle, double sweepAngle, double accuracy)
		{
			// Accuracy enlarges both semi-axes so points just outside the edge still count.
			double a = bounds.Size.Width / 2.0 + accuracy;
			double b = bounds.Size.Height / 2.0 + accuracy;

			// Undoes the shape rotation so the ellipse is axis-aligned around the origin.
			Vector rv = RotateVector(point, bounds.Center, Vector.ToRadians(-angle)) - bounds.Center;
			double pointAngle = (Vector.ToDegrees(rv.Rotation) + 360.0) % 360.0;
			// Ellipse equation value. A result of 1 or less means inside the enlarged ellipse.
			double Y = rv.X * rv.X / a / a + rv.Y * rv.Y / b / b;
			double sxAngle = startAngle;
			double swAngle = sweepAngle;

			// A negative sweep becomes the same sector with a positive sweep. Start 30 with sweep
			// -90 becomes start -60 with sweep 90.
			if (swAngle < 0.0)
			{
				sxAngle += swAngle;
				swAngle = -swAngle;
			}

			// Angle of the point from the sector start, wrapped. Point 350 with start -60 gives
			// 50, which is inside a sweep of 90.
			return (Y <= 1.0) && (((pointAngle - sxAngle + 360.0) % 360.0) <= swAngle);
		}
		#endregion

		#region public static methods: Arc processing
		/// <summary>
		/// Determines whether the model contains the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="bounds">The model bounds.</param>
		/// <param name="angle">Angle of rotation.</param>
		/// <param name="startAngle">The angle of sweep start.</param>
		/// <param name="sweepAngle">The angle of sweep end.</param>
		/// <param name="accuracy">Accuracy.</param>
		/// <returns>True if the model contains the specified point, false otherwise.</returns>
		public static bool IsArcIncludePoint(Vector point,
			VectorRectangle bounds, double angle, double startAngle, double sweepAngle, double accuracy)
		{
			Vector pt = RotateVector(point, bounds.Center, Vector.ToRadians(-angle)) - bounds.Center;
			// The point must lie in the pie grown by accuracy and be within accuracy of the
			// outline, measured along the ray from the center.
			double r = GetEllipseRadius(bounds, pt.Rotation);

			return IsPieIncludePoint(point, bounds, angle, startAngle, sweepAngle,
				accuracy) && (System.Math.Abs(pt.Length - r) <= accuracy);
		}
		#endregion



		#region public static methods: Polygon processing
		/// <summary>
		/// One edge's vote for a ray cast from p toward -X. The caller counts the votes to test
		/// parity.
		/// </summary>
		private static bool IsCrossSegment(Vector a, Vector b, Vector p)
		{
			double X = 0;
			double accuracy = 0.00001;

			// A horizontal edge lying on the ray with p between its ends gives no crossing.
			if ((System.Math.Abs(a.Y - b.Y) < accuracy) &&
				(System.Math.Abs(p.Y - a.Y) < accuracy) &&
				((p.X - a.X) * (p.X - b.X) < 0))
				return false;

			// If both ends are strictly above or strictly below p, the ray misses the edge.
			if ((a.Y - p.Y) * (b.Y - p.Y) > 0)
				return false;

			// X coordinate of the edge at height p.Y.
			X = b.X - (b.Y - p.Y) / (b.Y - a.Y) * (b.X - a.X);
			// A p lying on the edge is not counted as a crossing.
			if (System.Math.Abs(X - p.X) < accuracy)
				return false;

			if (X < p.X)
			{
				// A vertex exactly at p.Y counts only for the edge where it is the larger-Y end. A
				// ray passing through a vertex therefore counts once, and one touching a peak or
				// trough counts zero or two.
				if ((System.Math.Abs(a.Y - p.Y) < accuracy) && (a.Y < b.Y))
					return false;

				if ((System.Math.Abs(b.Y - p.Y) < accuracy) && (b.Y < a.Y))
					return false;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether the polygon contains the specified point.
		/// </summary>
		/// <param name="polygonPoints">The polygon points.</param>
		/// <param name="point">The point.</param>
		/// <returns>True if the polygon contains the specified point, false otherwise.</returns>
		public static bool IsIncludePoint(Vector[] polygonPoints, Vector point)
		{
			// Fewer than three points enclose no area.
			if (polygonPoints.Length < 3)
				return false;

			int crossCount = 0;
			for (int i = 0; i < polygonPoints.Length - 1; i++)
				crossCount += (IsCrossSegment(polygonPoints[i], polygonPoints[i + 1], point) ? 1 : 0);

			// Closing edge from the last point back to the first.
			crossCount += (IsCrossSegment(polygonPoints[0],
				polygonPoints[polygonPoints.Length - 1], point) ? 1 : 0);

			// An odd number of crossings means inside (even-odd rule).
			return ((crossCount % 2) == 1);
		}


		/// <summary>
		/// Gets the polygon bounds.
		/// </summary>
		/// <param name="polygonPoints">The polygon points.</param>
		public static VectorRectangle GetPolygonBox(Vector[] polygonPoints)
		{
			// A single point gives zero width and height.
			if (polygonPoints.Length == 0)
				return VectorRectangle.Empty;

			double left = polygonPoints[0].X;
			double top = polygonPoints[0].Y;
			double right = polygonPoints[0].X;
			double bottom = polygonPoints[0].Y;

			foreach (Vector pt in polygonPoints)
			{
				if (left > pt.X)
					left = pt.X;
				if (top > pt.Y)
					top = pt.Y;
				if (right < pt.X)
					right = pt.X;
				if (bottom < pt.Y)
					bottom = pt.Y;
			}

			return new VectorRectangle(left, top, right - left, bottom - top);
		}
		#endregion

		#region public static methods: Vector processing

		/// <summary>
		/// Transforms vector point by matrix.
		/// </summary>	
		/// <param name="v">Vector point to be transformed.</param>	
		/// <param name="m">A matrix.</param>	
		/// <returns>Transformed vector.</returns>
		public static Vector MultiplyVector(Vector v, Matrix m)
		{
			// Elements are [m11, m12, m21, m22, dx, dy], applied row-vector style as in GDI+.
			return new Vector(v.X * m.Elements[0] + v.Y * m.Elements[2] + m.Elements[4],
				v.X * m.Elements[1] + v.Y * m.Elements[3] + m.Elements[5]);
		}


		/// <summary>
		/// Transforms vector array by matrix.
		/// </summary>	
		/// <param name="v">Vector point array to be transformed.</param>	
		/// <param name="m">A matrix.</param>	
		/// <returns>Transformed vector array.</returns>
		public static Vector[] TransformVectors(Vector[] v, Matrix m)
		{
			// A null matrix returns the input array itself, not a copy.
			if (m == null)
				return v;

			Vector[] pa = new Vector[v.Length];

			for (int i = 0; i < v.Length; i++)
				pa[i] = MultiplyVector(v[i], m);

			return pa;
		}


		/// <summary>
		/// Rotates vector for the given angle relative to the center.
		/// </summary>
		/// <param name="v">A point to rotate.</param>
		/// <param name="center">Rotation center.</param>
		/// <param name="alpha">Vector rotation angle in radians.</param>
		/// <returns>Rotated point.</returns>
		public static Vector RotateVector(Vector v, Vector center, double alpha)
		{
			Vector vector = v - center;

			// alpha is in radians. Moving to the center first makes the rotation turn about
			// center, not the origin.
			vector.Rotation += alpha;

			return (vector + center);
		}


		/// <summary>
		/// Returns the matrix which transform object to the center
		/// and around the angle.
		/// </summary>
		/// <param name="center">The point for transformation.</param>
		/// <param name="angle">The angle from X axis.</param>
		/// <returns>Transform matrix.</returns>
		public static Matrix GetTransformMatrix(Vector center, double angle)
		{
			// Rotation by (π/2 - angle) radians about center, which stays fixed. angle = π/2 gives
			// sin 1 and cos 0, the identity.
			double sin = System.Math.Sin(angle);
			double cos = System.Math.Cos(angle);

			double m11 = sin;
			double m12 = cos;
			double m21 = -cos;
			double m22 = sin;

			double dX = center.X * (1 - sin) + center.Y * cos;
			double dY = center.Y * (1 - sin) - center.X * cos;

			// Values are narrowed to float, so large coordinates lose precision.
			return new Matrix((float)m11, (float)m12, (float)m21, (float)m22, (float)dX, (float)dY);
		}


		/// <summary>
		/// Gets the distance between the points.
		/// </summary>
		/// <param name="point1">The first point.</param>
		/// <param name="point2">The second point.</param>
		/// <returns>Distance.</returns>
		public static double GetDistance(Vector point1, Vector point2)
		{
			return System.Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) +
				(point1.Y - point2.Y) * (point1.Y - point2.Y));
		}
		#endregion
	}
}
