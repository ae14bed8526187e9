/*
 * Fill that paints a round gradient centred on Center. It runs from transparent at the edge,
 * through its colors sorted by portion, to transparent at the centre. CreateBrush builds this as a
 * GDI+ PathGradientBrush. GetReplaceColor averages the colors into one flat substitute. Clone,
 * Equals and GetHashCode work from the center, the radius and each color's ARGB and portion.
 * Setters call CheckMutable before changing anything.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GarteTo.Framework.Serialization;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Represents fill as a set of paint parameters.
	/// </summary>
	internal class MultiGradientSphericalFill : Fill
	{
		#region Constructors
	
		/// <summary>
		/// Initializes a new instance of <see cref="MultiGradientSphericalFill"/> class.
		/// </summary>
		public MultiGradientSphericalFill()
		{}

		/// <summary>
		/// Initializes a new instance of <see cref="MultiGradientSphericalFill"/> class.
		/// </summary>
		public MultiGradientSphericalFill(Vector center, double radius)
		{
			this.center = center;
			this.radius = radius;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Center of spherical gradient.
		/// </summary>
		[XSerializable]
		public Vector Center
		{
			get
			{
				return center;
			}
			set
			{
				CheckMutable();
				center = value;
			}
		}
		private Vector center = Vector.Empty;

		/// <summary>
		/// Gets set of colors.
		/// </summary>
		[XSerializable]
		public GradientColorCollection Colors
		{
			get
			{
				return colors;
			}
		}
		private GradientColorCollection colors = new GradientColorCollection();

		/// <summary>
		/// Radius of spherical gradient. 
		/// </summary>
		[XSerializable]
		public double Radius
		{
			get
			{
				return radius;
			}
			set
			{
				CheckMutable();
				radius = value;
			}
		}
		private double radius;

		#endregion

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="CreateBrush"]/*' />
		public override Brush CreateBrush(VectorRectangle rect)
		{
			// A degenerate target or an empty color set yields a null brush. Otherwise rect plays
			// no part in where the gradient is drawn.
			if (rect.Width <= 0 || rect.Height <= 0)
				return null;

			if (Colors.Count == 0)
			{
				return null;
			}

			GraphicsPath path = new GraphicsPath();
			// Radius is used as the diameter. Center (50,50) with Radius 40 gives the box
			// (30,30,40,40).
			path.AddEllipse((float)(Center.X - Radius/2), 
				(float)(Center.Y - Radius/2), (float)(1 * Radius), (float)(1*Radius));

			PathGradientBrush result = new PathGradientBrush(path);
			result.CenterPoint = new PointF((float)Center.X, (float)Center.Y);

			// Two extra stops hold the transparent ends. Colors at 0.3 and 0.7 give positions 0,
			// 0.3, 0.7 and 1.
			ColorBlend blend = new ColorBlend(Colors.Count + 2);

			// Sorting comes first, because blend positions must ascend. Position 0 is the path
			// edge and 1 is CenterPoint.
			Fill.Utilities.SortColorsByPortion(Colors);
			blend.Positions[0] = 0;
			blend.Colors[0] = System.Drawing.Color.Transparent;
			for(int i = 0; i < Colors.Count; i ++)
			{
				blend.Positions[i + 1] = (float)Colors[i].Portion;
				blend.Colors[i + 1] = Colors[i].Color;
			}
			blend.Positions[Colors.Count + 1] = 1;
			blend.Colors[Colors.Count + 1] = System.Drawing.Color.Transparent;

			result.InterpolationColors = blend;
			return result;
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="GetReplaceColor"]/*' />
		public override System.Drawing.Color GetReplaceColor()
		{
			// Component-wise mean, truncated. Opaque red and opaque blue give (255,127,0,127).
			// With no colors the result is Gray.
			double a = 0;
			double r = 0;
			double g = 0;
			double b = 0;
			foreach(GradientColor color in Colors)
			{
				a += color.Color.A;
				r += color.Color.R;
				g += color.Color.G;
				b += color.Color.B;
			}
			if (Colors.Count != 0)
			{
				a/=Colors.Count;
				r/=Colors.Count;
				g/=Colors.Count;
				b/=Colors.Count;
				return System.Drawing.Color.FromArgb((int)a,(int)r,(int)g,(int)b);
			}
			return System.Drawing.Color.Gray;
		}

		#region ICloneable Members

		/// <inheritdoc />
		public override object Clone()
		{
			// Colors are copied into new GradientColor objects, so editing the clone's list leaves
			// this one untouched.
			MultiGradientSphericalFill result = new MultiGradientSphericalFill(center, radius);
			foreach(GradientColor color in Colors)
			{
				result.Colors.Add(new GradientColor(color.Color, color.Portion));
			}
			return result;
		}

		#endregion

		#region Equals & GetHashCode

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="Equals"]/*' />
		public override bool Equals(object obj)
		{
			// Requires the exact same runtime type. Colors are compared in order by ARGB value, so
			// a named color and an unnamed one with the same value match.
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			MultiGradientSphericalFill another = (MultiGradientSphericalFill) obj;
			if (another.radius != radius || another.Center != Center || another.colors.Count != colors.Count)
			{
				return false;
			}

			for (int i = 0; i < another.colors.Count; i++)
			{
				System.Drawing.Color color = another.colors[i].Color;
				if(color.ToArgb() != colors[i].Color.ToArgb() || another.colors[i].Portion != colors[i].Portion)
				{
					return false;
				}
			}

			return true;
		}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="GetHashCode"]/*' />
		public override int GetHashCode()
		{
			// Uses only the color count and radius, which equal instances share. Zero is
			// special-cased so that 0.0 and -0.0, which Equals treats as equal, hash alike.
			return colors.Count ^ (radius == 0 ? 0 : radius.GetHashCode());
		}		

		#endregion
	}
}
