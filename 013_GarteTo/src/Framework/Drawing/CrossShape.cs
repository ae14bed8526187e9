using System;




using System.Drawing.Design;




namespace GarteTo.Framework.Drawing

{
	[System.Runtime.InteropServices.ComVisible(true)]

	public class CrossShape : PolygonShape

	{

		public override Vector[] GetPoints(Vector location, Vector size)

		{

			Vector[] points = new Vector[12];

			// Each arm is 2 × 0.15 = 30% of the size across. For size (100,100) the top arm spans
			// x 35 to 65.
			double kWidth = 0.15;

			Vector dw = new Vector(size.X * kWidth, 0);

			Vector dh = new Vector(0, size.Y*kWidth);

			

			// The twelve vertices run clockwise from the top arm's left corner. For size (100,100)
			// at the origin: (35,0), (65,0), (65,35), (100,35) and so on around to (35,35).
			points[0] = location + new Vector(size.X / 2, 0) - dw;

			points[1] = location + new Vector(size.X / 2, 0) + dw;



			points[2] = location + (size / 2)  + dw - dh;

			points[3] = location + new Vector(size.X, size.Y / 2) - dh;



			points[4] = location + new Vector(size.X, size.Y / 2) + dh;

			points[5] = location + (size / 2) + dw + dh;



			points[6] = location + new Vector(size.X / 2, size.Y) + dw;

			points[7] = location + new Vector(size.X / 2, size.Y) - dw;



			points[8] = location + (size / 2) - dw + dh;

			points[9] = location + new Vector(0, size.Y / 2) + dh;



			points[10] = location + new Vector(0, size.Y / 2) - dh;

			points[11] = location + (size / 2) - dw - dh;



			return points;

		}



		public override object Clone() { return new CrossShape(); }



		/// <summary>

		/// Evaluates whether the current instance is equivalent to the specified Object.

		/// </summary>

		/// <param name="obj">Another Object to check to.</param>

		/// <returns>Returns true if the current instance is equivalent to the specified Object; otherwise, false.</returns>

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
