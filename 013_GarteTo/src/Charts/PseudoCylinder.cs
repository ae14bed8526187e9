/*
 * Draws a bar as a shaded cylinder inside Area. The body outline joins halves of two end ellipses
 * with straight edges and is filled with a dark-light-dark gradient; a darker solid end ellipse is
 * then painted over it as the cap. IsVertical decides whether the ellipses sit on the top and
 * bottom edges or on the right and left edges. Painting and hit testing rebuild both paths from
 * Area on each call, so changes to Area or IsVertical take effect the next time either runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;

using GarteTo.Framework.Model;

namespace GarteTo.Charts
{
    /// <summary>
    /// Represents a cylinder element.
    /// </summary>
    [ComVisible(true)]
    public class PseudoCylinder : PseudoElement
    {
        /// <summary>
        /// Chooses where the ellipses go; the parameterless constructor also passes true.
        /// </summary>
        private bool isVertical = true;

        /// <summary>
        /// Gets a value indicating whether this <see cref="PseudoCylinder"/> is vertical.
        /// </summary>
        /// <value><c>true</c> if vertical; otherwise, <c>false</c>.</value>
        public bool IsVertical
        {
            get
            {
                return isVertical;
            }

            set
            {
                isVertical = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PseudoCylinder"/> class.
        /// </summary>
        public PseudoCylinder()
            : this(VectorRectangle.Empty, Color.Transparent, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PseudoCylinder"/> class.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <param name="color">The color.</param>
        /// <param name="isVertical">if set to <c>true</c> [is vertical].</param>
        public PseudoCylinder(VectorRectangle area, Color color, bool isVertical)
        {
            Area = area;
            Color = color;
            IsVertical = isVertical;
        }

        /// <summary>
        /// Cap ellipse: the full thickness of the bar and a fifth of it in depth, centered on the
        /// top edge (vertical) or the right edge (horizontal). A 50-wide vertical bar gets a 50x10
        /// ellipse that reaches 5 above the area.
        /// </summary>
        private GraphicsPath GetTopPanel()
        {
            Vector centerPoint = Vector.Empty;
            Vector size = Vector.Empty;
            if (IsVertical)
            {
                centerPoint = Area.TopCenter;
			    size = new Vector(Area.Width, Area.Width / 5);
            }
            else
            {
                centerPoint = Area.RightCenter;
			    size = new Vector(Area.Height / 5, Area.Height);
            }

            GraphicsPath path = new GraphicsPath();
			Vector location = centerPoint - size / 2;
        
			path.AddEllipse((float)location.X, (float)location.Y, (float)size.X, (float)size.Y);

            return path;
        }

        /// <summary>
        /// Body outline as one closed figure. For vertical bars it traces the lower half of an
        /// ellipse centered on the bottom edge from left to right, then up the right side. It
        /// continues with the lower half of an ellipse centered on the top edge from right to left,
        /// and back down the left side. Horizontal bars use the left halves of ellipses on the left
        /// and right edges in the same way.
        /// </summary>
        private GraphicsPath GetBottomPanel()
        {
            GraphicsPath path = new GraphicsPath();
			Vector size = Vector.Empty;
            if (IsVertical)
            {
                size = new Vector(Area.Width, Area.Width / 5);
                // When the size equals Vector.Empty, no figure is added and an empty path is
                // returned.
                if (size != Vector.Empty)
                {
                    Vector location = Area.BottomCenter - size / 2;
                    path.AddArc((float)location.X, (float)location.Y, (float)size.X, (float)size.Y, -180, -180);

                    path.AddLines(new Point[] { (Point)Area.BottomRight, (Point)Area.TopRight });

                    location = Area.TopCenter - size / 2;
                    path.AddArc((float)location.X, (float)location.Y, (float)size.X, (float)size.Y, 0, 180);

                    path.AddLines(new Point[] { (Point)Area.TopLeft, (Point)Area.BottomLeft });

                    path.CloseFigure();
                }
            }
            else
            {
                size = new Vector(Area.Height / 5, Area.Height);
                if (size != Vector.Empty)
                {
                    Vector location = Area.LeftCenter - size / 2;
                    path.AddArc((float)location.X, (float)location.Y, (float)size.X, (float)size.Y, 90, 180);

                    path.AddLines(new Point[] { (Point)Area.TopLeft, (Point)Area.TopRight });

                    location = Area.RightCenter - size / 2;
                    path.AddArc((float)location.X, (float)location.Y, (float)size.X, (float)size.Y, -90, -180);

                    path.AddLines(new Point[] { (Point)Area.BottomRight, (Point)Area.BottomLeft });

                    path.CloseFigure();
                }
            }
            return path;
        }

        /// <summary>
        /// Builds a three-stop gradient from the fill's replace color: half brightness at both
        /// edges and full color in the middle. For example, (200, 100, 40) runs from (100, 50, 20)
        /// to (200, 100, 40) and back. Angle 0 shades across a vertical bar's width and 90 across a
        /// horizontal bar's height; alpha comes from the element's own Color. A null fill yields
        /// null.
        /// </summary>
        private Fill GetFillBySidePanel(Fill fill)
        {
            MultiGradientFill multiGradient = null;
            if (fill != null)
            {
                multiGradient = new MultiGradientFill();

                Color color = fill.GetReplaceColor();
                
                multiGradient.Colors.Add(new GradientColor (GetModifiedColor(color, .5f), 0));
                multiGradient.Colors.Add(new GradientColor (color, .5f));
                multiGradient.Colors.Add(new GradientColor (GetModifiedColor(color, .5f), 1));
                multiGradient.Angle = IsVertical ? 0 : 90;
            }

            return multiGradient;
        }

        /// <summary>
        /// Performs paint body.
        /// </summary>
        /// <param name="args">The paint arguments.</param>
        /// <param name="fill">The fill instance</param>
        /// <param name="stroke">The stroke instance</param>
        public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
        {
            // The body is painted first so that the cap drawn next lies over its top arc; the
            // outline is drawn before the fill.
            using (GraphicsPath mainRegion = GetBottomPanel())
            {
                // Paint bottom panel.
                args.Stream.DrawGraphicsPath(stroke, mainRegion);
                args.Stream.FillPath(GetFillBySidePanel(fill), mainRegion);
            }

            using (GraphicsPath mainRegion = GetTopPanel())
            {
                // Paint top panel.
                args.Stream.DrawGraphicsPath(GetModifiedStroke(stroke, .65), mainRegion);
                // The cap uses 65% of the fill color and a stroke darkened by the same factor;
                // only SimpleStroke colors are changed.
                args.Stream.FillPath((Fill)new SolidFill(GetModifiedColor(fill, .65)), mainRegion);
            }
            // Base painting runs last, after both panels.
            base.OnPaint(args, fill, stroke);
        }

        /// <summary>
        /// Returns a bool value indicating belongs to the point to this series element / legend badge or not.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public override bool GetHitTest(Vector point)
        {
            // Hit testing checks the cap, then the body, then falls back to the base test. Each
            // path is disposed after its check.
            using (GraphicsPath mainRegion = GetTopPanel())
            {
                if (mainRegion.IsVisible((PointF)point))
                    return true;
            }

            using (GraphicsPath mainRegion = GetBottomPanel())
            {
                if (mainRegion.IsVisible((PointF)point))
                    return true;
            }

            return base.GetHitTest(point);
        }
    }
}
