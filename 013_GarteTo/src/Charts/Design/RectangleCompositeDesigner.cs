namespace GarteTo.Charts.Design
{
    using System;
    using GarteTo.Instrumentation.Model;
    using GarteTo.Instrumentation.Model.Design;
    using GarteTo.Framework.Localization;
    using GarteTo.Framework.Drawing;

    /// <include file='doc/InstrumentationElementDesigner.xml' path='doc/HelpDoc/Members[@name="takeMembersFrom.InstrumentationElementDesigner"]/*'/>  
    [GarteTo.Framework.ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RectangleCompositeDesigner : InstrumentationElementDesigner
    {
        #region Constructors
        /// <summary>
        /// Creates a new instance of the Rectangle designer class and initializes it with an empty Rectangle instance.
        /// </summary>
        public RectangleCompositeDesigner()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a Rectangle this designer is intended for.
        /// </summary>
        public RectangleComposite Rectangle
        {
            // This is null when the element being designed is not a RectangleComposite.
            get { return this.Element as RectangleComposite; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The centre stays fixed and the height mirrors around it. Example: with centre Y 50,
        /// dragging to Y 20 gives height 60. The width is kept as it is.
        /// </summary>
        private Vector GetNewHeight(Vector value)
        {
            Vector size = this.Rectangle.Size;
            return new Vector(size.X, Math.Abs(this.Rectangle.Center.Y - value.Y) * 2);
        }

        /// <summary>
        /// The centre stays fixed and the width mirrors around it. Example: with centre X 50,
        /// dragging to X 80 gives width 60.
        /// </summary>
        private Vector GetNewWidth(Vector value)
        {
            Vector center = this.Rectangle.Center;
            return new Vector(Math.Abs(center.X - value.X) * 2, this.Rectangle.Size.Y);
        }

        /// <summary>
        /// For corner handles both sides mirror around the centre. Example: with centre (50, 50),
        /// dragging to (10, 80) gives size (80, 60) after taking absolute values.
        /// </summary>
        private Vector GetNewSize(Vector value)
        {
            return RectangleCompositeDesigner.GetPositiveVector((this.Rectangle.Center - value) * 2);
        }
        #endregion

        #region Control points

        /// <summary>
        /// Gets or sets the top point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeNS, false, DependsOn = new string[] { "Size" })]
        public Vector TopPoint
        {
            get
            {
                // Edge handles sit at the midpoint of their edge. DependsOn Size moves them again
                // whenever Size changes.
                return (this.Rectangle.Bounds.TopLeft + this.Rectangle.Bounds.TopRight) / 2;
            }
            set
            {
                // Top and bottom handles share one rule. Dragging either one resizes both edges
                // symmetrically, because the centre never moves.
                this.Rectangle.Size = GetNewHeight(value);
            }
        }

        /// <summary>
        /// Gets or sets the bottom point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeNS, false, DependsOn = new string[] { "Size" })]
        public Vector BottomPoint
        {
            get
            {
                return (this.Rectangle.Bounds.BottomLeft + this.Rectangle.Bounds.BottomRight) / 2;
            }
            set
            {
                this.Rectangle.Size = GetNewHeight(value);
            }
        }

        /// <summary>
        /// Gets or sets the left point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeWE, false, DependsOn = new string[] { "Size" })]
        public Vector LeftPoint
        {
            get
            {
                return (this.Rectangle.Bounds.TopLeft + this.Rectangle.Bounds.BottomLeft) / 2;
            }
            set
            {
                // Left and right handles share one rule, so both vertical edges move together
                // around the fixed centre.
                this.Rectangle.Size = GetNewWidth(value);
            }
        }

        /// <summary>
        /// Gets or sets the right point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeWE, false, DependsOn = new string[] { "Size" })]
        public Vector RightPoint
        {
            get
            {
                return (this.Rectangle.Bounds.TopRight + this.Rectangle.Bounds.BottomRight) / 2;
            }
            set
            {
                this.Rectangle.Size = GetNewWidth(value);
            }
        }

        /// <summary>
        /// Gets or sets the top left point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeNWSE, false, DependsOn = new string[] { "Size" })]
        public Vector TopLeftPoint
        {
            get
            {
                return this.Rectangle.Bounds.TopLeft;
            }
            set
            {
                // All four corners use GetNewSize. Only the distance from the centre matters, so
                // it makes no difference which corner is dragged.
                this.Rectangle.Size = GetNewSize(value);
            }
        }

        /// <summary>
        /// Gets or sets the top right point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeNESW, false, DependsOn = new string[] { "Size" })]
        public Vector TopRightPoint
        {
            get
            {
                return this.Rectangle.Bounds.TopRight;
            }
            set
            {
                this.Rectangle.Size = GetNewSize(value);
            }
        }

        /// <summary>
		/// Gets or sets the bottom right point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeNWSE, false, DependsOn = new string[] { "Size" })]
        public Vector BottomRightPoint
        {
            get
            {
                return this.Rectangle.Bounds.BottomRight;
            }
            set
            {
                this.Rectangle.Size = GetNewSize(value);
            }
        }

        /// <summary>
        /// Gets or sets the bottom left point of this rectangle.
        /// </summary>
        [ControlPoint(PointMode.SizeNESW, false, DependsOn = new string[] { "Size" })]
        public Vector BottomLeftPoint
        {
            get
            {
                return this.Rectangle.Bounds.BottomLeft;
            }
            set
            {
                this.Rectangle.Size = GetNewSize(value);
            }
        }
        #endregion

        #region Adorners
        /// <include file='doc/InstrumentationElementDesigner.xml' path='doc/HelpDoc/Members[@name="takeMembersFrom.InstrumentationElementDesigner"]/*'/>  
        public override void DragNew(Vector startPoint, Vector endPoint)
        {
            // This builds the rectangle from the drag start to the current point and makes it
            // positive, so dragging up or to the left still gives valid bounds.
            this.Rectangle.Bounds =
                new VectorRectangle(startPoint, endPoint - startPoint).GetPositiveRectangle();
        }

        /// <include file='doc/InstrumentationElementDesigner.xml' path='doc/HelpDoc/Members[@name="takeMembersFrom.InstrumentationElementDesigner"]/*'/>  
        public override void EndDrag(object adornment)
        {
            // The bounds are made positive before base.EndDrag runs, so the base sees the final
            // rectangle.
            VectorRectangle newBounds = this.Rectangle.Bounds;
            VectorRectangle newPositiveBounds = newBounds.GetPositiveRectangle();

            this.Rectangle.Bounds = newPositiveBounds;

            base.EndDrag(adornment);
        }

        /// <summary>
        /// Absolute values keep the size positive when a handle is dragged across the centre.
        /// </summary>
        private static Vector GetPositiveVector(Vector vector)
        {
            return new Vector(Math.Abs(vector.X), Math.Abs(vector.Y));
        }
        #endregion
    }
}
