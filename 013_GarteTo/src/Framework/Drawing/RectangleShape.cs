using System;




using System.Drawing.Design;




namespace GarteTo.Framework.Drawing

{
	[System.Runtime.InteropServices.ComVisible(true)]

	public class RectangleShape : PolygonShape

	{

		public override Vector[] GetPoints(Vector location, Vector size)

		{

			// Corners run from the top-right, clockwise on screen, to location. For location
			// (10,20) and size (30,40) this gives (40,20), (40,60), (10,60), (10,20).
			return new Vector[]{

								   location + new Vector(size.X, 0),

								   location + size,

								   location + new Vector(0, size.Y),

								   location

							   };



		}



		public override object Clone() { return new RectangleShape(); }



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
