using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// A point or a size on the plane, in the internal unit unless said otherwise. Angles are in
	/// radians; ToRadians and ToDegrees convert.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.VectorConverter))]
	[ComVisible(true)]
	public struct Vector
	{
		private double x;
		private double y;

		public static readonly Vector Empty = new Vector(0, 0);

		public Vector(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public Vector(Vector v) : this(v.X, v.Y)
		{
		}

		public Vector(PointF p) : this(p.X, p.Y)
		{
		}

		public Vector(Point p) : this(p.X, p.Y)
		{
		}

		public Vector(SizeF s) : this(s.Width, s.Height)
		{
		}

		public Vector(Size s) : this(s.Width, s.Height)
		{
		}

		public double X { get { return x; } set { x = value; } }

		public double Y { get { return y; } set { y = value; } }

		[Browsable(false)]
		public double Width { get { return x; } set { x = value; } }

		[Browsable(false)]
		public double Height { get { return y; } set { y = value; } }

		/// <summary>
		/// Coordinate by index: 0 is X, 1 is Y.
		/// </summary>
		public double this[int index]
		{
			get
			{
				if(index == 0) return x;
				if(index == 1) return y;
				throw ExceptionBuilder.ArgumentOutOfRange("index");
			}
			set
			{
				if(index == 0) x = value;
				else if(index == 1) y = value;
				else throw ExceptionBuilder.ArgumentOutOfRange("index");
			}
		}

		/// <summary>
		/// Coordinate along an axis.
		/// </summary>
		public double this[Direction direction]
		{
			get { return this[(int)direction]; }
			set { this[(int)direction] = value; }
		}

		[Browsable(false)]
		public double Length
		{
			get { return Math.Sqrt(x * x + y * y); }
			set
			{
				// Setting it keeps the direction (Rotation).
				double rotation = Rotation;
				x = value * Math.Cos(rotation);
				y = value * Math.Sin(rotation);
			}
		}

		/// <summary>
		/// The angle to the X axis in radians. Setting it keeps the length.
		/// </summary>
		[Browsable(false)]
		public double Rotation
		{
			get { return Math.Atan2(y, x); }
			set
			{
				double length = Length;
				x = length * Math.Cos(value);
				y = length * Math.Sin(value);
			}
		}

		[Browsable(false)]
		public bool IsEmpty
		{
			get { return x == 0 && y == 0; }
		}

		/// <summary>
		/// Returns the vector turned by the angle (radians).
		/// </summary>
		public Vector Rotate(double angle)
		{
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			return new Vector(x * cos - y * sin, x * sin + y * cos);
		}

		/// <summary>
		/// Returns the vector turned by a right angle.
		/// </summary>
		public Vector GetPerpendicular()
		{
			return new Vector(-y, x);
		}

		/// <summary>
		/// Returns the projection of this vector on the direction of v.
		/// </summary>
		public Vector GetProjection(Vector v)
		{
			double l2 = v.x * v.x + v.y * v.y;
			if(l2 == 0)
				return Empty;
			return v * ((x * v.x + y * v.y) / l2);
		}

		public Vector ConvertUnits(Unit from, Unit to)
		{
			return new Vector(Unit.Convert(x, from, to), Unit.Convert(y, from, to));
		}

		/// <summary>
		/// Rounds both coordinates to a multiple of the step.
		/// </summary>
		public Vector Quant(double step)
		{
			if(step == 0)
				return this;
			return new Vector(Math.Round(x / step) * step, Math.Round(y / step) * step);
		}

		/// <summary>
		/// Rounds X to a multiple of stepX and Y to a multiple of stepY.
		/// </summary>
		public Vector Quant(double stepX, double stepY)
		{
			return new Vector(stepX == 0 ? x : Math.Round(x / stepX) * stepX, stepY == 0 ? y : Math.Round(y / stepY) * stepY);
		}

		public Vector GetPositiveVector()
		{
			return new Vector(Math.Abs(x), Math.Abs(y));
		}

		public static Vector FromPolar(double length, double angle)
		{
			return new Vector(length * Math.Cos(angle), length * Math.Sin(angle));
		}

		public static double ToRadians(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		public static double ToDegrees(double radians)
		{
			return radians * 180.0 / Math.PI;
		}

		public static Vector Parse(string s)
		{
			return Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads "x; y" (the list separator of the culture or ';').
		/// </summary>
		public static Vector Parse(string s, CultureInfo culture)
		{
			if(s == null)
				throw ExceptionBuilder.ArgumentNull("s");
			if(culture == null)
				culture = CultureInfo.CurrentCulture;
			string[] parts = s.Split(';');
			if(parts.Length != 2)
				throw ExceptionBuilder.ArgumentHasInvalidFormat("s");
			return new Vector(double.Parse(parts[0].Trim(), culture), double.Parse(parts[1].Trim(), culture));
		}

		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture);
		}

		public string ToString(CultureInfo culture)
		{
			return x.ToString(culture) + "; " + y.ToString(culture);
		}

		public override bool Equals(object obj)
		{
			if(!(obj is Vector))
				return false;
			Vector v = (Vector)obj;
			return v.x == x && v.y == y;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 1);
		}

		public static Vector operator +(Vector a, Vector b)
		{
			return new Vector(a.x + b.x, a.y + b.y);
		}

		public static Vector operator -(Vector a, Vector b)
		{
			return new Vector(a.x - b.x, a.y - b.y);
		}

		public static Vector operator -(Vector a)
		{
			return new Vector(-a.x, -a.y);
		}

		public static Vector operator *(Vector a, double k)
		{
			return new Vector(a.x * k, a.y * k);
		}

		public static Vector operator *(double k, Vector a)
		{
			return new Vector(a.x * k, a.y * k);
		}

		/// <summary>
		/// Multiplies coordinate by coordinate.
		/// </summary>
		public static Vector operator *(Vector a, Vector b)
		{
			return new Vector(a.x * b.x, a.y * b.y);
		}

		public static Vector operator /(Vector a, double k)
		{
			return new Vector(a.x / k, a.y / k);
		}

		public static Vector operator /(Vector a, Vector b)
		{
			return new Vector(a.x / b.x, a.y / b.y);
		}

		public static bool operator ==(Vector a, Vector b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(Vector a, Vector b)
		{
			return !(a == b);
		}

		public static implicit operator Vector(PointF p)
		{
			return new Vector(p.X, p.Y);
		}

		public static implicit operator Vector(Point p)
		{
			return new Vector(p.X, p.Y);
		}

		public static implicit operator Vector(SizeF s)
		{
			return new Vector(s.Width, s.Height);
		}

		public static implicit operator Vector(Size s)
		{
			return new Vector(s.Width, s.Height);
		}

		public static implicit operator PointF(Vector v)
		{
			return new PointF((float)v.x, (float)v.y);
		}

		public static explicit operator Point(Vector v)
		{
			return new Point((int)Math.Round(v.x), (int)Math.Round(v.y));
		}

		public static implicit operator SizeF(Vector v)
		{
			return new SizeF((float)v.x, (float)v.y);
		}

		public static explicit operator Size(Vector v)
		{
			return new Size((int)Math.Round(v.x), (int)Math.Round(v.y));
		}
	}
}
