/*
 * Draws a flat rectangle as a box with a faked depth: the corners of Area are pushed one way to
 * form a front face and the opposite way to form a back face. The top and right panels join these
 * two faces. OnPaint fills and outlines the top panel, then the right panel, then the front panel.
 * The top and right panels use colours and strokes changed by GetModifiedColor and
 * GetModifiedStroke with factors 0.5 and 0.6. GetHitTest rebuilds the same three panels to test a
 * point.
 */
using System.Drawing;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a simple 'pseudo-bar-like' element to paint on <see cref="IGraphics"/>.
	/// </summary>
	[ComVisible(true)]
	public class PseudoBar : PseudoElement
	{
		/// <summary>
		/// Each front corner is the matching Area corner moved by (-horisontalShift,
		/// +verticalShift). With TopLeft (10,20), horisontalShift 3 and verticalShift 2,
		/// FrontLeftTopPoint is (7,22).
		/// </summary>
		private GarteTo.Framework.Drawing.Vector FrontLeftBottomPoint
		{
			get { return Area.BottomLeft + new Vector(-horisontalShift,  verticalShift); }
		}

		private GarteTo.Framework.Drawing.Vector FrontLeftTopPoint
		{
			get { return Area.TopLeft +    new Vector(-horisontalShift,  verticalShift); }
		}

		private GarteTo.Framework.Drawing.Vector FrontRightTopPoint
		{
			get { return Area.TopRight +   new Vector(-horisontalShift,  verticalShift); }
		}

		private GarteTo.Framework.Drawing.Vector FrontRightBottomPoint
		{
			get { return Area.BottomRight +new Vector(-horisontalShift, verticalShift); }
		}

		/// <summary>
		/// Back corners move the opposite way, by (+horisontalShift, -verticalShift), so the same
		/// TopLeft (10,20) gives BackLeftTopPoint (13,18). The two faces are 2×shift apart on each
		/// axis. No back-left-bottom corner is needed because that edge is never drawn.
		/// </summary>
		private GarteTo.Framework.Drawing.Vector BackLeftTopPoint
		{
			get { return Area.TopLeft + new Vector(horisontalShift, -verticalShift); }
		}

		private GarteTo.Framework.Drawing.Vector BackRightTopPoint
		{
			get { return Area.TopRight +new Vector(horisontalShift, -verticalShift); }
		}

		private GarteTo.Framework.Drawing.Vector BackRightBottomPoint
		{
			get { return Area.BottomRight + new Vector(horisontalShift, -verticalShift); }
		}

		/// <summary>
		/// Set only by the constructor and not checked. With both shifts at 0, the front and back
		/// corners coincide, and the top and right panels have no area.
		/// </summary>
		private double horisontalShift, verticalShift;

		/// <summary>
		/// To create new <see cref="PseudoBar"/> object.
		/// </summary>
		public PseudoBar()
			: this(VectorRectangle.Empty, Color.Transparent, 0, 0)
		{
		}

		/// <summary>
		/// To create new <see cref="PseudoBar"/> object.
		/// </summary>
		/// <param name="area">The area.</param>
		/// <param name="color">The color.</param>
		/// <param name="horisontalShift">The horisontal shift.</param>
		/// <param name="verticalShift">The vertical shift.</param>
		public PseudoBar(VectorRectangle area, Color color, double horisontalShift, double verticalShift)
		{
			Area = area;
			Color = color;
			this.horisontalShift = horisontalShift;
			this.verticalShift = verticalShift;
		}

		private System.Drawing.Drawing2D.GraphicsPath GetFrontPanel()
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			// Corners go round the face in order (bottom-left, top-left, top-right, bottom-right),
			// so the polygon does not cross itself.
			path.AddPolygon(new PointF[] { FrontLeftBottomPoint, FrontLeftTopPoint, FrontRightTopPoint, FrontRightBottomPoint });
			return path;
		}

		private System.Drawing.Drawing2D.GraphicsPath GetTopPanel()
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddPolygon(new PointF[] { FrontLeftTopPoint, BackLeftTopPoint, BackRightTopPoint, FrontRightTopPoint });
			return path;
		}

		private System.Drawing.Drawing2D.GraphicsPath GetRightPanel()
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddPolygon(new PointF[] { BackRightTopPoint, FrontRightTopPoint, FrontRightBottomPoint, BackRightBottomPoint });
			return path;
		}

		public override void OnPaint(GarteTo.Framework.Model.PaintArguments args, GarteTo.Framework.Drawing.Fill fill, GarteTo.Framework.Drawing.Stroke stroke)
		{
			GraphicStream stream = args.Stream;
			// The order matters: the front panel is painted last with the caller's own fill and
			// stroke, so it covers the inner edges of the shaded top and right panels.
			using (System.Drawing.Drawing2D.GraphicsPath path = GetTopPanel())
			{
				stream.FillPath(new GarteTo.Framework.Drawing.SolidFill(GetModifiedColor(fill, 0.5)), path);
				stream.DrawGraphicsPath(GetModifiedStroke(stroke, 0.5), path);
			}

			using (System.Drawing.Drawing2D.GraphicsPath path = GetRightPanel())
			{
				stream.FillPath( new GarteTo.Framework.Drawing.SolidFill(GetModifiedColor(fill, 0.6)), path);
				stream.DrawGraphicsPath(GetModifiedStroke(stroke, 0.6), path);
			}
			
			using (System.Drawing.Drawing2D.GraphicsPath path = GetFrontPanel())
			{
				stream.FillPath(fill, path);
				stream.DrawGraphicsPath(stroke, path);	
			}
			
			base.OnPaint(args, fill, stroke);
		}

		/// <summary>
		/// A point counts as a hit if any of the three panels contains it. Only when none does is
		/// the base class asked.
		/// </summary>
		public override bool GetHitTest(GarteTo.Framework.Drawing.Vector point)
		{
			using (System.Drawing.Drawing2D.GraphicsPath path = GetTopPanel())
			{
				if (path.IsVisible(point))
					return true;
			}
			
			using (System.Drawing.Drawing2D.GraphicsPath path = GetRightPanel())
			{
				if (path.IsVisible(point))
					return true;
			}
			
			using (System.Drawing.Drawing2D.GraphicsPath path = GetFrontPanel())
			{
				if (path.IsVisible(point))
					return true;
			}
			return base.GetHitTest(point);
		}
	}
}
