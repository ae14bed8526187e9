using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// A rectangle given by its location (top-left corner) and size. The size may be negative;
	/// GetPositiveRectangle turns it to the same area with a positive size.
	/// </summary>
	[Serializable]
	[ComVisible(true)]
	public struct VectorRectangle
	{
		private Vector location;
		private Vector size;

		public static readonly VectorRectangle Empty = new VectorRectangle(0, 0, 0, 0);

		public VectorRectangle(Vector location, Vector size)
		{
			this.location = location;
			this.size = size;
		}

		public VectorRectangle(double x, double y, double width, double height)
		{
			this.location = new Vector(x, y);
			this.size = new Vector(width, height);
		}

		public VectorRectangle(RectangleF r) : this(r.X, r.Y, r.Width, r.Height)
		{
		}

		public Vector Location { get { return location; } set { location = value; } }

		public Vector Size { get { return size; } set { size = value; } }

		public double Left { get { return location.X; } }

		public double Top { get { return location.Y; } }

		public double Right { get { return location.X + size.X; } }

		public double Bottom { get { return location.Y + size.Y; } }

		public double Width { get { return size.X; } set { size.X = value; } }

		public double Height { get { return size.Y; } set { size.Y = value; } }

		public double X { get { return location.X; } set { location.X = value; } }

		public double Y { get { return location.Y; } set { location.Y = value; } }

		public Vector TopLeft { get { return location; } }

		public Vector TopRight { get { return new Vector(Right, Top); } }

		public Vector BottomLeft { get { return new Vector(Left, Bottom); } }

		public Vector BottomRight { get { return location + size; } }

		public Vector Center { get { return location + size / 2; } }

		public double CenterX { get { return Left + Width / 2; } }

		public double CenterY { get { return Top + Height / 2; } }

		public Vector TopCenter { get { return new Vector(Left + Width / 2, Top); } }

		public Vector BottomCenter { get { return new Vector(Left + Width / 2, Bottom); } }

		public Vector LeftCenter { get { return new Vector(Left, Top + Height / 2); } }

		public Vector RightCenter { get { return new Vector(Right, Top + Height / 2); } }

		[Browsable(false)]
		public bool IsEmpty { get { return size.X == 0 && size.Y == 0 && location.X == 0 && location.Y == 0; } }

		/// <summary>
		/// The same area with a non-negative size.
		/// </summary>
		public VectorRectangle GetPositiveRectangle()
		{
			double left = Math.Min(Left, Right);
			double top = Math.Min(Top, Bottom);
			return new VectorRectangle(left, top, Math.Abs(Width), Math.Abs(Height));
		}

		/// <summary>
		/// Snaps the left and right edges to multiples of stepX and the top and bottom edges to
		/// multiples of stepY (a step of 0 leaves that axis alone).
		/// </summary>
		public VectorRectangle Quant(double stepX, double stepY)
		{
			return QuantX(stepX).QuantY(stepY);
		}

		public VectorRectangle QuantX(double step)
		{
			if (step == 0)
				return this;
			double left = Math.Round(Left / step) * step;
			double right = Math.Round(Right / step) * step;
			return new VectorRectangle(left, Top, right - left, Height);
		}

		public VectorRectangle QuantY(double step)
		{
			if (step == 0)
				return this;
			double top = Math.Round(Top / step) * step;
			double bottom = Math.Round(Bottom / step) * step;
			return new VectorRectangle(Left, top, Width, bottom - top);
		}

		public bool Contains(Vector point)
		{
			VectorRectangle r = GetPositiveRectangle();
			return point.X >= r.Left && point.X <= r.Right && point.Y >= r.Top && point.Y <= r.Bottom;
		}

		public bool Contains(VectorRectangle rect)
		{
			VectorRectangle r = rect.GetPositiveRectangle();
			return Contains(r.TopLeft) && Contains(r.BottomRight);
		}

		public bool IntersectsWith(VectorRectangle rect)
		{
			return !(this & rect).GetPositiveRectangle().IsEmptyArea();
		}

		private bool IsEmptyArea()
		{
			return Width <= 0 || Height <= 0;
		}

		/// <summary>
		/// Grows every side by the given amounts.
		/// </summary>
		public VectorRectangle Expand(double dx, double dy)
		{
			return new VectorRectangle(Left - dx, Top - dy, Width + 2 * dx, Height + 2 * dy);
		}

		public VectorRectangle Expand(double d)
		{
			return Expand(d, d);
		}

		public VectorRectangle Expand(Margins margins)
		{
			return new VectorRectangle(Left - margins.Left, Top - margins.Top,
				Width + margins.Left + margins.Right, Height + margins.Top + margins.Bottom);
		}

		/// <summary>
		/// Shrinks every side by the given amounts.
		/// </summary>
		public VectorRectangle Shrink(double dx, double dy)
		{
			return Expand(-dx, -dy);
		}

		public VectorRectangle Shrink(double d)
		{
			return Expand(-d, -d);
		}

		public VectorRectangle Shrink(Margins margins)
		{
			return new VectorRectangle(Left + margins.Left, Top + margins.Top,
				Width - margins.Left - margins.Right, Height - margins.Top - margins.Bottom);
		}

		public VectorRectangle ConvertUnits(Unit from, Unit to)
		{
			return new VectorRectangle(location.ConvertUnits(from, to), size.ConvertUnits(from, to));
		}

		/// <summary>
		/// The smallest rectangle holding both.
		/// </summary>
		public static VectorRectangle Union(VectorRectangle a, VectorRectangle b)
		{
			a = a.GetPositiveRectangle();
			b = b.GetPositiveRectangle();
			double left = Math.Min(a.Left, b.Left);
			double top = Math.Min(a.Top, b.Top);
			double right = Math.Max(a.Right, b.Right);
			double bottom = Math.Max(a.Bottom, b.Bottom);
			return new VectorRectangle(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The common part of two rectangles; Empty where they do not meet.
		/// </summary>
		public static VectorRectangle operator &(VectorRectangle a, VectorRectangle b)
		{
			a = a.GetPositiveRectangle();
			b = b.GetPositiveRectangle();
			double left = Math.Max(a.Left, b.Left);
			double top = Math.Max(a.Top, b.Top);
			double right = Math.Min(a.Right, b.Right);
			double bottom = Math.Min(a.Bottom, b.Bottom);
			if(right < left || bottom < top)
				return Empty;
			return new VectorRectangle(left, top, right - left, bottom - top);
		}

		public static bool operator ==(VectorRectangle a, VectorRectangle b)
		{
			return a.location == b.location && a.size == b.size;
		}

		public static bool operator !=(VectorRectangle a, VectorRectangle b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is VectorRectangle && (VectorRectangle)obj == this;
		}

		public override int GetHashCode()
		{
			return location.GetHashCode() ^ (size.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return location.ToString() + "; " + size.ToString();
		}

		public static implicit operator VectorRectangle(RectangleF r)
		{
			return new VectorRectangle(r.X, r.Y, r.Width, r.Height);
		}

		public static implicit operator VectorRectangle(Rectangle r)
		{
			return new VectorRectangle(r.X, r.Y, r.Width, r.Height);
		}

		public static implicit operator RectangleF(VectorRectangle r)
		{
			return new RectangleF((float)r.Left, (float)r.Top, (float)r.Width, (float)r.Height);
		}

		public static explicit operator Rectangle(VectorRectangle r)
		{
			return new Rectangle((int)Math.Round(r.Left), (int)Math.Round(r.Top), (int)Math.Round(r.Width), (int)Math.Round(r.Height));
		}
	}
}
