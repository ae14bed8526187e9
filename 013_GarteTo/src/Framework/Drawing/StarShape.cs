using System;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// A five-pointed star filling the bounds, first point at the top.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class StarShape : PolygonShape
	{
		private const int Points = 5;
		private const double InnerRatio = 0.382;

		public override Vector[] GetPoints(Vector location, Vector size)
		{
			Vector[] points = new Vector[Points * 2];
			Vector center = location + size / 2;
			for(int i = 0; i < points.Length; i++)
			{
				double angle = -Math.PI / 2 + i * Math.PI / Points;
				double k = i % 2 == 0 ? 0.5 : 0.5 * InnerRatio;
				points[i] = center + new Vector(Math.Cos(angle) * size.X * k, Math.Sin(angle) * size.Y * k);
			}
			return points;
		}

		public override object Clone(){return new StarShape();}

		public override bool Equals(object obj)
		{
			return (obj != null) && GetType() == obj.GetType();
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
