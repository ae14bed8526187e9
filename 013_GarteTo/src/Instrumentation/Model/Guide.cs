namespace GarteTo.Instrumentation.Model
{
	using System;
    using System.ComponentModel;
    using GarteTo.Framework;
    using GarteTo.Framework.Localization;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Model.Design;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Geometry;


    /// <summary>
    /// Draws a straight guide inside an <see cref="Instrument"/>. 
    /// </summary>
    [Designer(typeof(GarteTo.Instrumentation.Model.Design.GuideDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(Guide))]
	public class Guide : DockableTrajectoryBase
    {
        /// <summary>
        /// Gets or sets the guide's start point.
        /// </summary>
        [GarteTo.Framework.Serialization.XSerializable]
        [ControlPoint(PointMode.MovePoint, true)]
        [Calculable]
        [Category("Geometry")]
        [LocalizableDescription("Instrumentation.Model.Description", "Guide.StartPoint", "Determines the start point of the trajectory.")]
        public Vector StartPoint
        {
            get { return _startPoint; }
            // Either end triggers Recalculate and a repaint only when its value actually changes.
            set { if (_startPoint != value) { _startPoint = value; Recalculate(); Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the guide's end point.
        /// </summary>
        [GarteTo.Framework.Serialization.XSerializable]
        [ControlPoint(PointMode.MovePoint, true)]
        [Calculable]
        [Category("Geometry")]
        [LocalizableDescription("Instrumentation.Model.Description", "Guide.EndPoint", "Determines the end point of the trajectory.")]
        public Vector EndPoint
        {
            get { return _endPoint; }
            set { if (_endPoint != value) { _endPoint = value; Recalculate(); Invalidate(); } }
        }

        /// <summary>
        /// Gets the object's start distance, that means this is the distance between the trajectory's
        /// beginning and the 100 percent of the scale.
        /// </summary>
        [Browsable(false)]
        public override double StartDistance
        {
            // Percentages always count from StartPoint itself.
            get { return 0; }
        }

        /// <summary>
        /// Gets or sets the <see cref="GarteTo.Instrumentation.Model.GuideDirection"/> value.
        /// </summary>
        [Category("Behaviour")]
        [GarteTo.Framework.Serialization.XSerializable]
        [DefaultValue(GuideDirection.Free)]
        [LocalizableDescription("Instrumentation.Model.Description", "Guide.GuideDirection", "Determines guide direction.")]
        public GuideDirection GuideDirection
        {
            get { return _direction; }
            set
            {
                if (_direction != value)
                {
                    _direction = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="GarteTo.Instrumentation.Model.Align"/> value.
        /// </summary>
        [Category("Behaviour")]
        [GarteTo.Framework.Serialization.XSerializable]
        [DefaultValue(Align.Center)]
        [LocalizableDescription("Instrumentation.Model.Description", "Guide.Align", "Determines alignment.")]
        public Align Align
        {
            get { return _align; }
            set
            {
                if (_align != value)
                {
                    _align = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Converts the specified percentage em to the specific vector.
        /// </summary>
        /// <param name="startPoint">Start point.</param>
        /// <param name="endPoint">End point.</param>
        /// <param name="portion">The percentage value of distance in relative units.</param>
        /// <param name="radius">The value of the distance between the point and the trajectory.</param>
        /// <returns>Point at the specified distance from the trajectory and percentage.</returns>
        public static Vector PercentToPoint(Vector startPoint, Vector endPoint, double portion, double radius)
        {
            // Moves the given portion of the way from start to end, then sideways by radius at +90
            // degrees to the guide's direction. Example: start (0,0), end (100,0), portion 0.25
            // and radius 10 give (25,10). Portion is not clamped, so values outside 0..1 land
            // beyond the ends.
            Vector v1 = endPoint - startPoint;
            Vector v2 = Vector.FromPolar(radius, v1.Rotation + Math.PI / 2);
            v1.Length = v1.Length * portion;

            return (v1 + startPoint + v2);
        }

        /// <summary>
        /// Converts the specified percentage em to the specific vector.
        /// </summary>
        /// <param name="portion">The percentage value of distance in relative units.</param>
        /// <param name="radius">The value of the distance between the point and the trajectory.</param>
        /// <returns>Point at the specified distance from the trajectory and percentage.</returns>
        public override Vector PercentToPoint(double portion, double radius)
        {
            return PercentToPoint(StartPoint, EndPoint, portion, radius);
        }

        /// <summary>
        /// Converts the specified point a certain vector to percentage distance.
        /// </summary>
        /// <param name="startPoint">Start point.</param>
        /// <param name="endPoint">End point.</param>
        /// <param name="point">The point in viewing rectange coordinates.</param>
        /// <returns>The percentage distance from the trajectory's start.</returns>
        public static double PointToPercent(Vector startPoint, Vector endPoint, Vector point)
        {
            // Near-vertical guides (X span within 0.0001) use the Y ratio, because dividing by the
            // X span would blow up.
            if (Math.Abs(endPoint.X - startPoint.X) <= 0.0001)  // parallel to Y axes
                return (point.Y - startPoint.Y) / (endPoint.Y - startPoint.Y);
            else
            {
                // Otherwise the point is projected onto the line and only X is compared, since
                // both coordinates of the projection scale alike. Example: start (0,0), end
                // (100,50) and point (40,30) project to (44,22), giving 0.44. Results are not
                // clamped, so points past the ends give values below 0 or above 1.
                Vector ip = point.GetProjection(startPoint, endPoint);
                double displacement = ip.X - startPoint.X;
                return displacement / (endPoint.X - startPoint.X);
            }
        }

        /// <summary>
        /// Converts the specified point a certain vector to percentage distance.
        /// </summary>
        /// <param name="point">The point in viewing rectange coordinates.</param>
        /// <returns>The percentage distance from the trajectory's start.</returns>
        public override double PointToPercent(Vector point)
        {
            return PointToPercent(StartPoint, EndPoint, point);
        }

		/// <summary>
		/// Gets the bounding rectangle
		/// </summary>
        public override VectorRectangle GetBoundedBox()
        {
            // GetPositiveRectangle normalizes guides running right to left or bottom to top, whose
            // size would otherwise be negative.
            return new VectorRectangle(this.StartPoint, this.EndPoint - this.StartPoint).GetPositiveRectangle();
        }

        /// <summary>
        /// This method is called when a <see cref="GarteTo.Framework.Model.Container.ElementAdded"/>  or
        /// <see cref="GarteTo.Framework.Model.Container.ElementRemoved"/> event has been raised.
        /// </summary>
        protected override void ChildElementAdded(Element element)
        {
            base.ChildElementAdded(element);
            // The guide is placed again after each child add or remove, so the offsets from
            // GetInsideSize and GetOutsideSize are taken anew.
            RecalculatePosition();
        }

        /// <summary>
        /// This method is called when a <see cref="GarteTo.Framework.Model.Container.ElementAdded"/>  or
        /// <see cref="GarteTo.Framework.Model.Container.ElementRemoved"/> event has been raised.
        /// </summary>
        protected override void ChildElementRemoved(Element element)
        {
            base.ChildElementRemoved(element);
            RecalculatePosition();
        }

        /// <summary>
        /// Horizontal placement: Center runs along the midline, Far is measured up from the bottom
        /// edge and Near down from the top edge. Math.Max keeps each offset no lower than the
        /// negated opposite size. Example: outside 10 and inside 4 give max(10, -4) = 10.
        /// </summary>
        private void RecalculateLeftToRightPoistion(VectorRectangle instrumentRectangle)
        {
            double offset = 0;
            Vector offsetVector = Vector.Empty;

            switch (Align)
            {
                case Align.Center:
                    this.StartPoint = instrumentRectangle.LeftCenter;
                    this.EndPoint = instrumentRectangle.RightCenter;
                    break;
                case Align.Far:
                    offset = Math.Max(GetOutsideSize(), -GetInsideSize());
                    offsetVector = new Vector(0, offset);
                    this.StartPoint = instrumentRectangle.BottomLeft - offsetVector;
                    this.EndPoint = instrumentRectangle.BottomRight - offsetVector;
                    break;
                case Align.Near:
                    offset = Math.Max(GetInsideSize(), -GetOutsideSize());
                    offsetVector = new Vector(0, offset);
                    this.StartPoint = instrumentRectangle.TopLeft + offsetVector;
                    this.EndPoint = instrumentRectangle.TopRight + offsetVector;
                    break;
            }
        }

        /// <summary>
        /// Compared with left to right, each edge uses the swapped pair of sizes, because the
        /// guide's two sides trade places when it runs the other way.
        /// </summary>
        private void RecalculateRightToLeftPoistion(VectorRectangle instrumentRectangle)
        {
            double offset = 0;
            Vector offsetVector = Vector.Empty;

            switch (Align)
            {
                case Align.Center:
                    this.StartPoint = instrumentRectangle.RightCenter;
                    this.EndPoint = instrumentRectangle.LeftCenter;
                    break;
                case Align.Far:
                    offset = Math.Max(GetInsideSize(), -GetOutsideSize());
                    offsetVector = new Vector(0, offset);
                    this.StartPoint = instrumentRectangle.BottomRight - offsetVector;
                    this.EndPoint = instrumentRectangle.BottomLeft - offsetVector;
                    break;
                case Align.Near:
                    offset = Math.Max(GetOutsideSize(), -GetInsideSize());
                    offsetVector = new Vector(0, offset);
                    this.StartPoint = instrumentRectangle.TopRight + offsetVector;
                    this.EndPoint = instrumentRectangle.TopLeft + offsetVector;
                    break;
            }
        }

        /// <summary>
        /// Vertical placement: offsets move along X, with Far measured from the right edge and Near
        /// from the left. The size pairs match left to right.
        /// </summary>
        private void RecalculateBottomToTopPoistion(VectorRectangle instrumentRectangle)
        {
            double offset = 0;
            Vector offsetVector = Vector.Empty;
            switch (Align)
            {
                case Align.Center:
                    this.StartPoint = instrumentRectangle.BottomCenter;
                    this.EndPoint = instrumentRectangle.TopCenter;
                    break;
                case Align.Far:
                    offset = Math.Max(GetOutsideSize(), -GetInsideSize());
                    offsetVector = new Vector(offset, 0);
                    this.StartPoint = instrumentRectangle.BottomRight - offsetVector;
                    this.EndPoint = instrumentRectangle.TopRight - offsetVector;
                    break;
                case Align.Near:
                    offset = Math.Max(GetInsideSize(), -GetOutsideSize());
                    offsetVector = new Vector(offset, 0);
                    this.StartPoint = instrumentRectangle.BottomLeft + offsetVector;
                    this.EndPoint = instrumentRectangle.TopLeft + offsetVector;
                    break;
            }
        }

        /// <summary>
        /// The size pairs are swapped relative to bottom to top, since the guide runs the opposite
        /// way.
        /// </summary>
        private void RecalculateTopToBottomPoistion(VectorRectangle instrumentRectangle)
        {
            double offset = 0;
            Vector offsetVector = Vector.Empty;
            switch (Align)
            {
                case Align.Center:
                    this.StartPoint = instrumentRectangle.TopCenter;
                    this.EndPoint = instrumentRectangle.BottomCenter;
                    break;
                case Align.Far:
                    offset = Math.Max(GetInsideSize(), -GetOutsideSize());
                    offsetVector = new Vector(offset, 0);
                    this.StartPoint = instrumentRectangle.TopRight - offsetVector;
                    this.EndPoint = instrumentRectangle.BottomRight - offsetVector;
                    break;
                case Align.Near:
                    offset = Math.Max(GetOutsideSize(), -GetInsideSize());
                    offsetVector = new Vector(offset, 0);
                    this.StartPoint = instrumentRectangle.TopLeft + offsetVector;
                    this.EndPoint = instrumentRectangle.BottomLeft + offsetVector;
                    break;
            }
        }

        /// <summary>
		/// Places the guide inside the instrument according to its direction and alignment.
		/// </summary>
        protected override void RecalculatePosition()
        {
            // Only a guide inside an instrument is placed, within the instrument bounds shrunk by
            // Margins. Directions or alignments without a case, such as Free, leave both points
            // unchanged. StartPoint is set before EndPoint, and each assignment fires its own
            // Recalculate and Invalidate.
            if (this.Instrument != null)
            {
                VectorRectangle instrumentRectangle = this.Instrument.Bounds;
                VectorRectangle shrinkedRectangle = instrumentRectangle.Shrink(this.Margins);
                switch (GuideDirection)
                {
                    case GuideDirection.LeftToRight:
                        RecalculateLeftToRightPoistion(shrinkedRectangle);
                        break;
                    case GuideDirection.RightToLeft:
                        RecalculateRightToLeftPoistion(shrinkedRectangle);
                        break;
                    case GuideDirection.BottomToTop:
                        RecalculateBottomToTopPoistion(shrinkedRectangle);
                        break;
                    case GuideDirection.TopToBottom:
                        RecalculateTopToBottomPoistion(shrinkedRectangle);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets a calculable property value by its name.
        /// </summary>
        /// <param name="name">Calculable property name.</param>
        /// <returns>Calculable property value.</returns>
        public override object GetObject(string name)
        {
            // Names match case-insensitively. "guidecenter" is the midpoint and "guidelength" the
            // straight distance between the ends; any other name goes to the base class.
            if (name.ToLower() == "guidestartpoint")
                return this.StartPoint;
            else if (name.ToLower() == "guideendpoint")
                return this.EndPoint;
            else if (name.ToLower() == "guidecenter")
                return this.StartPoint + (this.EndPoint - this.StartPoint) / 2;
            else if (name.ToLower() == "guidelength")
                return GeometryUtilities.GetDistance(this.StartPoint, this.EndPoint);
            else
                return base.GetObject(name);
        }

        private Vector _startPoint;
        private Vector _endPoint;
        private GuideDirection _direction;
        private Align _align;
    }
}
