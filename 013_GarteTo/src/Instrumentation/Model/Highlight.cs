using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Represents a highlight shape.
    /// </summary>
    [ToolboxImage(typeof(Highlight))]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Highlight : CircularShape
    {
        #region Constants and Fields

        /// <summary>
        /// The sweep angle.
        /// </summary>
        private double sweepAngle = 100.0;

        /// <summary>
        /// The concavity of highlight.
        /// </summary>
        private double k = 1.0;

        /// <summary>
        /// Determines the degree of approximation.
        /// </summary>
        private double eps = 1.0;
		#endregion
		[LocalizableDescription("Instrumentation.Model.Description", "Highlight.SweepAngle", "Determines sweep angle.")]
        [DefaultValue(100.0), XSerializable]
        [Category("Geometry"), Calculable()]
        public double SweepAngle
        {
            get
            {
                return this.sweepAngle;
            }
            set
            {
				// C# % keeps the sign, so 400 becomes 40 and -30 stays -30; the result is rounded
				// to two decimals before the change test.
				value = Math.Round(value % 360.0, 2);

				if (this.sweepAngle != value)
                {
                    this.sweepAngle = value;
                    // A sweep that reduces to zero, such as 360 or 720, is treated as a full
                    // circle.
                    this.sweepAngle = Math.Abs(this.sweepAngle) <= 0.0001 ? 360.0 : this.sweepAngle;
                    this.Recalculate();
                    this.Invalidate();
                }
            }
        }

		[LocalizableDescription("Instrumentation.Model.Description", "Highlight.K", "Determines coefficient assigning Highlight concavity.")]
		[DefaultValue(1.0), XSerializable, Category("Geometry"), Calculable()]
        public double K
        {
            get
            {
                return this.k;
            }

            set
            {
                if (this.k != value)
                {
                    this.k = value;
                    this.Recalculate();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Creates graphics path for drawing.
        /// </summary>
        /// <returns>Graphics path.</returns>
        private GraphicsPath CreatePath()
        {
            GraphicsPath path = new GraphicsPath();
            
            path.StartFigure();
            
            Vector start = this.Center + Vector.FromPolar(this.Radius, Vector.ToRadians(this.Angle));
            Vector end = this.Center + Vector.FromPolar(this.Radius, Vector.ToRadians(this.Angle + this.SweepAngle));
            path.AddArc(new VectorRectangle(this.Center.X - this.Radius, this.Center.Y - this.Radius, this.Radius * 2, this.Radius * 2), (float)this.Angle, (float)this.SweepAngle);

            // A full circle needs no inner arc; CloseFigure alone closes the outline.
            if (this.SweepAngle < 360)
            {
                // The inner arc is centred on the bisector at K times Radius behind the centre, so
                // it passes through both ends of the outer arc; K = 0 retraces the outer arc and
                // leaves no area.
                Vector middle = this.Center - Vector.FromPolar(this.k * this.Radius, Vector.ToRadians(this.Angle + this.SweepAngle / 2));
                Vector vRadius = middle - start;
 
                double vRadiusLength = vRadius.Length;
                double endAngle = Vector.ToDegrees((end - middle).Rotation);
                // For a positive outer sweep this yields a negative sweep in (-360, 0] that runs
                // from the end point back to the start; a negative outer sweep gets the matching
                // positive sweep in [0, 360). Example: an end at 67.5° and a start at 22.5° give
                // (22.5 - 67.5 - 360) % 360 = -45.
                double sweepAngle = this.SweepAngle < 0
                    ? (Vector.ToDegrees((start - middle).Rotation) - endAngle + 360) % 360
                    : (Vector.ToDegrees((start - middle).Rotation) - endAngle - 360) % 360;
                path.AddArc(new VectorRectangle(middle.X - vRadiusLength, middle.Y - vRadiusLength, vRadiusLength * 2, vRadiusLength * 2), (float)endAngle, (float)sweepAngle);
            }

            path.CloseFigure();
            return path;
        }

        #region IModelElement Members

        /// <summary>
        /// Holds drawing logic of instance.
        /// </summary>
        /// <param name="args">A <see cref="T:GarteTo.Framework.Model.PaintArguments"/>  that contains obligatory drawing information for scheme elements.</param>
        /// <param name="fill">Backgroung containder.</param>
        /// <param name="stroke">Contour container.</param>
        public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
        {
            // A radius within eps (1.0) of zero draws nothing.
            if (Math.Abs(this.Radius) > this.eps)
            {
                using (GraphicsPath path = this.CreatePath())
                {
                    args.Stream.FillPath(fill, path, this.GetBoundedBox());
                    args.Stream.DrawGraphicsPath(stroke, path);
                }
            }
        }

        /// <summary>
        /// Checks whether the specified point is contained within the instance.
        /// </summary>
        /// <param name="point">Vector in schema coordinates.</param>
        /// <returns>Hit test result.</returns>
        public override bool GetHitTest(Vector point)
        {
            // Uses the same threshold as painting, so an element that is not drawn cannot be hit.
            if (Math.Abs(this.Radius) > this.eps)
            {
                using (GraphicsPath path = this.CreatePath())
                {
                    return path.IsVisible(point);
                }
            }

            return false;
        }

        #endregion

        #region IBackgroundElement Members

        /// <summary>
        /// Retrives bounds of instance.
        /// </summary>
        /// <returns>The VectorRectangle object corresponds to bounds of instance.</returns>
        public override VectorRectangle GetBoundedBox()
        {
            // For positive Radius this equals Radius times max(1, 1 - K): K >= 0 keeps Radius, and
            // K = -0.5 gives 1.5 times Radius.
            double gRadius = Math.Max(this.Radius, this.Radius - (this.Radius * this.K));
            Vector size = new Vector(gRadius * 2, gRadius * 2);
            return new VectorRectangle(this.Center - (size / 2), size);
        }
		#endregion
	}
}
