/*
 * Triangle polygon whose apex points one of four ways, chosen by the serializable Direction
 * property. GetPoints builds the three corners relative to the top-left of the bounding box and
 * then shifts them by location. Clone and Equals carry and compare only the direction.
 */
using System;



using System.Drawing.Drawing2D;


using System.Drawing.Design;


using GarteTo.Framework.Localization;

using GarteTo.Framework.Serialization;



namespace GarteTo.Framework.Drawing

{
	[System.Runtime.InteropServices.ComVisible(true)]

	public class TriangleShape : PolygonShape

	{

		private ShapeDirection direction;

		/// <summary>

		/// Gets or sets a direction of a triangle shape.

		/// </summary>

		[XSerializable]

		[LocalizableDescription("Framework.Desriptions", "TriangleShape.Direction", "Determines direction (orientation) of a triangle shape.")]

		public ShapeDirection Direction

		{

			set{this.direction = value;}

			get{return this.direction;}

		}



		public override Vector[] GetPoints(Vector location, Vector size)

		{

			Vector[] points = new Vector[3];



			// Each case puts the apex at the middle of one side and the other two corners at the
			// ends of the opposite side; for Up with size (40, 30) the corners are (0, 30), (20,
			// 0) and (40, 30).
			switch (direction)

			{

				case ShapeDirection.Up :

					points[0] = new Vector(0, size.Y);

					points[1] = new Vector(size.X/2, 0);

					points[2] = new Vector(size.X, size.Y);

					break;



				case ShapeDirection.Right :

					points[0] = new Vector(0, size.Y);

					points[1] = new Vector(0, 0);

					points[2] = new Vector(size.X, size.Y/2);

					break;



				case ShapeDirection.Down :

					points[0] = new Vector(size.X/2, size.Y);

					points[1] = new Vector(0, 0);

					points[2] = new Vector(size.X, 0);

					break;



				case ShapeDirection.Left :

					points[0] = new Vector(size.X, size.Y);

					points[1] = new Vector(0, size.Y/2);

					points[2] = new Vector(size.X, 0);

					break;



				// Any value other than the four named directions, such as an integer cast to the
				// enum, throws NotImplementedException, so CreatePath fails as well.
				default : throw new System.NotImplementedException();

			}

			// Offset step: with location (10, 20) the Up corners above become (10, 50), (30, 20)
			// and (50, 50).
			for (int i = 0; i < points.Length; ++i) points[i] = points[i] + location;

			return points;

		}



		public override object Clone() 

		{ 

			TriangleShape shape = new TriangleShape();

			shape.direction = direction;

			return shape; 

		}



		/// <summary>

		/// Determines whether the current instance is equal to the specified parameter.

		/// </summary>

		/// <param name="obj">The object to check.</param>

		/// <returns>Returns true if the current instance is equivalent to obj; otherwise, false.</returns>

		public override bool Equals(object obj)

		{

			if (obj == null || GetType() != obj.GetType()) return false;

			TriangleShape tri = (TriangleShape) obj;

			return tri.direction == this.direction;

		}



        public override int GetHashCode()

        {

            return base.GetHashCode();

        }

	}

}
