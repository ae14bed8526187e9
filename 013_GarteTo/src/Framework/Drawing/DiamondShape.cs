using System;




using System.Drawing.Design;




namespace GarteTo.Framework.Drawing

{
	[System.Runtime.InteropServices.ComVisible(true)]

	public class DiamondShape : PolygonShape

	{

		public override Vector[] GetPoints(Vector location, Vector size)

		{  

			Vector[] points = new Vector[4];



			// Filled in reverse index order, the result runs right, bottom, left, top midpoint.
			// For size (40,20) at the origin: (40,10), (20,20), (0,10), (20,0).
			points[3] = location + new Vector(size.X/2, 0);

			points[2] = location + new Vector(0, size.Y/2);

			points[1] = location + new Vector(size.X/2, size.Y);

			points[0] = location + new Vector(size.X, size.Y/2);

			return points;

		}

		public override object Clone(){return new DiamondShape();}



		/// <summary>

		/// Evaluates whether the current instance is equivalent to the specified Object.

		/// </summary>

		/// <param name="obj">Another Object to check to.</param>

		/// <returns>Returns true if the current instance is equivalent to the specified Object; otherwise, false.</returns>

		public override bool Equals(object obj)

		{

			// The shape has no state, so any two instances of exactly this type are equal.
			return (obj != null) && GetType() == obj.GetType();

		}



        public override int GetHashCode()

        {

            return base.GetHashCode();

        }

	}

}
