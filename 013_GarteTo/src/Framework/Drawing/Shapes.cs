/*
 * Turns a bounding rectangle into a GraphicsPath for several fixed outlines: an ellipse, a
 * rectangle with rounded corners, a block arrow, a five-point figure with one pointed side, a
 * parallelogram and a diagonal line. Each class overrides CreatePath, which builds a new path on
 * every call and hands it to the caller. Each class except the ellipse keeps one setting behind an
 * XSerializable property. Clone copies that field into a fresh instance, and Equals treats two
 * shapes as equal only when their runtime types match exactly and that field is equal. GetHashCode
 * defers to the base class everywhere.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Framework.Drawing
{
	#region EllipseShape
	/// <summary>
	/// Ellipse inscribed in the given rectangle; it has no settings, so any two EllipseShape
	/// instances compare equal.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class EllipseShape : ShapeBase
	{
		public override GraphicsPath CreatePath(RectangleF rect)
		{
			GraphicsPath gp = new GraphicsPath();
			gp.AddEllipse(rect);
			return gp;
		}

		public override object Clone()
		{
			EllipseShape res = new EllipseShape();
			return res;
		}

		/// <summary>
		/// Equality is by exact runtime type, so an instance of a subclass never equals an
		/// EllipseShape.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
	#endregion

	#region RoundRectangle
	/// <summary>
	/// Rectangle whose four corners are replaced by quarter arcs, with the radius scaled from the
	/// shorter side.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class RoundRectangleShape : ShapeBase
	{
		/// <summary>
		/// Fraction of the shorter rectangle side used as the corner radius.
		/// </summary>
		float round = 0.2f;
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "RoundRectangleShape.Round", "Rounding intensity.")]
		public float Round
		{
			get
			{
				return round;
			}
			set
			{
				round = value;
			}
		}

		public override GraphicsPath CreatePath(RectangleF rect)
		{
			GraphicsPath gp = new GraphicsPath();
			// Example: a 100 by 40 rectangle with round 0.2 gives r = 40 * 0.2 = 8, so each corner
			// arc has a 16 by 16 box and the top edge runs from Left+8 to Right-8. At round 0.5
			// the arcs span the whole short side, and the straight side edges shrink to zero
			// length.
			float r = (float)Math.Min(rect.Height, rect.Width);
			r *= round;
			gp.StartFigure(); // to prevent a default line from start and end points
			// Segments go clockwise in screen coordinates: top edge, top-right arc from -90
			// degrees, right edge, then the bottom-right, bottom, bottom-left, left and top-left
			// pieces. Each arc starts where the previous line ends, and the last arc ends at the
			// start of the top edge, without a CloseFigure call.
			gp.AddLine(rect.Left + r, rect.Top, rect.Right - r, rect.Top);
			gp.AddArc(rect.Right - 2 * r, rect.Top, 2 * r, 2 * r, -90, 90);
			gp.AddLine(rect.Right, rect.Top + r, rect.Right, rect.Bottom - r);
			gp.AddArc(rect.Right - 2 * r, rect.Bottom - 2 * r, 2 * r, 2 * r, 0, 90);
			gp.AddLine(rect.Right - r, rect.Bottom, rect.Left + r, rect.Bottom );
			gp.AddArc(rect.Left, rect.Bottom - 2 * r, 2 * r, 2 * r, 90, 90);
			gp.AddLine(rect.Left, rect.Bottom - r, rect.Left, rect.Top + r);
			gp.AddArc(rect.Left, rect.Top, 2 * r, 2 * r, 180, 90);
			return gp;		
		}

		public override object Clone()
		{
			RoundRectangleShape res = new RoundRectangleShape();
			res.round = round;
			return res;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			RoundRectangleShape shape = (RoundRectangleShape) obj;
			
			// Exact float comparison, so two roundings that differ only by floating-point error
			// are not equal.
			if (shape.round != round)
				return false;
			return true; 
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
	#endregion

	#region ArrowShape
	/// <summary>
	/// Seven-point block arrow: a shaft across the middle of the rectangle and a triangular head
	/// pointing in Direction.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ArrowShape : ShapeBase
	{
		 ShapeDirection direction;
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "ArrowShape.Direction", "Indicates the direction of an arrow shape.")]
		public ShapeDirection Direction
		{
			get
			{
				return direction;
			}
			set
			{
				direction = value;
			}
		}

		private PointF[] GetPoints(RectangleF rect)
		{
			// h is the shaft's inset from each long side, 30% of the side across the arrow, so the
			// shaft fills the middle 40%; v is the head length, half the shorter side. Example
			// Right on (0,0,100,40): h = 12 and v = 20, giving (0,12), (0,28), (80,28), (80,40),
			// (100,20), (80,0), (80,12).
			ShapeDirection k = Direction;

			float h;
			float v;

			switch(k)
			{

				case(ShapeDirection.Right):
	
					h = rect.Height * (float)0.3;
					v = (float)Math.Min(rect.Height / 2, rect.Width / 2);

					return new PointF[]{
										   new PointF(rect.X, 						rect.Y + h),
										   new PointF(rect.X, 						rect.Y + rect.Height - h),
										   new PointF(rect.X + rect.Width - v, 		rect.Y + rect.Height - h),
										   new PointF(rect.X + rect.Width - v, 		rect.Y + rect.Height),
										   new PointF(rect.X + rect.Width, 			rect.Y + rect.Height / 2),
										   new PointF(rect.X + rect.Width - v, 		rect.Y),
										   new PointF(rect.X + rect.Width - v, 		rect.Y + h)
									   };

				case(ShapeDirection.Left):
		
					h = rect.Height * (float)0.3;
					v = (float)Math.Min(rect.Height / 2, rect.Width / 2);

					return new PointF[]{
										   new PointF(rect.X + rect.Width, 			rect.Y + h),
										   new PointF(rect.X + rect.Width, 			rect.Y + rect.Height - h),
										   new PointF(rect.X + v, 					rect.Y + rect.Height - h),
										   new PointF(rect.X + v, 					rect.Y + rect.Height),
										   new PointF(rect.X, 						rect.Y + rect.Height / 2),
										   new PointF(rect.X + v, 					rect.Y),
										   new PointF(rect.X + v, 					rect.Y + h)
									   };

				// Up and Down take the shaft inset from the width, since the shaft then runs
				// vertically.
				case(ShapeDirection.Down):
		
					h = rect.Width * (float)0.3;
					v = (float)Math.Min(rect.Height / 2, rect.Width / 2);

					return new PointF[]{
										   new PointF(rect.X + h, 					rect.Y),
										   new PointF(rect.X + rect.Width - h, 		rect.Y),
										   new PointF(rect.X + rect.Width - h, 		rect.Y + rect.Height - v),
										   new PointF(rect.X + rect.Width, 			rect.Y + rect.Height - v),
										   new PointF(rect.X + rect.Width / 2,  	rect.Y + rect.Height),
										   new PointF(rect.X, 						rect.Y + rect.Height - v),
										   new PointF(rect.X + h, 					rect.Y + rect.Height - v)
									   };

				case(ShapeDirection.Up):
					
					h = rect.Width * (float)0.3;
					v = (float)Math.Min(rect.Height / 2, rect.Width / 2);

					return new PointF[]{
										   new PointF(rect.X + h, 					rect.Y + rect.Height),
										   new PointF(rect.X + rect.Width - h, 		rect.Y + rect.Height),
										   new PointF(rect.X + rect.Width - h, 		rect.Y + v),
										   new PointF(rect.X + rect.Width, 			rect.Y + v),
										   new PointF(rect.X + rect.Width / 2,  	rect.Y),
										   new PointF(rect.X, 						rect.Y + v),
										   new PointF(rect.X + h, 					rect.Y + v)
									   };
				// Any other ShapeDirection value produces no points.
				default:
					return null;
			}

		}

		public override GraphicsPath CreatePath(RectangleF rect)
		{
			GraphicsPath gp = new GraphicsPath();
			gp.StartFigure(); // to prevent a default line from start and end points
			// CloseFigure adds the edge from the last point back to the first, which for Right is
			// the top edge of the shaft.
			gp.AddLines(GetPoints(rect));
			gp.CloseFigure();
			return gp;		
		}
		
		public override object Clone()
		{
			ArrowShape res = new ArrowShape();
			res.direction = direction;
			return res;
		}
		
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			ArrowShape shape = (ArrowShape) obj;

			if (shape.direction != direction)   
				return false;
			return true; 
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

	}
	#endregion

	#region RectTriangle
	/// <summary>
	/// Five-point figure: the rectangle with one side replaced by a point in the middle of that
	/// side, facing Direction.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class RectTriangleShape : ShapeBase
	{
		ShapeDirection direction;
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "RectTriangleShape.Direction", "Indicates the figure orientation.")]
		public ShapeDirection Direction
		{
			get
			{
				return direction;
			}
			set
			{
				direction = value;
			}
		}

		private PointF[] GetPoints(RectangleF rect)
		{
			RectangleF r = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			ShapeDirection k = Direction;

			float v;

			switch(k)
			{

				case(ShapeDirection.Right):

					// v is the length of the pointed end, half the shorter side. Example Right on
					// (0,0,100,40): v = 20, giving (0,0), (0,40), (80,40), (100,20), (80,0); on a
					// 40 by 40 square the point starts halfway across.
					v = (float)Math.Min(r.Height / 2, r.Width / 2);

					return new PointF[]{
										   new PointF(r.X, 						r.Y),
										   new PointF(r.X, 						r.Y + r.Height),
										   new PointF(r.X + r.Width - v, 		r.Y + r.Height),
										   new PointF(r.X + r.Width,		 	r.Y + r.Height / 2),
										   new PointF(r.X + r.Width - v, 		r.Y)
									   };

				case(ShapeDirection.Left):
		

					v = (float)Math.Min(r.Height / 2, r.Width / 2);

					return new PointF[]{
										   new PointF(r.X + r.Width, 			r.Y),
										   new PointF(r.X + r.Width, 			r.Y + r.Height),
										   new PointF(r.X + v, 					r.Y + r.Height),
										   new PointF(r.X, 						r.Y + r.Height / 2),
										   new PointF(r.X + v, 					r.Y)
									   };

				case(ShapeDirection.Down):

					v = (float)Math.Min(r.Height / 2, r.Width / 2);

					return new PointF[]{
										   new PointF(r.X, 						r.Y),
										   new PointF(r.X + r.Width, 			r.Y),
										   new PointF(r.X + r.Width, 			r.Y + r.Height - v),
										   new PointF(r.X + r.Width / 2,  		r.Y + r.Height),
										   new PointF(r.X, 						r.Y + r.Height - v)
									   };

				case(ShapeDirection.Up):
					
					v = (float)Math.Min(r.Height / 2, r.Width / 2);

					return new PointF[]{
										   new PointF(r.X, 						r.Y + r.Height),
										   new PointF(r.X + r.Width, 			r.Y + r.Height),
										   new PointF(r.X + r.Width, 			r.Y + v),
										   new PointF(r.X + r.Width / 2,  		r.Y),
										   new PointF(r.X, 						r.Y + v)
									   };
				default:
					return null;
			}

		}

		public override GraphicsPath CreatePath(RectangleF rect)
		{
			GraphicsPath gp = new GraphicsPath();
			gp.StartFigure(); // to prevent a default line from start and end points
			// CloseFigure adds the edge from the last point back to the first.
			gp.AddLines(GetPoints(rect));
			gp.CloseFigure();
			return gp;		
		}
		
		public override object Clone()
		{
			RectTriangleShape res = new RectTriangleShape();
			res.direction = direction;
			return res;
		}
		
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			RectTriangleShape shape = (RectTriangleShape) obj;
			if (shape.direction != direction)   
				return false;
			return true; 
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
	#endregion

	#region Parallelogram
	/// <summary>
	/// Parallelogram whose top edge is shifted right and bottom edge shifted left by the same
	/// offset.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ParallelogramShape : ShapeBase
	{
		/// <summary>
		/// Skew angle in degrees.
		/// </summary>
		float angle = 30;
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "ParallelogramShape.Angle", "Indicates the skew angle.")]
		public float Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}

		public override GraphicsPath CreatePath(RectangleF rect)
		{
			GraphicsPath gp = new GraphicsPath();
			float dx;

			// The offset is Height * sin(angle), not a tangent. Example: height 40 and angle 30
			// give dx = 40 * 0.5 = 20, so the top edge runs from Left+20 to Right and the bottom
			// from Left to Right-20; at 90 degrees dx equals the height.
			dx = (float)(rect.Height * Math.Sin(angle * Math.PI / 180));
			// The cap keeps Left+dx from passing Right; a negative angle gives a negative dx,
			// which the cap leaves unchanged and which slants the figure the other way.
			dx = (float)Math.Min((double)dx, (double)rect.Width);

			gp.StartFigure(); // to prevent a default line from start and end points
			gp.AddLines(new PointF[]{
										new PointF(rect.Left + dx, 	rect.Top), 
										new PointF(rect.Right, 		rect.Top), 
										new PointF(rect.Right - dx, rect.Bottom),
										new PointF(rect.Left, 		rect.Bottom)
									});
			gp.CloseFigure();
			return gp;		
		}
		public override object Clone()
		{
			ParallelogramShape res = new ParallelogramShape();
			res.angle = angle;

			return res;
		}
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			ParallelogramShape shape = (ParallelogramShape) obj;
			
			if (shape.angle != angle)
				return false;
			return true; 
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
	#endregion

	#region LineShape
	/// <summary>
	/// Straight line across one diagonal of the rectangle, built as a single open segment.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class LineShape : ShapeBase
	{
		LineDirection lineKind;
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "LineShape.LineKind", "Indicates the direction of a diagonal line shape.")]
		public LineDirection LineKind
		{
			get
			{
				return lineKind;
			}
			set
			{
				lineKind = value;
			}
		}

		public override GraphicsPath CreatePath(RectangleF rect)
		{
			GraphicsPath gp = new GraphicsPath();

			// RightUp runs from bottom-left to top-right; every other value runs from top-left
			// to bottom-right. The path is a single open segment.
			if (lineKind == LineDirection.RightUp)
				gp.AddLine(rect.Left, rect.Bottom, rect.Right, rect.Top);
			else
				gp.AddLine(rect.Left, rect.Top, rect.Right, rect.Bottom);

			return gp;		
		}
		public override object Clone()
		{
			LineShape res = new LineShape();
			res.lineKind = lineKind;
			return res;
		}
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			LineShape shape = (LineShape) obj;
			
			if (shape.lineKind != lineKind)
				return false;
			return true; 
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
	#endregion
}
