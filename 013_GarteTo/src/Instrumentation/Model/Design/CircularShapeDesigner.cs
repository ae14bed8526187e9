using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;

using GarteTo.Framework.Model.Design;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model.Viewing;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model.Design
{
    /// <summary>
    /// Provides functionality to visually edit the state of the <see cref="CircularShape"/>.
    /// </summary>
    [ComVisible(true)]
    [ExcludeDocumentation]
    public class CircularShapeDesigner : InstrumentationElementDesigner
    {
        /// <summary>
        /// Gets the <see cref="CircularShape"/> element being designed.
        /// </summary>
        public CircularShape CircularShape
        {
            get { return Element as CircularShape; }
        }

        /// <summary>
        /// Gets or sets the right control point for changing the radius of the circle.
        /// </summary>
        [ControlPoint(PointMode.SizeWE, false)]
        public Vector RadiusPointRight
        {
            get
            {
                // The handle sits one radius right of the center, so dragging it sideways resizes
                // the circle.
                return CircularShape.Center + new Vector(CircularShape.Radius, 0);
            }
            set
            {
                // The radius comes from the handle's offset to the center, not from its absolute
                // position.
                CircularShape.Radius = (value - CircularShape.Center).Abs();
            }
        }

        /// <summary>
        /// Gets or sets the control point that defines the angle on the <see cref="CircularShape"/> for the <see cref="CircularShape.Angle"/> property.
        /// </summary>
        [ControlPoint(PointMode.Rotate, false, DependsOn = new string[] { "Angle"})]
        public Vector AnglePoint
        {
            get
            {
                // At Angle 0 the handle sits half a radius from the center on the negative y side.
                // This keeps it inside the circle and apart from the radius handle.
                Vector controlPoint = CircularShape.Center + new Vector(0, -CircularShape.Radius / 2);
                return GeometryUtilities.RotateVector(controlPoint, CircularShape.Center, Vector.ToRadians(CircularShape.Angle));
            }
            set
            {
                // The +90 cancels the quarter-turn between the handle's rest position and Angle 0,
                // so writing back a handle position that was just read leaves Angle unchanged.
                CircularShape.Angle = Vector.ToDegrees((value - CircularShape.Center).Rotation) + 90;
            }
        }

        /// <summary>
        /// Handles drawing new <see cref="Element"/> on the <see cref="Document"/> window.
        /// </summary>
        /// <param name="startPoint">Start design document point</param>
        /// <param name="endPoint">End design document point</param>
        public override void DragNew(Vector startPoint, Vector endPoint)
        {
            CircularShape.Center = startPoint;
            // The press point becomes the center and the drag distance the radius; dragging from
            // (10,10) to (13,14) gives a radius of 5.
            CircularShape.Radius = (startPoint - endPoint).Length;
        }

        /// <summary>
        /// Displays adornments relevant to the designed <see cref="Element"/> within the <see cref="View"/> window.
        /// </summary>
        /// <param name="stream">An output <see cref="GraphicStream"/> to draw on.</param>
        /// <param name="view">The <see cref="View"/> that is being drawn on.</param>
        public override void PaintAdornments(GraphicStream stream, View view)
        {
            stream.BeginGroup();
            // The center is mapped from element to view coordinates because adornments are drawn
            // in view space.
            Vector center = view.ToView(CircularShape, CircularShape.Center);
            DrawMovingPoint(stream, center);
            stream.EndGroup();

            // Base adornments are drawn after the center marker and so appear over it.
            base.PaintAdornments(stream, view);
        }
    }
}
