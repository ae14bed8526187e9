using System;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Offers resize handles at the corners and edge midpoints, plus a rotate handle. Bounds stays
	/// unrotated, and each handle is turned by Angle about the center.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class RectangleElementDesigner : InstrumentationElementDesigner
	{
		/// <summary>
		/// Projects the dragged point onto the rotated vertical axis through the center and doubles
		/// its distance, because the size is symmetric about the center. A point 30 units out along
		/// that axis gives height 60, and width is kept.
		/// </summary>
		private Vector GetNewHeight(Vector value)
		{
			Vector heightPoint = GeometryUtilities.RotateVector(Rectangle.Center + new Vector(0, 1),
				Rectangle.Center, Vector.ToRadians(Rectangle.Angle));
			Vector size = Rectangle.Size;
			return new Vector(size.Width, Math.Abs((value.GetProjection(Rectangle.Center, heightPoint) - Rectangle.Center).Length * 2));
		}

		/// <summary>
		/// Same as GetNewHeight, but along the rotated horizontal axis; height is kept.
		/// </summary>
		private Vector GetNewWidth(Vector value)
		{
			Vector widthPoint = GeometryUtilities.RotateVector(Rectangle.Center + new Vector(1, 0),
				Rectangle.Center, Vector.ToRadians(Rectangle.Angle));
			Vector widthVector = value.GetProjection(Rectangle.Center, widthPoint) - Rectangle.Center;
			return new Vector(Math.Abs(widthVector.Length * 2), Rectangle.Size.Height);
		}

		/// <summary>
		/// Used by the corner handles; both axes come from one point. A point 20 units along the
		/// width axis and 10 along the height axis gives 40 by 20.
		/// </summary>
		private Vector GetNewSize(Vector value)
		{
			Vector widthPoint = GeometryUtilities.RotateVector(Rectangle.Center + new Vector(1, 0),
				Rectangle.Center, Vector.ToRadians(Rectangle.Angle));
			Vector heightPoint = GeometryUtilities.RotateVector(Rectangle.Center + new Vector(0, 1),
				Rectangle.Center, Vector.ToRadians(Rectangle.Angle));
			Vector widthVector = value.GetProjection(Rectangle.Center, widthPoint) - Rectangle.Center;
			return new Vector(Math.Abs(widthVector.Length * 2), 
				Math.Abs((value.GetProjection(Rectangle.Center, heightPoint) - Rectangle.Center).Length * 2));
		}
		
		public RectangleElement Rectangle
		{
			get
			{
				return Element as RectangleElement;
			}
		}
		
		/// <summary>
		/// Defines <see cref="PointMode.Rotate"/> point of overall rectangle. 
		/// </summary>
		[ControlPoint(PointMode.Rotate, false, DependsOn = new string[] { "Angle" })]
		public Vector AnglePoint
		{
			get
			{
				// The handle sits a quarter of the height from the center toward negative Y and is
				// then rotated with the element.
				Vector p = Rectangle.Bounds.Center + new Vector(0, -Rectangle.Size.Height / 4);
				return GeometryUtilities.RotateVector(p, 
					Rectangle.Bounds.Center, Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				// Adding 90 undoes the handle's offset along negative Y, so get and set agree. A
				// point straight along -Y has rotation -90 degrees, which gives Angle 0.
				Rectangle.Angle = Vector.ToDegrees((value - Rectangle.Bounds.Center).Rotation) + 90f;
			}
		}

		/// <summary>
		/// Defines width and right center point.
		/// </summary>
		[ControlPoint(PointMode.SizeWE, false, DependsOn = new string[] { "Size" })]
		public Vector RightPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				// Takes the edge midpoint of the unrotated bounds and turns it by Angle. The other
				// edge and corner handles follow the same pattern.
				return GeometryUtilities.RotateVector((rr.TopRight + Bounds.BottomRight)/2, 
					Bounds.Center, Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				// The left and right handles both call GetNewWidth, so dragging either side
				// changes the width symmetrically.
				Rectangle.Size = GetNewWidth(value);
			}
		}

		/// <summary>
		/// Defines width and left center point.
		/// </summary>
		[ControlPoint(PointMode.SizeWE, false, DependsOn = new string[] { "Size" })]
		public Vector LeftPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				return GeometryUtilities.RotateVector((rr.TopLeft + Bounds.BottomLeft)/2, 
					Bounds.Center, Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				Rectangle.Size = GetNewWidth(value);
			}
		}

		/// <summary>
		/// Defines height and top center point.
		/// </summary>
		[ControlPoint(PointMode.SizeNS, false, DependsOn = new string[] { "Size" })]
		public Vector TopPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				return GeometryUtilities.RotateVector((rr.TopLeft + Bounds.TopRight)/2, 
					Bounds.Center, Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				Rectangle.Size = GetNewHeight(value);
			}
		}
		
		/// <summary>
		/// Defines height and bottom center point.
		/// </summary>
		[ControlPoint(PointMode.SizeNS, false, DependsOn = new string[] { "Size" })]
		public Vector BottomPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				return GeometryUtilities.RotateVector((rr.BottomLeft + Bounds.BottomRight)/2, 
					Bounds.Center, Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				Rectangle.Size = GetNewHeight(value);
			}
		}
		
		/// <summary>
		/// Defines size (bottom right corner).
		/// </summary>
		[ControlPoint(PointMode.SizeNWSE, false, DependsOn = new string[] { "Size" })]
		public Vector BottomRightPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				return GeometryUtilities.RotateVector(rr.BottomRight, Bounds.Center, 
					Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				Rectangle.Size = GetNewSize(value);
			}
		}

		/// <summary>
		/// Defines size (bottom left corner).
		/// </summary>
		[ControlPoint(PointMode.SizeNESW, false, DependsOn = new string[] { "Size" })]
		public Vector BottomLeftPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				return GeometryUtilities.RotateVector(rr.BottomLeft, Bounds.Center,
					Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				Rectangle.Size = GetNewSize(value);
			}
		}

		/// <summary>
		/// Defines size (top right corner).
		/// </summary>
		[ControlPoint(PointMode.SizeNESW, false, DependsOn = new string[] { "Size" })]
		public Vector TopRightPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				return GeometryUtilities.RotateVector(rr.TopRight, Bounds.Center,
					Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				Rectangle.Size = GetNewSize(value);
			}
		}

		/// <summary>
		/// Defines size (top left corner).
		/// </summary>
		[ControlPoint(PointMode.SizeNWSE, false, DependsOn = new string[] { "Size" })]
		public Vector TopLeftPoint
		{
			get
			{
				VectorRectangle rr = Bounds;
				return GeometryUtilities.RotateVector(rr.TopLeft, Bounds.Center,
					Vector.ToRadians(Rectangle.Angle));
			}
			set
			{
				Rectangle.Size = GetNewSize(value);
			}
		}

		/// <summary>
		/// Gets the rectangle that bounds an element.
		/// </summary>
		public VectorRectangle Bounds
		{
			get
			{
				return Rectangle.Bounds;
			}
		}

		/// <summary>
		/// Processes the rendering of adornments for the element. 
		/// </summary>
		/// <param name="stream">
		/// The <see cref="GraphicStream"/> to draw the adornments to.
		/// </param>
		/// <param name="view">
		/// The <see cref="GarteTo.Framework.Model.Viewing.View"/> object to 
		/// operate the adornments with.
		/// </param>
		/// <remarks>An override should call its base classs's method. .</remarks>
		/// <seealso cref="GarteTo.Framework.Model.ElementDesigner.PaintAdornments(GraphicStream,View)"/>
		public override void PaintAdornments(GraphicStream stream, View view)
		{
			stream.BeginGroup();
			Vector topLeft = GeometryUtilities.RotateVector(Bounds.TopLeft, 
				Bounds.Center, Vector.ToRadians(Rectangle.Angle));
			Vector topRight = GeometryUtilities.RotateVector(Bounds.TopRight, Bounds.Center,
				Vector.ToRadians(Rectangle.Angle));
			Vector bottomRight = GeometryUtilities.RotateVector(Bounds.BottomRight,
				Bounds.Center, Vector.ToRadians(Rectangle.Angle));
			Vector bottomLeft= GeometryUtilities.RotateVector(Bounds.BottomLeft, 
				Bounds.Center, Vector.ToRadians(Rectangle.Angle));

			// Corners are listed in perimeter order, so the polygon traces the outline without
			// crossing itself.
			Vector[] verteces = new Vector[] {
												 view.ToView(Rectangle, topLeft),
												 view.ToView(Rectangle, topRight),
												 view.ToView(Rectangle, bottomRight),
												 view.ToView(Rectangle, bottomLeft),
											 };

			stream.DrawPolygon(new SimpleStroke(LineStyle.Solid, System.Drawing.Color.Blue, 1), verteces);
			Vector p = view.ToView(Rectangle, Rectangle.Bounds.Center);
			DrawMovingPoint(stream, p);
			PaintRotatePoint(stream, p, view.ToView(Rectangle, AnglePoint));

			stream.EndGroup();
			// Called after EndGroup, so the base adornments stay outside this group.
			base.PaintAdornments (stream, view);
		}

		/// <summary>
		/// <note type="implement">Override this method if you implement creating new elements functionality.</note>
		/// </summary>
		public override void DragNew(Vector startPoint, Vector endPoint)
		{
			// endPoint - startPoint has negative parts when dragging up or left.
			// GetPositiveRectangle is applied so either drag direction gives the same bounds.
			Rectangle.Bounds = new VectorRectangle(startPoint, endPoint - startPoint).GetPositiveRectangle();
		}

		/// <summary>
		/// Notifies the designer about an ending of dragging of an adornment. 
		/// </summary>
		/// <remarks>Override the method to do some work on the end of dragging.</remarks>
		public override void EndDrag(object adornment)
		{
			// Whatever bounds any drag left behind are passed through GetPositiveRectangle before
			// the base handling.
			VectorRectangle r = Rectangle.Bounds;
			VectorRectangle ur = r.GetPositiveRectangle();
			Rectangle.Bounds = ur;
			base.EndDrag (adornment);
		}
	}
}
