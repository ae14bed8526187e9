using System;
using System.Collections;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Flash
{
	/// <summary>
	/// Kind of a point of a Flash path.
	/// </summary>
	[ComVisible(true)]
	public enum FlashPointType
	{
		MovePoint,
		LinePoint,
		Bezier
	}

	/// <summary>
	/// A point or offset in twips (1/20 point), the unit of Flash coordinates.
	/// </summary>
	[ComVisible(true)]
	public struct FlashVector
	{
		private long x;
		private long y;

		public static readonly FlashVector Empty = new FlashVector(0, 0);

		public FlashVector(long x, long y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Converts a vector in the internal unit to twips.
		/// </summary>
		public FlashVector(Vector v) : this(ConvertToTwips(v.X), ConvertToTwips(v.Y))
		{
		}

		public long X { get { return x; } }

		public long Y { get { return y; } }

		public bool IsEmpty { get { return x == 0 && y == 0; } }

		/// <summary>
		/// Internal unit to twips, rounded.
		/// </summary>
		public static long ConvertToTwips(double value)
		{
			return (long)Math.Round(Unit.Convert(value, Unit.InternalUnit, Unit.Point) * 20);
		}

		public double Distance(FlashVector v)
		{
			double dx = v.x - x;
			double dy = v.y - y;
			return Math.Sqrt(dx * dx + dy * dy);
		}

		public static FlashVector operator +(FlashVector a, FlashVector b)
		{
			return new FlashVector(a.x + b.x, a.y + b.y);
		}

		public static FlashVector operator -(FlashVector a, FlashVector b)
		{
			return new FlashVector(a.x - b.x, a.y - b.y);
		}

		public static FlashVector operator -(FlashVector a)
		{
			return new FlashVector(-a.x, -a.y);
		}

		public static bool operator ==(FlashVector a, FlashVector b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(FlashVector a, FlashVector b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is FlashVector && (FlashVector)obj == this;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 1);
		}

		public override string ToString()
		{
			return x + "; " + y;
		}
	}

	/// <summary>
	/// A rectangle in twips.
	/// </summary>
	[ComVisible(true)]
	public struct FlashVectorRectangle
	{
		private FlashVector location;
		private FlashVector size;

		public FlashVectorRectangle(Vector location, Vector size)
		{
			this.location = new FlashVector(location);
			this.size = new FlashVector(size);
		}

		public FlashVectorRectangle(VectorRectangle rect) : this(rect.Location, rect.Size)
		{
		}

		public long XMin { get { return location.X; } }

		public long YMin { get { return location.Y; } }

		public long XMax { get { return location.X + size.X; } }

		public long YMax { get { return location.Y + size.Y; } }

		public long Width { get { return size.X; } }

		public long Height { get { return size.Y; } }

		public long CenterX { get { return location.X + size.X / 2; } }

		public long CenterY { get { return location.Y + size.Y / 2; } }

		/// <summary>
		/// A text field needs a positive size.
		/// </summary>
		public void ValidateForText()
		{
			if(size.X <= 0 || size.Y <= 0)
				throw ExceptionBuilder.ArgumentVectorHasNegativeOrZeroCoordinate("layoutRect");
		}
	}

	/// <summary>
	/// A point of a curve with the direction of its tangent.
	/// </summary>
	internal struct PointTangent
	{
		private FlashVector point;
		private double dx;
		private double dy;

		public PointTangent(FlashVector point, FlashVector direction) : this(point, direction.X, direction.Y)
		{
		}

		public PointTangent(FlashVector point, double dx, double dy)
		{
			this.point = point;
			this.dx = dx;
			this.dy = dy;
		}

		public FlashVector Point { get { return point; } }

		/// <summary>
		/// Whether the two tangent lines meet (are not parallel).
		/// </summary>
		public bool HasCross(PointTangent other)
		{
			return Math.Abs(dx * other.dy - dy * other.dx) > 1e-9;
		}

		/// <summary>
		/// The point where the two tangent lines meet; Empty for parallel lines.
		/// </summary>
		public FlashVector GetCross(PointTangent other)
		{
			double det = dx * other.dy - dy * other.dx;
			if(Math.Abs(det) <= 1e-9)
				return FlashVector.Empty;
			double t = ((other.point.X - point.X) * other.dy - (other.point.Y - point.Y) * other.dx) / det;
			return new FlashVector((long)Math.Round(point.X + t * dx), (long)Math.Round(point.Y + t * dy));
		}
	}

	/// <summary>
	/// Bits collected in the order they go to the file. An added BitArray holds its value
	/// least significant bit first (as the writer builds numbers) and is turned to file order;
	/// Merge gives the bits back in that least-significant-first form, Compound packs them into
	/// bytes, first bit as the high bit, padding the last byte with zeros.
	/// </summary>
	internal class BitArrayList
	{
		private ArrayList bits;

		public BitArrayList()
		{
			bits = new ArrayList();
		}

		public BitArrayList(int capacity)
		{
			bits = new ArrayList(capacity * 8);
		}

		public void Add(bool[] values)
		{
			bits.AddRange(values);
		}

		public void Add(BitArray values)
		{
			for(int i = values.Length - 1; i >= 0; i--)
				bits.Add(values[i]);
		}

		public BitArray Merge()
		{
			BitArray result = new BitArray(bits.Count);
			for(int i = 0; i < bits.Count; i++)
				result[bits.Count - 1 - i] = (bool)bits[i];
			return result;
		}

		public byte[] Compound()
		{
			byte[] result = new byte[(bits.Count + 7) / 8];
			for(int i = 0; i < bits.Count; i++)
				if((bool)bits[i])
					result[i / 8] |= (byte)(0x80 >> (i % 8));
			return result;
		}
	}
}
