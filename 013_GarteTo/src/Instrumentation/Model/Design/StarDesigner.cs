namespace GarteTo.Instrumentation.Model.Design
{
    using System;
    using GarteTo.Framework.Model.Design;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Geometry;
    using GarteTo.Framework.Model;

	/// <summary>
	/// Defines design behaviour for <see cref="Star"/>.
	/// </summary>
#pragma warning disable 1591
	[GarteTo.Framework.ExcludeDocumentation]
	public class StarDesigner : PolygonDesigner
	{
		public Star Star
		{
			get { return this.Element as Star; }
		}


        [ControlPoint(PointMode.MovePoint, false)]
        public Vector InternalRadiusPoint
        {
            get 
            { 
                // The handle is turned PI / Sides past the RadiusPoint direction, halfway between
                // two outer points. For five sides that is 36 degrees.
                return GeometryUtilities.RotateVector(Vector.FromPolar(Star.InternalRadius, -Math.PI / 2 + Math.PI / Star.Sides), Vector.Empty, Vector.ToRadians(Star.Angle)) + Star.Center;
            }
            set { this.Star.InternalRadius = (value - Star.Center).Abs(); }
        }


        /// <summary>
        /// Performs necessary initialization of object geometry.
        /// </summary>
        /// <param name="startPoint">Start point of drag sequence.</param>
        /// <param name="endPoint">End point of drag sequence.</param>
        public override void DragNew(Vector startPoint, Vector endPoint)
        {
            base.DragNew(startPoint, endPoint);
            // This must run after base.DragNew so Radius is already set. A new star gets an inner
            // radius of one third, so a radius of 60 gives 20.
            this.Star.InternalRadius = this.Star.Radius / 3;
        }
    }
#pragma warning restore 1591
}
