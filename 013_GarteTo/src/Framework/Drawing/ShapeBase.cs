using System;


using System.Drawing;

using System.Drawing.Drawing2D;

using System.Collections;

using System.Drawing.Design;

using System.ComponentModel;

using GarteTo.Framework.Localization;

using GarteTo.Framework.Utilities;

using GarteTo.Framework.Drawing.Design;

using GarteTo.Framework.Serialization;



namespace GarteTo.Framework.Drawing

{
	[ExcludeDocumentation]

	[TypeConverter(typeof(GenericTypeConverter))]

	[Editor(typeof(FactoryTypeEditor), typeof(UITypeEditor))]

	[System.Runtime.InteropServices.ComVisible(true)]

	public abstract class ShapeBase: Atom

	{

		/// <summary>
		/// Holds registered shape types in registration order. RegisterShape does not check for
		/// duplicates.
		/// </summary>
		internal static ArrayList Shapes = new ArrayList();

		private static bool isRegistered = false;



		/// <summary>
		/// Each call must return a new path that the caller owns. DrawShape and FillShape dispose
		/// it after use.
		/// </summary>
		public abstract GraphicsPath CreatePath(RectangleF rect);



		protected ShapeBase(){}



		/// <summary>

		/// Uses the specified Stroke to draw the specified shape with the specified location and size.

		/// </summary>

		/// <param name="g">Specifies the ShapeBase drawing device.</param>

		/// <param name="stroke">Specifies the Stroke object that determines the color, width and style of the shape.</param>

		/// <param name="rect">Specifies the location and size of the shape</param>

		public void DrawShape(GraphicStream g, Stroke stroke, VectorRectangle rect)

		{

			// A new path is built for each call from the current bounds and disposed right after
			// drawing, releasing its GDI+ resources.
			using(GraphicsPath path = CreatePath((RectangleF)rect))

			{

				g.DrawGraphicsPath(stroke, path);

			}

		}



		/// <summary>

		/// Fills the specified shape with the specified location and size with the given Fill object.

		/// </summary>

		/// <param name="g">Specifies the ShapeBase drawing device.</param>

		/// <param name="fill">Specifies the Fill object that determines the characteristics of the fill.</param>

		/// <param name="rect">Specifies the location and size of the shape.</param>

		public void FillShape(GraphicStream g, Fill fill, VectorRectangle rect)

		{

			using(GraphicsPath path = CreatePath((RectangleF)rect))

			{

				g.FillPath(fill, path);

			}

		}

		/// <summary>

		/// Displays a text representation of the object.

		/// </summary>

		public override  string ToString() { return GetType().Name; }





		/// <summary>

		/// Registers the specified shape type.

		/// </summary>

		/// <param name="shapeType">The type of the shape to register.</param>

		public static void RegisterShape(Type shapeType)

		{

			Shapes.Add(shapeType);

		}



		/// <summary>

		/// Registers standard shapes.

		/// </summary>

		public static void Register()

		{

			// Only the standard set is protected from being registered twice; direct RegisterShape
			// calls are not.
			if (!isRegistered) 

			{

				RegisterShape(typeof(RectangleShape));

				RegisterShape(typeof(LineShape));

				RegisterShape(typeof(EllipseShape));

				RegisterShape(typeof(RoundRectangleShape));

				RegisterShape(typeof(TriangleShape));

				RegisterShape(typeof(ArrowShape));

				RegisterShape(typeof(RectTriangleShape));

				RegisterShape(typeof(DiamondShape));

				RegisterShape(typeof(ParallelogramShape));

				RegisterShape(typeof(StarShape));

				isRegistered = true;

			}

		}



        public override int GetHashCode()

        {

            return base.GetHashCode();

        }

	}

}
