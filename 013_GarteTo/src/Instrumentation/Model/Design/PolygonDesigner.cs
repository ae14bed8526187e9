namespace GarteTo.Instrumentation.Model.Design
{
    using System;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Geometry;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Model.Design;
    using GarteTo.Framework.Model.Viewing;

    /// <summary>
    /// Defines design behaviour for <see cref="Polygon"/>.
    /// </summary>
#pragma warning disable 1591
    [GarteTo.Framework.ExcludeDocumentation]
    public class PolygonDesigner : InstrumentationElementDesigner
    {
        public Polygon Polygon
        {
            get { return this.Element as Polygon; }
        }

        /// <summary>
        /// This handle sits at Radius straight above the centre, turned by Angle. Dragging it
        /// changes only Radius, never Angle.
        /// </summary>
        [ControlPoint(PointMode.MovePoint, false)]
        public Vector RadiusPoint
        {
            get
            {
                return GeometryUtilities.RotateVector(Vector.FromPolar(Polygon.Radius, -Math.PI / 2), Vector.Empty, Vector.ToRadians(Polygon.Angle)) + Polygon.Center;
            }
            set { this.Polygon.Radius = (value - Polygon.Center).Abs(); } 
        }

        /// <summary>
        /// The rotation handle sits at half the radius, so it never coincides with RadiusPoint.
        /// </summary>
        [ControlPoint(PointMode.Rotate, false)]
        public Vector AnglePoint
        {
            get
            {
                Vector result = Polygon.Center + new Vector(0, -Polygon.Radius / 2);
                return GeometryUtilities.RotateVector(result, Polygon.Center, Vector.ToRadians(Polygon.Angle));
            }
            // This is the inverse of the getter. At Angle 0 the handle sits at -90 degrees from
            // the centre, so 90 is added. Example: a handle dragged straight to the right of the
            // centre gives Angle 90.
            set { this.Polygon.Angle = Vector.ToDegrees((value - Polygon.Center).Rotation) + 90;  }
        }
        /// <summary>
        /// Performs necessary initialization of polygon style etc.
        /// </summary>
        public override void InitNew()
        {
            // New polygons start with five sides. Sides is set before base.InitNew, so that step
            // already sees five.
            Polygon.Sides = 5;
            base.InitNew();
        }

        /// <summary>
        /// Performs necessary initialization of object geometry.
        /// </summary>
        /// <param name="startPoint">Start point of drag sequence.</param>
        /// <param name="endPoint">End point of drag sequence.</param>
        public override void DragNew(Vector startPoint, Vector endPoint)
        {
            // The drag start becomes the centre and the drag length the radius; Angle is left as
            // it was.
            Polygon.Center = startPoint;
            Polygon.Radius = (startPoint - endPoint).Length;
        }

        /// <summary>
        /// Paints adornments.
        /// </summary>
        /// <param name="stream">GraphicStream to paint.</param>
        /// <param name="view">View that is active when the diagram is painted.</param>
        public override void PaintAdornments(GraphicStream stream, View view)
        {
            stream.BeginGroup();

            // Handles are drawn in view coordinates, grouped, before the base adornments.
            Vector center = view.ToView(Polygon, Polygon.Center);
            DrawMovingPoint(stream, center);
            PaintRotatePoint(stream, center, view.ToView(Polygon, AnglePoint));

            stream.EndGroup();

            base.PaintAdornments(stream, view);
        }
	}
#pragma warning restore 1591
}
