/*
 * Adds rotation to a rectangle element defined by center and size, and turns that rotation into
 * hit testing, an axis-aligned bounding box and a painting transform. The rotation matrix is built
 * lazily from the center and Angle and cached; changing Angle or the bounds disposes it so the
 * next read rebuilds it. OnPaint opens a stream group, applies the matrix when Angle is nonzero
 * and hands drawing to the DrawContent hook that subclasses override. Dispose releases the cached
 * matrix.
 */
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
    /// A basic element with rectangle bounds.
    /// </summary>
    [ToolboxImage(typeof(RectangleElement))]
    [ComVisible( true )]
    [Designer(typeof(RectangleElementDesigner), typeof(ElementDesigner))]
    public abstract class RectangleElement : SimpleRectangleElement
    {
        private double angle;
        
        /// <summary>
        /// Indicates the angle of the rectangle with the x-axis (clockwise) in degrees.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "RectangleElement.Angle", 
             "Indicates the angle of the rectangle with the x-axis (clockwise) in degrees.")]
        [Category("Geometry")]
        [XSerializable]
        [Calculable]
        [DefaultValue(0D)]
        public double Angle
        {
            get { return angle; }
            set
            {
                // The remainder keeps the sign of the input and the result is rounded to two
                // decimals; for example 370.456 becomes 10.46 and -450 becomes -90.
                double newAngle = Math.Round(value % 360, 2);
                if (angle != newAngle)
                {
                    angle = newAngle;
                    // The cached matrix depends on the angle, so it is dropped before
                    // recalculation and repaint.
                    ResetMatrix();
                    this.Recalculate();
                    this.Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Raises when value of <see cref="SimpleRectangleElement.Bounds"/> property has been changed.
        /// </summary>
        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();
            // The matrix is built around the center of Bounds, so any change to position or size
            // must drop it.
            ResetMatrix();
        }
        
        private void ResetMatrix()
        {
            // The matrix holds native resources, so it is disposed before the reference is
            // cleared; the next TransformMatrix read builds a fresh one.
            if ( transformMatrix != null )
            {
                transformMatrix.Dispose();
                transformMatrix = null;
            }
        }
        
        private System.Drawing.Drawing2D.Matrix transformMatrix;
        internal System.Drawing.Drawing2D.Matrix TransformMatrix
        {
            get
            {
                if ( transformMatrix == null )
                {
                    // Built on first use from the current center and the angle -Angle + 90
                    // converted to radians; for Angle 30 that is 60 degrees. It stays cached until
                    // Angle or the bounds change.
                    transformMatrix = Framework.Geometry.GeometryUtilities.GetTransformMatrix(
                        Bounds.Center, Framework.Drawing.Vector.ToRadians(-Angle + 90));
                }
                return transformMatrix;			
            }
        }
        
        /// <summary>
        /// Hit test on the element.
        /// </summary>
        /// <param name="point">Point to test.</param>
        /// <returns>True if the point is on the element, false otherwise.</returns>
        public override bool GetHitTest(Vector point)
        {
            VectorRectangle rect = Bounds;            
            // Instead of rotating the rectangle, the point is rotated about the center by the
            // negative angle and tested against the unrotated Bounds.
            return rect.Contains( Framework.Geometry.GeometryUtilities.RotateVector(point, Bounds.Center, Framework.Drawing.Vector.ToRadians(-Angle) ) );
        }

        /// <summary>
        /// Gets boundrary box of the element.
        /// </summary>
        /// <returns>Boundrary box of th element.</returns>
        public override VectorRectangle GetBoundedBox()
        {
            // Every corner of the unrotated rectangle is passed through the same matrix used for
            // painting, so the box matches what is drawn.
            System.Drawing.Drawing2D.Matrix matrix = TransformMatrix;
            Vector p1 = Framework.Geometry.GeometryUtilities.MultiplyVector(Bounds.TopLeft, matrix);
            Vector p2 = Framework.Geometry.GeometryUtilities.MultiplyVector(Bounds.TopRight, matrix);
            Vector p3 = Framework.Geometry.GeometryUtilities.MultiplyVector(Bounds.BottomLeft, matrix);
            Vector p4 = Framework.Geometry.GeometryUtilities.MultiplyVector(Bounds.BottomRight, matrix);

            // The box spans the extreme transformed coordinates; for example, corner x values 2,
            // 8, 5 and -1 give minX -1 and a width of 9.
            double minX = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
            double minY = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
            double maxX = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
            double maxY = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));

            return new VectorRectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Paints an element to the stream.
        /// </summary>
        /// <param name="args">Rendering arguments.</param>
        /// <param name="fill">Makes filling of figures.</param>
        /// <param name="stroke">Makes stroking of outlines of figures.</param>
        public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
        {
            // A zero width or height returns before any group is opened, so nothing at all is
            // written to the stream.
            if (Bounds.Width == 0 || Bounds.Height == 0)
                return;
            args.Stream.BeginGroup();
            // With no rotation the transform is skipped; whatever is applied is issued between
            // BeginGroup and EndGroup.
            if (Angle != 0)
                args.Stream.Transform(TransformMatrix);
            // Content is drawn only when both Size components exceed 0.001, so tiny or
            // non-positive sizes leave an empty group.
            if (Size.Width > 0.001 && Size.Height > 0.001)
            {
                args.Stream.SetSmoothMode(Smooth);
                DrawContent(args, fill, stroke);
            }
            args.Stream.EndGroup();
        }
        
        /// <summary>
        /// Subclasses draw in the unrotated coordinates of Bounds; the rotation is applied by
        /// OnPaint.
        /// </summary>
        protected virtual void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the cached matrix's native resources before the base class disposes.
            if (transformMatrix != null)
                transformMatrix.Dispose();
            base.Dispose (disposing);
        }
    }
}
