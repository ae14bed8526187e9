using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GarteTo.Framework;
using static GarteTo.Instrumentation.Model.ElementPainter;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Charts
{
	/// <summary>
	/// Describes 3D-element in a tank style.
	/// </summary>
	internal class Tank : Instrumentation.Model.Element
	{
		#region Fields

		/// <summary>
		/// TankSeriesView sets StartPoint to the bottom centre and EndPoint to the top centre of
		/// the area. Their distance is the tank height and their direction its orientation.
		/// </summary>
		private Vector              startPoint	= Vector.Empty;
		private Vector				endPoint = Vector.Empty;
		private double              depth;
		private double              width;
		private double              tankWidth;
		private Color				tankColor = Color.Gainsboro;
		private Color				liquidColor = Color.Lime;
		private Instrumentation.Model.Effect3D effect3D;
		private double              valuePortion;

		#endregion

		#region Constructors

		/// <inheritdoc />
		public Tank()
		{			
		}

		#endregion

		#region Properties

		#region XProperties

		/// <summary>
		/// Gets or sets the start point of the element placement.
		/// </summary>
		public Vector StartPoint
		{
			get { return startPoint; }
			set { startPoint = value; }
		}

		/// <summary>
		/// Gets or sets the end point of the element placement.
		/// </summary>
		public Vector EndPoint
		{
			get { return endPoint; }
			set { endPoint = value; }
		}

		/// <summary>
		/// Gets or sets element's 3D-effect depth.
		/// </summary>
		public double Depth
		{
			get { return depth; }
			set { depth = value; }
		}

		/// <summary>
		/// Gets or sets 3D-element width.
		/// </summary>
		public double Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>
		/// Gets or sets the tank's wall width.
		/// </summary>
		public double TankWidth
		{
			get { return tankWidth; }
			set { tankWidth = value; }
		}

		/// <summary>
		/// Gets or sets the Tank's color.
		/// </summary>
		public System.Drawing.Color TankColor
		{
			get { return tankColor; }
			set { tankColor = value; }
		}

		/// <summary>
		/// Gets or sets the liquid's color of the tank.
		/// </summary>
		public System.Drawing.Color LiquidColor
		{
			get { return liquidColor; }
			set { liquidColor = value; }
		}

		/// <summary>
		/// Gets or sets the tank's 3D-effect.
		/// </summary>
		public Instrumentation.Model.Effect3D Effect3D
		{
			get { return effect3D; }
			set { effect3D = value; }
		}

		/// <summary>
		/// Gets or sets the level of the liquid.
		/// </summary>
		public double ValuePortion
		{
			get { return valuePortion; }
			set { valuePortion = value; }
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Method of IPaintable. Defines drawing of the element.
		/// </summary>
		/// <param name="args">The arguments for drawing.</param>
		/// <overloads>
		/// Method of IPaintable. Defines drawing of the element.
		/// </overloads>		
		public override void OnPaint(PaintArguments args)
		{
			// A new painter is made on each paint and receives every property, so the element
			// holds all the state and changes show on the next paint.
			GarteTo.Instrumentation.Model.ElementPainter.TankPainter tankPainter = new TankPainter();
			tankPainter.Effect3D = Effect3D;
			tankPainter.Depth = Depth;
			tankPainter.LiquidColor = LiquidColor;
			tankPainter.Stroke = Stroke;
			tankPainter.TankColor = TankColor;
			tankPainter.TankWidth = TankWidth;
			tankPainter.Width = Width;
			tankPainter.StartPoint = StartPoint;
			tankPainter.EndPoint = EndPoint;
			tankPainter.ValuePortion = ValuePortion;

			tankPainter.DrawTank(args.Stream);
		}

		/// <summary>
		/// Method for hit test if element contains a specified point in their space.
		/// </summary>
		/// <param name="point">Point to be tested.</param>
		/// <returns>True if point is in element space; otherwise false.</returns>
		public override bool GetHitTest(Vector point)
		{
			Vector vector = StartPoint - EndPoint;
			double length = vector.Length;
			// Tanks shorter than 0.0001 are never hit.
			if (Math.Abs(length) > 0.0001)
			{
				// The path is built axis-aligned from StartPoint with the tank's length. The point
				// is therefore rotated about StartPoint by the negative of the axis rotation
				// before testing. The liquid level plays no part: the whole tank shape counts.
				using (GraphicsPath graphicsPath = TankPainter.GetTankGraphicsPath(
						   startPoint, length, Width, Depth, true))
				{
					return graphicsPath.IsVisible((PointF)
												  GeometryUtilities.RotateVector(
													  point, StartPoint,
													  -(EndPoint - StartPoint).Rotation));
				}
			}

			return false;
		}

		#endregion
	}
}
