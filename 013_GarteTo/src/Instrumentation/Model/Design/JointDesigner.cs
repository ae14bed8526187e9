/*
 * Edits a Joint, an arc around a center, through three drag handles: one right of the center sets
 * the radius, two set the start angle and the sweep (TotalAngle). Both angle setters pass their
 * raw angle through GetTotalAngle, so the sweep does not jump by 360 degrees when a handle crosses
 * the point where a direction's rotation wraps. Painting draws the arc and, unless the sweep is
 * exactly 360, the two radii as a red dashed outline. Hit testing checks the same arc and radii,
 * using the highlight stroke width as tolerance.
 */
#region Using directives

using System;
using System.Drawing;
using System.Runtime.InteropServices;

using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Geometry;

#endregion

namespace GarteTo.Instrumentation.Model.Design
{
    [ExcludeDocumentation]		// The documentation must be hidden
    [ComVisible(true)]
    public class JointDesigner: CompositeDesigner
    {
        #region Properties
        public Joint Joint
        {
            // Null when Element is not a Joint; every member below dereferences it without a
            // check.
            get { return Element as Joint; }
        }
       
        [ControlPoint(PointMode.SizeWE, false)]
        public Vector RadiusPointRight
        {
            get
            {
                return Joint.Center + new Vector(Joint.Radius, 0);
            }
            set
            {
                // Only the handle's distance from the center is kept, so dragging it off the
                // horizontal still changes just the radius.
                Joint.Radius = (value - Joint.Center).Abs();
            }
        }

        [ControlPoint(PointMode.RotatePoint, false)]
        public Vector StartAnglePoint
        {
            get
            {
                return Joint.PercentToPoint(0, Joint.Radius); 
            }
            set 
            {
                // The old end angle is saved first so that moving the start keeps the end in
                // place: start 0 and sweep 90 give end 90, and dragging the start to 30 gives a
                // candidate sweep of 60.
                double old = Joint.StartAngle + Joint.TotalAngle;
                Joint.StartAngle = Vector.ToDegrees((value - Joint.Center).Rotation);
                Joint.TotalAngle = GetTotalAngle(Joint.TotalAngle, old - Joint.StartAngle);
            }
        }

        [ControlPoint(PointMode.RotatePoint, false)]
        public Vector EndAnglePoint
        {
            get
            {
                return Joint.PercentToPoint(1, Joint.Radius);
            }
            set
            {
                Joint.TotalAngle = GetTotalAngle(Joint.TotalAngle, Vector.ToDegrees((value - Joint.Center).Rotation) - Joint.StartAngle);
            }
        }
        #endregion Properties
        #region Methods

        public override void DragNew(Vector startPoint, Vector endPoint)
        {
            Joint.Center = startPoint;
            Joint.Radius = (endPoint - startPoint).Abs();
        }
        
        double GetTotalAngle(double oldTotalAngle, double totalAngle)
        {
            // Chooses between the raw sweep and the raw sweep shifted by 360 toward the old one,
            // whichever is closer to the old value. Old 10, raw -340: difference is -350 and
            // new360 is +360; |-350| is not below |10|, so 20 is returned. With a zero difference,
            // Sign gives 0 and the raw value is returned.
            double difference = totalAngle - oldTotalAngle;
            double new360 = 360 * Math.Sign(-difference);

            if (Math.Abs(difference) < Math.Abs(difference + new360))
            {
                return totalAngle;
            }
            else
            {
                return totalAngle + new360;
            }
        }

        void DrawJoint(PaintArguments args, Stroke stroke)
        {
            // The arc is drawn in the square around the full circle, starting at StartAngle and
            // sweeping TotalAngle degrees.
            args.Stream.DrawArc(stroke,
                            Joint.Center.X - Joint.Radius,
                            Joint.Center.Y - Joint.Radius,
                            2 * Joint.Radius,
                            2 * Joint.Radius,
                            Joint.StartAngle,
                            Joint.TotalAngle);
            if (Joint.TotalAngle != 360)
            {
                args.Stream.DrawLine(stroke, Joint.Center, Joint.PercentToPoint(0, Joint.Radius));
                args.Stream.DrawLine(stroke, Joint.Center, Joint.PercentToPoint(1, Joint.Radius));
            }
        }
        #region Paintable members
        protected override void PaintContent(PaintArguments args, bool highlight)
        {
            if (Joint.TotalAngle == 0 || Joint.Radius <= 0.00001) return;
            
            Stroke standart = new SimpleStroke(LineStyle.Dash, Color.Red, 1);
            DrawJoint(args, standart);
            
            if (highlight)
            {
                // The highlight is drawn over the dashed stroke, not instead of it.
                DrawJoint(args, GetHighlightStroke());
            }
        }
        
        public override void PaintAdornments(GraphicStream stream, View view)
        {
            stream.BeginGroup();
            // The center is converted from element to view coordinates before the moving point is
            // drawn there.
            Vector point = view.ToView(Joint, Joint.Center);
            DrawMovingPoint(stream, point);
            stream.EndGroup();
            base.PaintAdornments(stream, view);
        }

		/// <summary>
		/// <see cref="Paintable.GetHitTest"/>
		/// </summary>
		public override bool GetElementHitTest(Vector position, View view)
		{
			Vector coord = view.ToElement(Element, position);

			// The position was converted to element coordinates above, so it is compared with the
			// Joint's own Center and radius ends. The radii count only when the sweep is not
			// exactly 360, matching DrawJoint.
			bool hittest1 = GeometryUtilities.IsLineIncludePoint(coord, Joint.Center, Joint.PercentToPoint(0, Joint.Radius), InstrumentationElementDesigner.GetHighlighStrokeWidth()) && Joint.TotalAngle != 360;
			bool hittest2 = GeometryUtilities.IsLineIncludePoint(coord, Joint.Center, Joint.PercentToPoint(1, Joint.Radius), InstrumentationElementDesigner.GetHighlighStrokeWidth()) && Joint.TotalAngle != 360;
			bool hittest3 = GeometryUtilities.IsArcIncludePoint(coord, Joint.GetBoundedBox(), 0, Joint.StartAngle, Joint.TotalAngle, InstrumentationElementDesigner.GetHighlighStrokeWidth());
			return hittest1 || hittest2 || hittest3;
		}
		#endregion
		#endregion
	}
}
