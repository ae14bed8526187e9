/*
 * Holds four corner radii as a value type, with property-grid metadata, equality, text
 * round-tripping and unit scaling. The property setters reject negative values. ToString writes
 * the radii in the order left-bottom, left-top, right-top, right-bottom, separated by "; ". Parse
 * splits on ';' and passes the four parts to the constructor in that same order, so their default
 * overloads, both using the invariant culture, read back what was written. ConvertUnits and Clone
 * return new values and leave this one unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model.Drawing
{
	/// <summary>
	/// This is internal struct. The user does not work with him, and therefore it has no
	/// documentation.
	/// </summary>
	[TypeConverter(typeof(GarteTo.Instrumentation.Model.Design.CornerRadiusesConverter))]
	[ComVisible(true)]
	public struct CornerRadiuses : ICloneable
	{
		private double leftTop;
		[LocalizableDescription("Instrumentation.Model.Drawing.Description", "CornerRadiuses.LeftTop",
   "Determines the top left corner.")]
		[XSerializable]
		[Category("Appearance")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[DefaultValue((0))]
		public double LeftTop
		{
			get { return leftTop; }
			set
			{
				// An equal value returns before the sign check. A changed value below zero throws
				// and leaves the field as it was.
				if (leftTop != value)
				{
					if (value < 0)
						throw (ExceptionBuilder.ArgumentNegative("value"));
					leftTop = value;
				}
			}
		}

		private double rightTop;
		[Category("Appearance")]
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Drawing.Description", "CornerRadiuses.RightTop",
							"Determines the top right corner.")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[DefaultValue((0))]
		public double RightTop
		{
			get { return rightTop; }
			set
			{
				// Same rule as LeftTop: only a changed, negative value throws.
				if (rightTop != value)
				{
					if (value < 0)
						throw (ExceptionBuilder.ArgumentNegative("value"));
					rightTop = value;
				}
			}
		}

		private double rightBottom;
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Drawing.Description", "CornerRadiuses.RightBottom",
			"Determines the bottom right corner.")]
		[Category("Appearance")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		[DefaultValue((0))]
		public double RightBottom
		{
			get { return rightBottom; }
			set
			{
				if (rightBottom != value)
				{
					if (value < 0)
						throw (ExceptionBuilder.ArgumentNegative("value"));
					rightBottom = value;
				}
			}
		}

		private double leftBottom;
		[LocalizableDescription("Instrumentation.Model.Drawing.Description", "CornerRadiuses.LeftBottom",
			"Determines the bottom left corner.")]
		[DefaultValue((0))]
		[XSerializable]
		[Category("Appearance")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MeasuredDoubleConverter))]
		public double LeftBottom
		{
			get { return leftBottom; }
			set
			{
				if (leftBottom != value)
				{
					if (value < 0)
						throw (ExceptionBuilder.ArgumentNegative("value"));
					leftBottom = value;
				}
			}
		}

		[Browsable(false)]
		public bool IsEmpty
		{
			// True only when all four radii are exactly zero, so a radius of 0.001 makes it false.
			get { return (leftBottom == 0) && (leftTop == 0) && (rightTop == 0)
				&& (rightBottom == 0); }
		}
		
		static public CornerRadiuses Empty
		{
			get { return new CornerRadiuses(0, 0, 0, 0); }
		}

		/// <summary>
		/// Parameters follow the ToString and Parse order, not the property declaration order, and
		/// are stored without the setters' negative check.
		/// </summary>
		public CornerRadiuses(double leftBottom, double leftTop, double rightTop, double rightBottom)
		{
			this.rightTop = rightTop;
			this.leftTop = leftTop;
			this.rightBottom = rightBottom;
			this.leftBottom = leftBottom;
		}

		public override bool Equals(object obj)
		{
			// Any other type, including null, compares unequal. A boxed CornerRadiuses is unboxed
			// and compared field by field through the == operator.
			if (!(obj is CornerRadiuses))
				return false;
			CornerRadiuses obj1 = (CornerRadiuses )obj;
			return this == obj1;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		public static bool operator ==(CornerRadiuses r1, CornerRadiuses r2)
		{
			return (r1.rightTop == r2.rightTop) && (r1.leftTop == r2.leftTop)
				&& (r1.rightBottom == r2.rightBottom) && (r1.leftBottom == r2.leftBottom);
		}

		public static bool operator !=(CornerRadiuses r1, CornerRadiuses r2)
		{
			// Written as the exact negation of ==, so for any two values exactly one of the two
			// operators is true.
			return (r1.rightTop != r2.rightTop) || (r1.leftTop != r2.leftTop)
				|| (r1.rightBottom != r2.rightBottom) || (r1.leftBottom != r2.leftBottom);
		}

		public override string ToString()
		{
			// The invariant culture keeps the decimal point stable, so the parameterless Parse
			// reads the text back.
			return ToString(null, CultureInfo.InvariantCulture);
		}

		public string ToString(IFormatProvider provider)
		{
			return ToString(null, provider);
		}

		public string ToString(string format)
		{
			return ToString(format, CultureInfo.InvariantCulture);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return leftBottom.ToString(format, provider) + "; " + leftTop.ToString(format, provider)  + "; " 
				+ rightTop.ToString(format, provider) + "; " + rightBottom.ToString(format, provider);
		}

		public static CornerRadiuses Parse(string s)
		{
			// Invariant culture, matching ToString().
			return Parse (s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
		}

		public static CornerRadiuses Parse(string s, IFormatProvider provider)
		{
			return Parse(s, NumberStyles.Float | NumberStyles.AllowThousands, provider);
		}

		public static CornerRadiuses Parse(string s, NumberStyles style)
		{
			// A null provider makes double.Parse use the current culture, unlike the other
			// overloads.
			return Parse(s, style, null);
		}

		public static CornerRadiuses Parse(string s, NumberStyles style, IFormatProvider provider)
		{
			// Splitting "1; 2.5; 3; 4" leaves a leading space on the last three parts, which the
			// leading-white allowance of the Float style accepts. Any count of parts other than
			// four throws.
			string[] parts = s.Split(new char[] {';'});
			if (parts.Length != 4)
				throw (ExceptionBuilder.ArgumentHasInvalidFormat("s"));
			CornerRadiuses res = new CornerRadiuses(double.Parse(parts[0], style, provider),
				double.Parse (parts[1], style, provider), double.Parse(parts[2], style, provider),
				double.Parse(parts[3], style, provider));
			return res;
		}

		public CornerRadiuses ConvertUnits(Unit fromUnit, Unit toUnit)
		{
			// Scales every radius by the ratio of the units' K values. With fromUnit.K = 2 and
			// toUnit.K = 1, a radius of 3 becomes 6.
			double koef = fromUnit.K / toUnit.K;
			return new CornerRadiuses(leftBottom * koef, leftTop * koef, rightTop * koef, rightBottom * koef);
		}

		#region ICloneable Members

		public object Clone()
		{
			// Returns a boxed copy; because the type is a struct, plain assignment copies it too.
			return new CornerRadiuses(LeftBottom, LeftTop, RightTop , RightBottom);
		}

		#endregion
	}
}
