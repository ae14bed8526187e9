/*
 * Abstract base for fills that turn a bounding rectangle into a GDI+ Brush and report one
 * replacement color. A shared EmptyFill instance stands for no fill, and IsNullOrEmpty treats null
 * and EmptyFill alike. The nested helpers sort gradient stops by portion and compute an offset
 * center plus a square that covers the rectangle from that center.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.FillTypeConverter))]
	[Editor(typeof(GarteTo.Framework.Drawing.Design.FillEditor), typeof(UITypeEditor))]
	[ComVisible(true)]
	public abstract class Fill : Atom
	{
		internal static ArrayList PatternTypes = new ArrayList();
		private static Fill empty = new EmptyFill();
		public static Fill Empty{get{return empty;}}
		public abstract Brush CreateBrush(VectorRectangle rect);
		public abstract Color GetReplaceColor();
		
		public static bool IsNullOrEmpty(Fill fill)
		{
			// This is an exact type comparison, so a subclass of EmptyFill would not count as
			// empty.
			return fill == null || fill.GetType() == typeof(EmptyFill);
		}

		public override string ToString()
		{
			return GetType().Name;
		}

		public override bool Equals(object obj)
		{
			throw new NotSupportedException();
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		protected class Utilities
		{
			private Utilities(){}

			/// <summary>
			/// In-place bubble sort, ascending by Portion. Each pass carries the smallest remaining
			/// stop down to index i, and a pass with no swap ends the sort early. Equal portions
			/// are never swapped, so they keep their order.
			/// </summary>
			public static void SortColorsByPortion(GradientColorCollection colors)
			{
				for (int i = 1; i < colors.Count; i++)
				{
					bool b = true;
					for (int j = colors.Count - 1; j >= i; j--)
						if (colors[j].Portion < colors[j - 1].Portion)
						{
							 GradientColor c1 = colors[j];
							 colors[j] = colors[j - 1];
							 colors[j - 1] = c1;
							 b = false;
						}
					if (b) break;
				}
			}
			public static Vector GetCenterPoint(VectorRectangle rect, double delta, double angle)
			{
				Vector vector = rect.Size;
				double l = vector.Length;
				// The offset radius is delta times half the diagonal. For example, a 6x8 rectangle
				// has a diagonal of 10, so delta 0.5 moves the center 2.5 units along the angle,
				// which is given in degrees.
				double r = l / 2 * delta;
				Vector offset = Vector.FromPolar(r, Vector.ToRadians(angle));
				Vector center = rect.Center + offset;
				return center;
			}

			public static VectorRectangle GetFillRectangle(VectorRectangle rect, double delta, double angle)
			{
				Vector center = GetCenterPoint(rect, delta, angle);

				Vector tlv = rect.TopLeft - center;
				double tlvl = tlv.Length;
				
				Vector trv = rect.TopRight - center;
				double trvl = trv.Length;

				Vector brv = rect.BottomRight - center;
				double brvl = brv.Length;

				Vector blv = rect.BottomLeft - center;
				double blvl = blv.Length;

				// The radius reaches the farthest corner, so the square around the offset center
				// always covers the whole rectangle.
				double r = Math.Max(Math.Max(tlvl, trvl), Math.Max(brvl, blvl));
				Vector sizeVector = new Vector(r * 2, r * 2);
				VectorRectangle fill = new VectorRectangle(center - sizeVector / 2, sizeVector);
				return fill;
			}
		}
	}
}
