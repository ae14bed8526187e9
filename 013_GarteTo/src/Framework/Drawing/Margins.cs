using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// The four margins of a rectangle, in the internal unit.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.MarginsConverter))]
	[ComVisible(true)]
	public struct Margins
	{
		private double top;
		private double bottom;
		private double left;
		private double right;

		public static readonly Margins Empty = new Margins(0);

		public Margins(double top, double bottom, double left, double right)
		{
			this.top = top;
			this.bottom = bottom;
			this.left = left;
			this.right = right;
		}

		public object Clone()
		{
			return this;
		}

		public Margins(double all) : this(all, all, all, all)
		{
		}

		public double Top { get { return top; } set { top = value; } }

		public double Bottom { get { return bottom; } set { bottom = value; } }

		public double Left { get { return left; } set { left = value; } }

		public double Right { get { return right; } set { right = value; } }

		/// <summary>
		/// Width and height the margins take together.
		/// </summary>
		[Browsable(false)]
		public Vector Size { get { return new Vector(left + right, top + bottom); } }

		[Browsable(false)]
		public bool IsEmpty { get { return top == 0 && bottom == 0 && left == 0 && right == 0; } }

		public Margins ConvertUnits(Unit from, Unit to)
		{
			return new Margins(Unit.Convert(top, from, to), Unit.Convert(bottom, from, to), Unit.Convert(left, from, to), Unit.Convert(right, from, to));
		}

		public static Margins Parse(string s)
		{
			return Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads "top; bottom; left; right" as ToString writes it.
		/// </summary>
		public static Margins Parse(string s, CultureInfo culture)
		{
			if(s == null)
				throw ExceptionBuilder.ArgumentNull("s");
			string[] parts = s.Split(';');
			if(parts.Length != 4)
				throw ExceptionBuilder.ArgumentHasInvalidFormat("s");
			return new Margins(double.Parse(parts[0].Trim(), culture), double.Parse(parts[1].Trim(), culture),
				double.Parse(parts[2].Trim(), culture), double.Parse(parts[3].Trim(), culture));
		}

		public string ToString(CultureInfo culture)
		{
			return top.ToString(culture) + "; " + bottom.ToString(culture) + "; " + left.ToString(culture) + "; " + right.ToString(culture);
		}

		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture);
		}

		public override bool Equals(object obj)
		{
			if(!(obj is Margins))
				return false;
			Margins m = (Margins)obj;
			return m.top == top && m.bottom == bottom && m.left == left && m.right == right;
		}

		public override int GetHashCode()
		{
			return top.GetHashCode() ^ bottom.GetHashCode() ^ left.GetHashCode() ^ right.GetHashCode();
		}

		public static bool operator ==(Margins a, Margins b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Margins a, Margins b)
		{
			return !a.Equals(b);
		}
	}
}
