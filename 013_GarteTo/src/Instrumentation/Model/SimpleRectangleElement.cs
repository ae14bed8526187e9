using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Model.Design;
using Vector = GarteTo.Framework.Drawing.Vector;


namespace GarteTo.Instrumentation.Model
{
    /// <summary>
	/// Represents a simple rectangle on the page.
	/// </summary>
	[ToolboxImage(typeof(RectangleElement))]
    [ComVisible( true )]
    [Designer(typeof(RectangleElementDesigner), typeof(ElementDesigner))]
    public abstract class SimpleRectangleElement : Element
    {
        /// <summary>
        /// Center and Size together define the rectangle. Size may be negative, and Bounds is
        /// normalised through GetPositiveRectangle.
        /// </summary>
        private Vector center;
        
        /// <summary>
        /// Determines center point of the element.
        /// </summary>
        [Calculable]
        [Category("Geometry")]
        [XSerializable]
        [ControlPoint(PointMode.Move, true)]
        [LocalizableDescription("Instrumentation.Model.Description", "RectangleElement.Center", 
             "Determines center point of the element.")]
        public Vector Center
        {
            get { return center; }
            set
            {
                // The equality guard skips the recalculation and repaint when the same value is
                // assigned again.
                if (center != value)
                {
                    center = value;
                    // OnBoundsChanged runs before Recalculate and Invalidate, so state that
                    // overrides cache from the bounds is dropped before anything reads it.
                    OnBoundsChanged();
                    this.Recalculate();
                    this.Invalidate();
                }
            }
        }
        
        private Vector size;
        /// <summary>
        /// The size of the element.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "RectangleElement.Size", 
             "The size of the element.")]
        [XSerializable]
        [Category("Geometry")]
        [Calculable]
        public Vector Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    size = value;
                    OnBoundsChanged();
                    this.Recalculate();
                    this.Invalidate();
                }
            }
        }
         
        /// <summary>
        /// Raises when value of <see cref="Bounds"/> property has been changed.
        /// </summary>
        protected virtual void OnBoundsChanged()
        {
        }

        /// <summary>
        /// Indicates the rectangle of this element.
        /// </summary>
        [Browsable(false)]
        public VectorRectangle Bounds
        {
            get
            {
                // Location is Center minus half of Size. For example, Center (10,10) with Size
                // (4,6) gives location (8,7) and size (4,6).
                return new VectorRectangle(Center - Size / 2, Size).GetPositiveRectangle();
            }
            set
            {
                // Center is taken from this rectangle before Size is assigned. If both change, the
                // change notifications, Recalculate and Invalidate run once for each property.
                Center = value.Location + value.Size / 2;
                Size = value.Size;
            }
        }
        
        /// <summary>
        /// Hit test on the element.
        /// </summary>
        /// <param name="point">Point to test.</param>
        /// <returns>True if the point is on the element, false otherwise.</returns>
        public override bool GetHitTest(Vector point)
        {
            // Rotation is not considered here. Rotated elements override this test.
            return Bounds.Contains(point);
        }
        
        /// <summary>
        /// Gets boundrary box of the element.
        /// </summary>
        /// <returns>Boundrary box of th element.</returns>
        public override VectorRectangle GetBoundedBox()
        {
            return Bounds;
        }

    }
}
