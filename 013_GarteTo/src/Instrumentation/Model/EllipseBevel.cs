using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents a bevel of an ellipse.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
	public class EllipseBevel: Bevel
	{

        #region Fields
        private EllipseBevelDrawingStyle drawingStyle;
        private double upOffset;
        private double downOffset;
		private Fill fill;
		Stroke stroke;
        private Margins margins = new Margins(0);
        private Shadow bevelShadow = new Shadow();
        #endregion


        #region Properties
        /// <summary>
		/// Gets or sets drawing style of the current <see cref="EllipseBevel"/>.
		/// </summary>
		/// <value>A <see cref="EllipseBevelDrawingStyle"/> value that 
		/// holds drawing style of the <see cref="EllipseBevel"/>.</value>
        [Category("Appearance"), XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description", "EllipseBevel.DrawingStyle", "Determines bevel drawing style.")]
        [DefaultValue(EllipseBevelDrawingStyle.Sharp)]
		public EllipseBevelDrawingStyle DrawingStyle
		{
			get{return this.drawingStyle;}
			set
			{
				if( this.drawingStyle!=value )
				{
					this.drawingStyle = value;
				}
			}
		}
		[DefaultValue(0)]
		[LocalizableDescription("Instrumentation.Model.Description", "EllipseBevel.UpOffset", "Determines the outer effect size."), XSerializable, Category("Appearance")]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
		/// <summary>
		/// Gets or sets the indent from the bound of the <see cref="Bevel"/> to the outer effect edge.
		/// </summary>
		/// <value>A System.Double value that holds indent to the inner effect.</value>
		public double UpOffset
		{
            get { return this.upOffset; }
			set
            {
                if (this.upOffset != value)
                {
                    // Negative offsets are rejected, and the rim arithmetic in DrawEllipseBevel
                    // relies on this.
                    if (value < 0.0)
						throw ExceptionBuilder.ArgumentNegative("value");
						
					this.upOffset = value;
                }
            }
		}

		[LocalizableDescription("Instrumentation.Model.Description", "EllipseBevel.DownOffset", "Determines the inner effect size.")]
		[DefaultValue(0)]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
        [XSerializable, Category("Appearance")]
		/// <summary>
		/// Gets or sets the indent from the bound of the <see cref="Bevel"/> to the inner effect edge.
		/// </summary>
		/// <value>A System.Double value that holds indent to the inner effect.</value>
		public double DownOffset
		{
            get { return this.downOffset; }
            set
            {
                if (this.downOffset != value)
                {
                    if (value < 0.0)
                        throw ExceptionBuilder.ArgumentNegative("value");

                    this.downOffset = value;
                }
            }
		}
		/// <summary>
		/// Gets or sets the <see cref="Fill"/> object that is used for bevel painting.
		/// </summary>
		/// <value>A <see cref="Fill"/> object that is used for bevel painting.</value>
        [LocalizableDescription("Instrumentation.Model.Description", "EllipseBevel.Fill", "The Fill object that is used for bevel painting."), Category("Appearance"), XSerializable]
		public Fill Fill
		{
			get{return this.fill;}
			set
			{
				// The mutability check runs before the equality test, so it applies even when the
				// value is unchanged.
				this.CheckMutable();
				if( this.fill != value )
				{
					// The as cast turns a result that is not a Fill into null.
					this.fill = Atom.GetImmutableOrNull(value) as Fill;
				}
			}
		}
		/// <summary>
		/// Gets or sets the <see cref="Stroke"/> object that is used for bevel painting.
		/// </summary>
		/// <value>The Stroke describing the bevel border.</value>
		[LocalizableDescription("Instrumentation.Model.Description", "EllipseBevel.Stroke", "Determines the Stroke object that is used for bevel painting."), Category("Appearance"), XSerializable]
		public Stroke Stroke
		{
			get{return this.stroke;}
			set
			{
				this.CheckMutable();
				if(this.stroke!=value)
				{
					this.stroke = Atom.GetImmutableOrNull(value) as Stroke;
				}
			}
		}

		/// <summary>
		/// Gets or sets indents of the <see cref="Bevel"/> inside the instance.
		/// </summary>
		/// <value>A <see cref="Margins"/> that defines indents of the bevel.</value>
		[LocalizableDescription("Instrumentation.Model.Description", "EllipseBevel.Margins", "Determines indents of the bevel.")]
		[DefaultValue(typeof(Margins), "0;0;0;0"), Category("Appearance"), XSerializable]
		public Margins Margins
		{
			get{return this.margins;}
			set
			{
				if(this.margins!=value)
				{
					this.margins = value;
				}
			}
		}
        /// <summary>
        /// Gets or sets the <see cref="Shadow"/> object that is used for bevel painting.
        /// </summary>
        /// <value>A <see cref="Shadow"/> object that is used for bevel painting.</value>
        [Category("Appearance"), XSerializable]
        [LocalizableDescription("Instrumentation.Model.Description", "EllipseBevel.BevelShadow", "Determines the Shadow object that is used for bevel painting.")]
        public Shadow BevelShadow
        {
            get { return this.bevelShadow; }
            set
            {
                this.CheckMutable();
                if (this.bevelShadow != value)
                {
                    this.bevelShadow = Atom.GetImmutableOrNull(value) as Shadow;
                }
            }
        }

        #endregion

		#region Methods 
		/// <summary>
		/// Refresh current Ellipse bevel.
		/// </summary>
		/// <param name="rectangle">New rectangle of EllipseBeavel.</param>
		/// <param name="stream">Instance of GarteTo.Framework.Drawing.Graphics.</param>
		public override void Paint(VectorRectangle rectangle, GraphicStream stream)
		{
			// The drawing rectangle already excludes margins and shadow room. The shadow is
			// painted first so that the bevel covers it.
			VectorRectangle drawingRect = this.GetDrawingBounds(rectangle);
			this.DrawShadow(drawingRect, stream);
			this.DrawEllipseBevel(stream,drawingRect);
		}
        /// <summary>
        /// Draw ellipse bevel on select indents.
        /// </summary>
        /// <param name="stream">The Graphics object.</param>
        /// <param name="bounds">This drawing bevel indents.</param>
		private void DrawEllipseBevel(GraphicStream stream, VectorRectangle bounds)
		{
			// The base fill goes first and the rim gradient over it. The outline comes last so it
			// stays on top.
			this.DrawEllipse(stream, this.Fill, Stroke.Empty, bounds);
			// Offsets are never negative, so a zero sum means both are zero and there is no rim to
			// draw.
			if( this.UpOffset + this.DownOffset != 0 && this.Fill != null)
			{
				Color replacer = this.Fill.GetReplaceColor();
				// Rim colours are the replace colour shifted per channel and clamped to 0..255:
				// (100, 200, 240) gives a dark (65, 165, 205) and a light (140, 240, 255). This
				// overload makes both opaque.
				Color outside = Color.FromArgb(Math.Max(0,replacer.R-35), Math.Max(0,replacer.G-35), Math.Max(0,replacer.B-35));
				Color inside = Color.FromArgb(Math.Min(255,replacer.R+40), Math.Min(255,replacer.G+40), Math.Min(255,replacer.B+40));
				// Each offset becomes a fraction of half the shorter side: bounds of 200x100 with
				// UpOffset 10 give 0.2.
				double upOffsetSize = 2*this.UpOffset / Math.Min(bounds.Width, bounds.Height);
				double downOffsetSize = 2*this.DownOffset / Math.Min(bounds.Width, bounds.Height);

				BevelPathEffectFill fill = new BevelPathEffectFill();
				fill.Path = GetGraphicPath(bounds);
				// Stop positions rise because both offsets are non-negative: dark at the edge,
				// light at UpOffset, and dark again at UpOffset + DownOffset.
				fill.Colors.Add(new GradientColor(outside, 0.0));
				fill.Colors.Add(new GradientColor(inside, upOffsetSize));
                // Sharp inserts the base colour just past the light stop, giving a hard step
                // instead of a smooth light-to-dark blend.
                if (this.DrawingStyle == EllipseBevelDrawingStyle.Sharp)
				    fill.Colors.Add(new GradientColor(replacer, upOffsetSize + 0.005));
				fill.Colors.Add(new GradientColor(outside, upOffsetSize + downOffsetSize));
				// Past the rim the effect turns transparent, so the base fill drawn first shows
				// through the middle.
				fill.Colors.Add(new GradientColor(Color.Transparent, upOffsetSize + downOffsetSize + 0.01));

				DrawEllipse(stream, fill, Stroke.Empty, bounds);
			}
			DrawEllipse(stream, Fill.Empty, Stroke, bounds);
		}
        private void DrawEllipse(GraphicStream stream, Fill fill, Stroke stroke, VectorRectangle bounds)
        {
            GraphicsPath path = this.GetGraphicPath(bounds);
            stream.FillPath(fill, path);
            stream.DrawGraphicsPath(stroke, path);
        }
        private GraphicsPath GetGraphicPath(VectorRectangle bounds)
        {
            GraphicsPath result = new GraphicsPath();
            result.AddEllipse((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            return result;
        }

        /// <summary>
        /// Gets the rectangle that determines the space for docking.
        /// </summary>
        /// <param name="rectangle">A Drawing.RectangleF object that determines the bounds of
        /// the plot area.
        /// </param>
        /// <returns>A RectangleF object that determines the space for docking.</returns>
        public override VectorRectangle GetDockingBounds(VectorRectangle rectangle)
        {
            VectorRectangle result = new VectorRectangle(rectangle.Location, rectangle.Size);
            // The docking area removes both margins, the shadow extent and the rim on each side.
            // Example: 200x200 with margins 10, offsets 5 and 5, and shadow (4, -6) gives X 20, Y
            // 26, size 156x154.
            result.Width -= 2 * (this.UpOffset + this.DownOffset) + Math.Abs(this.BevelShadow.DX) + Margins.Left + Margins.Right;
            result.Height -= 2 * (this.UpOffset + this.DownOffset) + Math.Abs(this.BevelShadow.DY) + Margins.Bottom + Margins.Top;
            // A negative shadow offset lies to the left or above, so the content moves right or
            // down by its size; a positive one only shrinks the size.
            result.X += Margins.Left - Math.Min(0, this.BevelShadow.DX)
                + (this.UpOffset + this.DownOffset);
            result.Y += Margins.Top - Math.Min(0, this.BevelShadow.DY)
                + (this.UpOffset + this.DownOffset);
            result = this.InvalidateDrawingArea(result);
            return result;
        }

        /// <summary>
        /// Rectangle including indents.
        /// </summary>
        /// <param name="rectangle">Scheme rectangle for bevel.</param>
        /// <returns></returns>
        private VectorRectangle GetDrawingBounds(VectorRectangle rectangle)
        {
            rectangle.X += Margins.Left;
            rectangle.Y += Margins.Top;
            rectangle.Width -= Margins.Left + Margins.Right;
            rectangle.Height -= Margins.Top + Margins.Bottom;
            // This is the same shift as in GetDockingBounds, minus the rim offsets, because the
            // rim is drawn inside this rectangle.
            rectangle.X -= Math.Min(this.BevelShadow.DX, 0);
            rectangle.Y -= Math.Min(this.BevelShadow.DY, 0);
            rectangle.Width -= Math.Abs(this.BevelShadow.DX);
            rectangle.Height -= Math.Abs(this.BevelShadow.DY);
            rectangle = this.InvalidateDrawingArea(rectangle);
            return rectangle;
        }
        /// <summary>
        /// Rectangle for drawing element.
        /// </summary>
        /// <param name="rectangle">Rectangle without defolt height and width.</param>
        /// <returns>Rectangle for drawing element.</returns>
        private VectorRectangle InvalidateDrawingArea(VectorRectangle rectangle)
        {
            // Keeps at least a 1x1 area at non-negative coordinates, so large margins or shadows
            // never give an empty or negative rectangle.
            rectangle.Width = Math.Max(rectangle.Width, 1);
            rectangle.Height = Math.Max(rectangle.Height, 1);
            rectangle.X = Math.Max(rectangle.X, 0);
            rectangle.Y = Math.Max(rectangle.Y, 0);
            return rectangle;
        }

        private void DrawShadow(VectorRectangle rectangle, GraphicStream stream)
        {
            // A shadow with no offset would sit wholly behind the bevel, and none is drawn without
            // a fill.
            if ((this.BevelShadow.DX == 0 && this.BevelShadow.DY == 0) || this.BevelShadow.Fill == null)
            {
                return;
            }
            // The shadow has the bevel's size, shifted by the shadow offset; room for it was
            // reserved in GetDrawingBounds.
            VectorRectangle shadowRectangle = new VectorRectangle(rectangle.X + (float)this.BevelShadow.DX, rectangle.Y + (float)this.BevelShadow.DY, rectangle.Width, rectangle.Height);
            shadowRectangle = this.InvalidateDrawingArea(shadowRectangle);
            this.DrawEllipse(stream, this.BevelShadow.Fill, Stroke.Empty, shadowRectangle);
        }
		/// <summary>
		/// Creates copy of instance.
		/// </summary>
		/// <returns>Instance clone.</returns>
		public override object Clone()
		{
			// Values go through the public setters, so the copy gets the same checks and
			// conversions as any assignment.
			EllipseBevel result = new EllipseBevel();
			result.Fill = this.Fill;
			result.Stroke = this.Stroke;
			result.Margins = this.Margins;
			result.BevelShadow = this.BevelShadow;
			result.UpOffset = this.UpOffset;
			result.DownOffset = this.DownOffset;
			result.DrawingStyle = this.DrawingStyle;
			return result;
		}
		#endregion
	}
}
