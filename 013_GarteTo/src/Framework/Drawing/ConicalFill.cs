/*
 * Builds a GDI+ PathGradientBrush that imitates a conical gradient over a rectangle. CreateBrush
 * asks CreatePath for a polygon, and GetPoints places that polygon's points on the rectangle
 * border at the angle of every gradient stop and of each of the four corners. GetPoints also fills
 * a colors array in the same order, which becomes the brush's SurroundColors. The corner entries
 * start as Color.Empty; AnglesComparer sorts angles and colours together, and CalculateColor then
 * fills each corner from its angular neighbours. Clone, Equals and GetHashCode cover the same
 * settings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Geometry;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// ConicalFill class is for creating conical brush with GDI+.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ConicalFill : MultiGradientFill
	{
		/// <summary>
		/// Minimum allowed rectangle size
		/// </summary>
		private const int MinAllowedSizeRectangle = 3;

		private double delta;
		private System.Drawing.Color centerColor = System.Drawing.Color.Gray;
		/// <summary>
		/// Starts at a full turn, so a new fill spreads its stops around the whole circle until
		/// TotalAngle is set.
		/// </summary>
		private double totalAngle = 360;
		private double startAngle;

		/// <summary>
		/// Determines the value which assigns the offset radius of the polar coordinates
		/// </summary>
		[LocalizableDescription("Framework.Desriptions", "ConicalFill.Delta", "Determines the value which assigns the offset radius of the polar coordinates")]
		[XSerializable]
		[DefaultValue(0.0)]		
		public double Delta
		{
			get { return delta; }

			set
			{
				// Each setter calls CheckMutable before storing the new value.
				CheckMutable();
				delta = value;
			}
		}

		/// <summary>
		/// Determines color in the cone center.
		/// </summary>
		[XSerializable]
		[DefaultValue(typeof(System.Drawing.Color), "Gray")]		
		[LocalizableDescription("Framework.Desriptions", "ConicalFill.CenterColor", "Determines color in the cone center.")]
		public System.Drawing.Color CenterColor
		{
			get { return centerColor; }

			set
			{
				CheckMutable();
				centerColor = value;
			}
		}

		/// <summary>
		/// Determines the initial angle of use of the colors
		/// spectrum set in the Colors property
		/// </summary>
		[DefaultValue(0.0)]
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "ConicalFill.StartAngle", "Determines the initial angle of use of the colors spectrum set in the Colors property")]
		public double StartAngle
		{
			get { return startAngle; }

			set
			{
				CheckMutable();
				// The C# remainder keeps the sign, so 450 is stored as 90 while -30 stays -30.
				startAngle = value % 360.0;
			}
		}

		/// <summary>
		/// Determines total angle of the sector,
		/// where colors spectrum will be used.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "ConicalFill.TotalAngle", "Determines total angle of the sector, where colors spectrum will be used.")]
		[DefaultValue(0.0)]
		public double TotalAngle
		{
			get { return totalAngle; }

			set
			{
				CheckMutable();
				totalAngle = value;
				// A value within 0.001 of 360 is kept whole so a full turn does not collapse to 0;
				// 720 becomes 0 and 400 becomes 40.
				if (Math.Abs(value - 360) > 0.001)
					totalAngle = totalAngle % 360.0;
			}
		}
		
		/// <summary>
		/// Returns colors[i] unless it is Color.Empty. In that case it finds the nearest non-empty
		/// entries before and after i, wrapping around the array, and blends them by where
		/// angles[i] lies between their angles. If every entry is empty, the backward search wraps
		/// once and returns Transparent.
		/// </summary>
		private System.Drawing.Color CalculateColor(double[] angles, System.Drawing.Color[] colors, int i)
		{
			if (colors[i] == System.Drawing.Color.Empty)
			{
				int backward = i;
				bool backwardPerformed = false;
				while (colors[backward] == System.Drawing.Color.Empty)
				{
					if (backward == 0)
					{
						if (backwardPerformed)
							return System.Drawing.Color.Transparent;
						backward = colors.Length;
						backwardPerformed = true;
					}
					backward--;
				}

				// A non-empty entry is known to exist here, so the forward search, which wraps to
				// index 0, always stops.
				int forward = i;
				while (colors[forward] == System.Drawing.Color.Empty)
				{
					forward++;
					if (forward == colors.Length)
						forward = 0;
				}

				// Angles are normalised into [0, 2π) so negative or over-turned values compare on
				// the same circle.
				double pi2 = 2 * Math.PI;
				double a = (angles[backward] % pi2 + pi2) % pi2;
				double b = (angles[i] % pi2 + pi2) % pi2;
				double c = (angles[forward] % pi2 + pi2) % pi2;

				double eps = 1E-07;
				double u = 0.0;
				double sum = 0.0;
				double v = 0.0;
				// The branch is chosen by the order of the three normalised angles, and sets sum
				// (the span between the backward and forward neighbours) and v (the part of it
				// reached at b). For a=0, b=π/2 and c=π the first branch gives sum=π, v=π/2 and
				// u=0.5.
				if (a <= b && b <= c)
				{
					sum = c - a;
					v = b - a;
				}
				else if (a <= c && c <= b)
				{
					sum = a + 2 * Math.PI - c;
					v = a + 2 * Math.PI - b;
				}
				else if (b <= a && a <= c)
				{
					sum = a + 2 * Math.PI - c;
					v = a - b;
				}
				else if (b <= c && c <= a)
				{
					sum = c + 2 * Math.PI - a;
					v = b + 2 * Math.PI - a;
				}
				else if (c <= a && a <= b)
				{
					sum = c + 2 * Math.PI - a;
					v = b - a;
				}
				else if (c <= b && b <= a)
				{
					sum = a - c;
					v = a - b;
				}
				if (Math.Abs(sum) < eps)
					sum = 0;
				if (Math.Abs(v) < eps)
					v = 0;
				// When both neighbours share an angle, sum is 0 and the division gives NaN or
				// infinity. u then falls back to 0, which selects the backward colour, and it is
				// clamped to [0,1] in every case.
				u = v / sum;
				if (double.IsNaN(u) || double.IsInfinity(u))
					u = 0;
				if (u < 0)
					u = 0;
				if (u > 1)
					u = 1;

				double alpha = colors[backward].A * (1 - u) + colors[forward].A * u;
				double red = colors[backward].R * (1 - u) + colors[forward].R * u;
				double green = colors[backward].G * (1 - u) + colors[forward].G * u;
				double blue = colors[backward].B * (1 - u) + colors[forward].B * u;

				// Channels are truncated, so halfway between red (255,0,0) and blue (0,0,255)
				// gives (127,0,127) at full alpha.
				return System.Drawing.Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
			}

			return colors[i];
		}

		/// <summary>
		/// Returns one border point per angle, in sorted angle order, and replaces colors with the
		/// matching surround colours, so both arrays hold Colors.Count + 4 entries.
		/// </summary>
		private System.Drawing.PointF[] GetPoints(VectorRectangle rect, ref System.Drawing.Color[] colors)
		{
			// Corner angles are reduced with %, which keeps the sign of the rotation. They serve
			// as colour slots and also as the limits used below to pick which side a ray meets.
			double topLeft = (rect.Center - rect.TopLeft).Rotation % (2 * Math.PI);
			double topRight = (rect.Center - rect.TopRight).Rotation % (2 * Math.PI);
			double bottomLeft = (rect.Center - rect.BottomLeft).Rotation % (2 * Math.PI);
			double bottomRight = (rect.Center - rect.BottomRight).Rotation % (2 * Math.PI);

			double[] angles = new double[Colors.Count + 4];
			System.Drawing.Color[] tempColors = new System.Drawing.Color[Colors.Count + 4];
			int i = 0;
			double totalAngleRad = Vector.ToRadians(TotalAngle);
			double startAngleRad = Vector.ToRadians(StartAngle);
			for (int idx = 0; idx < this.Colors.Count; idx++)
			{
				tempColors[i] = this.Colors[idx].Color;
				// A stop's angle is its Portion of TotalAngle added to StartAngle. With Portion
				// 0.5, TotalAngle 360 and StartAngle 90, the stop lies at 3π/2.
				angles[i] = this.Colors[idx].Portion * totalAngleRad + startAngleRad;
				i++;
			}

			// Corner slots are marked Empty so CalculateColor interpolates them.
			tempColors[i] = System.Drawing.Color.Empty;
			angles[i++] = topLeft;

			tempColors[i] = System.Drawing.Color.Empty;
			angles[i++] = topRight;

			tempColors[i] = System.Drawing.Color.Empty;
			angles[i++] = bottomLeft;

			tempColors[i] = System.Drawing.Color.Empty;
			angles[i++] = bottomRight;

			// Array.Sort moves each colour together with its angle key.
			Array.Sort(angles, tempColors, new AnglesComparer());

			colors = new System.Drawing.Color[tempColors.Length];
			for (int idx = 0; idx < colors.Length; idx++)
			{
				colors[idx] = CalculateColor(angles, tempColors, idx);
				// Writing the result back lets a later corner use an earlier corner's blended
				// colour as its neighbour.
				tempColors[idx] = colors[idx];
			}

			System.Drawing.PointF[] points = new System.Drawing.PointF[angles.Length];
			// Half the diagonal is the longest distance from the centre to the border, so the
			// segment from the centre reaches every side.
			double diag = rect.Size.Length / 2;
			int from = 0;
			int idxt = from;
			int idxp = 0;
			// from is 0, so the loop walks each sorted angle once and keeps points in the same
			// order as colors.
			while (idxt < from + angles.Length)
			{
				double pi2 = 2 * Math.PI;
				double angle = (angles[idxt % angles.Length] % pi2 + pi2) % pi2;
				// The corner angles split the circle into four ranges, and each range is mapped to
				// one rectangle side. The point comes from GetCrossPoint of the centre-to-ray
				// segment with that side's two corners.
				if (topLeft <= angle && angle <= topRight)
					points[idxp] = (System.Drawing.PointF)GeometryUtilities.GetCrossPoint(rect.Center, rect.Center + Vector.FromPolar(diag, angle), rect.BottomRight, rect.BottomLeft);
				else if (topRight <= angle && angle <= bottomRight)
					points[idxp] = (System.Drawing.PointF)GeometryUtilities.GetCrossPoint(rect.Center, rect.Center + Vector.FromPolar(diag, angle), rect.TopLeft, rect.BottomLeft);
				else if (bottomRight <= angle && angle <= bottomLeft)
					points[idxp] = (System.Drawing.PointF)GeometryUtilities.GetCrossPoint(rect.Center, rect.Center + Vector.FromPolar(diag, angle), rect.TopLeft, rect.TopRight);
				else
					points[idxp] = (System.Drawing.PointF)GeometryUtilities.GetCrossPoint(rect.Center, rect.Center + Vector.FromPolar(diag, angle), rect.TopRight, rect.BottomRight);

				idxt++;
				idxp++;
			}

			return points;
		}

		private System.Drawing.Drawing2D.GraphicsPath CreatePath(VectorRectangle rect, ref System.Drawing.Color[] colors)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddPolygon(GetPoints(rect, ref colors));
			return path;
		}
		
		/// <summary>
		/// Creates brush based on the rectangular specified.
		/// </summary>
		/// <param name="rect">Rectangular under filling</param>
		/// <returns>The Brush instance.</returns>
		public override System.Drawing.Brush CreateBrush(VectorRectangle rect)
		{
			// Rectangles smaller than 3 in either dimension get no brush, so callers must handle
			// null.
			if (rect.Height < MinAllowedSizeRectangle  || rect.Width < MinAllowedSizeRectangle)
				return null;

			// CreatePath replaces this empty array with one surround colour per path point.
			System.Drawing.Color[] colors = new System.Drawing.Color[0];
			// The path is only needed to build the brush and is disposed here; the returned brush
			// belongs to the caller.
			using(System.Drawing.Drawing2D.GraphicsPath path = CreatePath(rect, ref colors))
			{
				System.Drawing.Drawing2D.PathGradientBrush brush = new System.Drawing.Drawing2D.PathGradientBrush(path);
				brush.CenterColor = CenterColor;
				brush.CenterPoint = (System.Drawing.PointF)Fill.Utilities.GetCenterPoint(rect, Delta, Angle);
				brush.SurroundColors = colors;
				return brush;
			}
		}

		/// <summary>
		/// Core cloning method.
		/// </summary>
		/// <returns>The clone of the fill instance.</returns>
		public override object Clone()
		{
			// Settings pass through the public setters, so the angles go through the same modulo
			// rules, which leave already reduced values unchanged. Each stop is rebuilt from its
			// Color and Portion rather than shared.
			ConicalFill fill = new ConicalFill();

			fill.Angle = Angle;
			fill.StartAngle = StartAngle;
			fill.TotalAngle = TotalAngle;
			fill.Delta = Delta;
			fill.CenterColor = CenterColor;
			foreach(GradientColor color in Colors)
				fill.Colors.Add(new GradientColor(color.Color, color.Portion));

			return fill;
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object.</param>
		/// <returns>True if the specified Object is a Fill equivalent to the current Fill; otherwise, False.</returns>
		public override bool Equals(object obj)
		{
			// Only an object of exactly the same runtime type can be equal, so a derived fill
			// never equals a ConicalFill.
			if (obj == null || GetType() != obj.GetType())
				return false;

            ConicalFill fill = (ConicalFill)obj;
			// Colours are compared by ARGB value, so a named colour equals an unnamed one with the
			// same channels. Angles and portions use exact double comparison.
			if (fill.Angle != Angle || fill.TotalAngle != TotalAngle || fill.StartAngle != StartAngle ||
				fill.delta != delta || fill.Colors.Count != Colors.Count ||
				fill.centerColor.ToArgb() != centerColor.ToArgb())
				return false;

			// Stops must match in order, so the same stops in a different order are unequal.
			for (int i = 0; i < fill.Colors.Count; i++)
			{
				System.Drawing.Color color = fill.Colors[i].Color;
				if (color.ToArgb() != Colors[i].Color.ToArgb() ||
					fill.Colors[i].Portion != Colors[i].Portion)
					return false;
			}

            return true;
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Both inputs are also checked by Equals, so equal fills give equal hash codes.
			return Colors.Count ^ centerColor.ToArgb();
		}
		
		/// <summary>
		/// Orders boxed double keys by their angle normalised into [0, 2π); arguments that are not
		/// doubles compare as equal.
		/// </summary>
		private class AnglesComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				if (x.GetType() == typeof(double) && y.GetType() == typeof(double))
				{
					double angle1 = (double)x;
					double angle2 = (double)y;
					double pi2 = 2 * Math.PI;
					double _angle1 = (angle1 % pi2 + pi2) % pi2;
					double _angle2 = (angle2 % pi2 + pi2) % pi2;
					if (_angle1 == _angle2 && angle1 == angle2)
						return 0;

					// Normalised angles within 1e-6 of each other are ordered by raw value, larger
					// first, so 2π+0.1 sorts before 0.1. Otherwise the smaller normalised angle
					// comes first.
					if (Math.Abs(_angle1 - _angle2) < 0.000001 && angle1 < angle2 || _angle1 - _angle2 > 0.000001)
						return 1;

					if (Math.Abs(_angle1 - _angle2) < 0.000001 && angle1 > angle2 || _angle1 - _angle2 < -0.000001)
						return -1;
				}

				return 0;
			}

			#endregion
		}
	}
}
