/*
 * Renders text as a row of seven-segment digits inside the element's rectangle. A static table
 * maps each supported character (digits, space, minus) to a bit mask of lit segments. PaintString
 * walks the text, drawing each glyph at the local origin and then translating by its advance.
 * PaintDigit fills the seven cached segment paths in the active or inactive color, consuming the
 * mask one bit per path. CalculateRegions builds the segment outlines lazily from the size fields,
 * and ClearRegions discards them whenever one of those fields changes; colon, point and comma are
 * drawn as small squares, and any other character is skipped without advancing.
 */
#region Using
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;

using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using GarteTo.Framework.Licensing;
using GraphicsState = System.Drawing.Drawing2D.GraphicsState;
#endregion

namespace GarteTo.Instrumentation.Model.Specialized
{
	/// <summary>
	/// Represents the digit module.
	/// </summary>
	[GarteTo.Framework.Drawing.ToolboxImage(typeof(Digits))]
	[Designer(typeof(GarteTo.Instrumentation.Model.Specialized.Design.DigitsDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Digits : RectangleElement
	{
		#region Fields and properties

		// The paths of segments.
		private GraphicsPath[] segmentPaths;
	
		// Collection contained the characters and it segments.
		private static System.Collections.Hashtable CharSegments;
		// The displayed text.
		private string text;
		// Digit width.
		private int digitWidth = 100;
		// Digit height.
		private int digitHeight = 200;
		// Space between digits.
		private int digitSpace = 30;
		// The thick of digit segment.
		private int segmentThickness = 20;
		// Space between the segments.
		private int segmentSpace = 10;
		// The color of active segments.
		private Color activeColor = Color.Lime;
		// The color of inactive segments.
		private Color inactiveColor = Color.DarkSlateGray;

		// Values describing digit segments.
		[FlagsAttribute]
		private enum Segments:int {Top = 1, Bottom = 2, LeftTop = 4, RightTop = 8, LeftBottom = 16, RightBottom = 32,
									   /// <summary>
									   /// Bit order matches the segmentPaths indices 0..6 (Top,
									   /// Bottom, LeftTop, RightTop, LeftBottom, RightBottom,
									   /// Middle) because PaintDigit shifts the mask once per path.
									   /// All is the seven low bits, 127.
									   /// </summary>
									   Middle = 64, None = 0, All = 127}
		#endregion

		/// <summary>
		/// Builds the character table once for the type. Lookups are by char, so unlisted
		/// characters are simply absent, e.g. '7' is 1+8+32 = 41 and '0' is 127 minus Middle's 64,
		/// giving 63.
		/// </summary>
		static Digits()
		{
			CharSegments = new System.Collections.Hashtable();
			CharSegments.Add('0', Segments.All & ~Segments.Middle);
			CharSegments.Add('1', Segments.RightTop | Segments.RightBottom);
			CharSegments.Add('2', Segments.All & ~(Segments.LeftTop | Segments.RightBottom));
			CharSegments.Add('3', Segments.All & ~(Segments.LeftTop | Segments.LeftBottom));
			CharSegments.Add('4', Segments.All & ~(Segments.Top | Segments.LeftBottom | Segments.Bottom));
			CharSegments.Add('5', Segments.All & ~(Segments.RightTop | Segments.LeftBottom));
			CharSegments.Add('6', Segments.All & ~(Segments.RightTop));
			CharSegments.Add('7', Segments.Top | Segments.RightTop | Segments.RightBottom);
			CharSegments.Add('8', Segments.All);
			CharSegments.Add('9', Segments.All & ~(Segments.LeftBottom));
			CharSegments.Add(' ', Segments.None);
			CharSegments.Add('-', Segments.Middle);
		}
	
		#region Draw methods
		// Draw the text.
		private void PaintString(GraphicStream stream, Vector position, string text)
		{
			// Null or empty text draws nothing, not even the border rectangle drawn at the end of
			// this method.
			if ((text == null) || (text == string.Empty))
				return;
			// Makes sure the segment paths exist before any digit is painted.
			CalculateRegions();
			var g = stream;
			Fill activeFill = new SolidFill(activeColor);
		    new SolidFill(inactiveColor); // inactiveFill
			g.BeginGroup();
			// Moves to the start position; each glyph is then drawn at x 0 and followed by a
			// translation by its own advance.
			g.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, (float) position.X, (float) position.Y));
			foreach (var c in text)
			{
				if (CharSegments.ContainsKey(c))
				{
					PaintDigit(g, (Segments) CharSegments[c]);
					// The advance per digit is digitSpace + digitWidth, which is 130 units with
					// the defaults.
					g.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, (float) (digitSpace + digitWidth), 0));
				}
				else if (c == ':')
				{
					// A colon is two squares with sides of segmentThickness, placed at 30% and 70%
					// of the digit height, e.g. y 60 and 140 for height 200. It advances by
					// digitSpace + SegmentThickness, 50 by default.
					g.FillRectangle(activeFill, new VectorRectangle(0.0, digitHeight*0.3, segmentThickness, segmentThickness));
					g.FillRectangle(activeFill, new VectorRectangle(0.0, digitHeight*0.7, segmentThickness, segmentThickness));
					g.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, (float) (digitSpace + SegmentThickness), 0));
				}
				else if ((c == '.') || (c == ','))
				{
					// A point or comma is one square starting at digitHeight, so it sits below the
					// digit's bottom edge by segmentThickness.
					g.FillRectangle(activeFill, new VectorRectangle(0.0, digitHeight, segmentThickness, segmentThickness));
					g.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, (float) (digitSpace + SegmentThickness), 0));
				}
			}
			// Closes the group opened before the per-glyph translations.
			g.EndGroup();
            // The border uses the element's Stroke property, drawn after the digit group.
            stream.DrawRectangle(this.Stroke, Bounds);
		}

		// Draw the digit.
		private void PaintDigit(GraphicStream stream, Segments digit)
		{
			var activeFill = new SolidFill(activeColor);
			var inactiveFill = new SolidFill(inactiveColor);
			var activeSegments = (int) digit;
			// Walks the paths in index order, which is the Segments bit order. The lowest
			// remaining mask bit decides each path's fill.
			for (int i = 0; i < 7; i++)
			{
				// CalculateRegions fills indices 0 to 6, so each of the seven iterations paints
				// one path and shifts the mask.
				if (segmentPaths[i] != null)
				{
					Fill fillSegment;
					if ((activeSegments & 1) == 1)
						fillSegment = activeFill;
					else
						fillSegment = inactiveFill;
					stream.FillPath(fillSegment, segmentPaths[i]);
					// For example '1' has mask 40 (RightTop 8 + RightBottom 32), so indices 3 and
					// 5 get the active fill and the other five the inactive one.
					activeSegments >>= 1;
				}
			}
		}
		#endregion

		#region Calculate digit segments
		private void CalculateRegions()
		{
			// Null means the paths were never built or a size setter cleared them through
			// ClearRegions.
			if (segmentPaths == null)
			{
				// Indices 0 to 6 receive the seven segments in the Segments bit order.
				segmentPaths = new GraphicsPath[8];
				// The int division runs before conversion, so an odd height drops its half: 201
				// gives h2 100. hD6 is half the thickness, 10 by default.
				float h2 = digitHeight/2;
				float hD6 = segmentThickness/2;
				// The top bar is a trapezoid with its long edge on y 0, inset by segmentSpace at
				// each end and narrowed by segmentThickness on its inner edge. With the defaults x
				// runs 10..90 on top and 30..70 at y 20.
				AddSegmentRegion(0, new System.Drawing.PointF[] {
					new System.Drawing.PointF(segmentSpace, 0),
					new System.Drawing.PointF(digitWidth - segmentSpace, 0),
					new System.Drawing.PointF(digitWidth - segmentSpace - segmentThickness, segmentThickness),
					new System.Drawing.PointF(segmentSpace + segmentThickness, segmentThickness)});
				// The bottom bar mirrors the top one, growing upward from digitHeight.
				AddSegmentRegion(1, new System.Drawing.PointF[] {
					new System.Drawing.PointF(segmentSpace, digitHeight), 
					new System.Drawing.PointF(digitWidth - segmentSpace, digitHeight),
					new System.Drawing.PointF(digitWidth - segmentSpace - segmentThickness, digitHeight - segmentThickness),
					new System.Drawing.PointF(segmentSpace + segmentThickness, digitHeight - segmentThickness)});
				// The upper left bar lies on x 0 from y segmentSpace to h2 - segmentSpace,
				// tapering inward by segmentThickness; index 3 mirrors it at x digitWidth.
				AddSegmentRegion(2, new System.Drawing.PointF[] {
					new System.Drawing.PointF(0, segmentSpace),
					new System.Drawing.PointF(0, h2 - segmentSpace),
					new System.Drawing.PointF(segmentThickness, h2 - segmentSpace - segmentThickness),
					new System.Drawing.PointF(segmentThickness, segmentSpace + segmentThickness)});
				AddSegmentRegion(3, new System.Drawing.PointF[] {
					new System.Drawing.PointF(digitWidth, segmentSpace),
					new System.Drawing.PointF(digitWidth, h2 - segmentSpace),
					new System.Drawing.PointF(digitWidth - segmentThickness, h2 - segmentSpace - segmentThickness),
					new System.Drawing.PointF(digitWidth - segmentThickness, segmentSpace + segmentThickness)});
				// The lower side bars use the same shape between digitHeight - h2 + segmentSpace
				// and digitHeight - segmentSpace.
				AddSegmentRegion(4, new System.Drawing.PointF[] {
					new System.Drawing.PointF(0, digitHeight - segmentSpace),
					new System.Drawing.PointF(0, digitHeight - h2 + segmentSpace),
					new System.Drawing.PointF(segmentThickness, digitHeight - h2 + segmentSpace + segmentThickness),
					new System.Drawing.PointF(segmentThickness, digitHeight - segmentSpace-segmentThickness)});
				AddSegmentRegion(5, new System.Drawing.PointF[] {
					new System.Drawing.PointF(digitWidth, digitHeight - segmentSpace),
					new System.Drawing.PointF(digitWidth, digitHeight - h2 + segmentSpace),
					new System.Drawing.PointF(digitWidth - segmentThickness, digitHeight - h2 + segmentSpace + segmentThickness),
					new System.Drawing.PointF(digitWidth - segmentThickness, digitHeight - segmentSpace - segmentThickness)});
				// The middle bar is a hexagon centered on h2, with pointed ends at segmentSpace
				// and digitWidth - segmentSpace and a height of 2 * hD6.
				AddSegmentRegion(6, new System.Drawing.PointF[] {
					new System.Drawing.PointF(segmentSpace, h2),
					new System.Drawing.PointF(segmentSpace + hD6, h2 - hD6),
					new System.Drawing.PointF(digitWidth - segmentSpace - hD6, h2 - hD6),
					new System.Drawing.PointF(digitWidth - segmentSpace, h2),
					new System.Drawing.PointF(digitWidth - segmentSpace - hD6, h2 + hD6),
					new System.Drawing.PointF(segmentSpace + hD6, h2 + hD6)});
			}
		}

		private void ClearRegions()
		{
			// Makes CalculateRegions rebuild the paths on the next paint with the current sizes.
			segmentPaths = null;
		}
		/// <summary>
		/// Adds one region of digit.
		/// </summary>
		private void AddSegmentRegion(int num, System.Drawing.PointF[] path)
		{
			// Each segment is one closed polygon, so FillPath fills its interior.
			var segmentPath = new GraphicsPath();
			segmentPath.StartFigure();
			segmentPath.AddLines(path);
			segmentPath.CloseFigure();
			segmentPaths[num] = segmentPath;
		}
		#endregion

		#region Draw methods
		/// <summary>
		/// Draw the element.
		/// </summary>
		/// <param name="args">Arguments for paint.</param>
		/// <param name="fill">The <see cref="GarteTo.Framework.Drawing.Fill"/> for drawing the element.</param>
		/// <param name="stroke">The <see cref="GarteTo.Framework.Drawing.Stroke"/> for drawing the borders.</param>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			var r = new VectorRectangle(Bounds.Location, Bounds.Size);
			// Text starts 5 units from the left and is centered vertically on the digit height,
			// e.g. top 0, height 300 and digits 200 give y 50. The width is not fitted to the
			// text.
			var p = new Vector(r.Left + 5, r.Top + r.Height/2 - DigitHeight/2);
			args.Stream.FillRectangle(fill, r);
			args.Stream.DrawRectangle(stroke, r);
			// Clipping cuts off glyphs that run past the element's rectangle; the clip is reset
			// once the text is painted.
			args.Stream.ClipRectangle(r);
			PaintString(args.Stream, p, Text);
			args.Stream.ClipRectangle(VectorRectangle.Empty);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Determines the displaying text.
		/// </summary>
		[DefaultValue("")]
		[Calculable]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.Text", "Determines the displaying text.")]
		[XSerializable]
		public string Text
		{
			// The field starts null; PaintString treats null and empty text alike.
			get { return text; }
			set
			{
				if (text != value)
				{
					// Only a repaint is needed, because the segment paths depend on sizes, not on
					// the text.
					text = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the digit width.
		/// </summary>
		[DefaultValue(100)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.DigitWidth", "Determines the digit width.")]
		[Calculable]
		[XSerializable]
		public int DigitWidth
		{
			get { return digitWidth; }
			set
			{
				if (digitWidth != value)
				{
					digitWidth = value;
					// Width shapes the segment paths, so the cache is dropped before repainting.
					ClearRegions();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the digit height.
		/// </summary>
		[DefaultValue(200)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.DigitHeight", "Determines the digit height.")]
		[Calculable]
		[XSerializable]
		public int DigitHeight
		{
			get { return digitHeight; }
			set
			{
				if (digitHeight != value)
				{
					digitHeight = value;
					// Height shapes the segment paths and h2, so the cache is dropped.
					ClearRegions();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines space between digits.
		/// </summary>
		[DefaultValue(30)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.DigitSpace", "Determines space between digits.")]
		[Calculable]
		[XSerializable]
		public int DigitSpace
		{
			get { return digitSpace; }
			set
			{
				if (digitSpace != value)
				{
					digitSpace = value;
					// Spacing changes only the advance between glyphs, not the segment paths, so
					// the cache is kept.
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the thick of digit segment.
		/// </summary>
		[DefaultValue(20)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.SegmentThickness", "Determines the thick of digit segment.")]
		[Calculable]
		[XSerializable]
		public int SegmentThickness
		{
			get { return segmentThickness; }
			set
			{
				if (segmentThickness != value)
				{
					segmentThickness = value;
					// Thickness shapes every segment outline, so the cache is dropped.
					ClearRegions();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines space between the digit segments.
		/// </summary>
		[DefaultValue(10)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.SegmentSpace", "Determines space between the digit segments.")]
		[Calculable]
		[XSerializable]
		public int SegmentSpace
		{
			get { return segmentSpace; }
			set
			{
				if (segmentSpace != value)
				{
					segmentSpace = value;
					// The segment gap shapes every outline, so the cache is dropped.
					ClearRegions();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the color of active segments.
		/// </summary>
		[DefaultValue(typeof (Color), "Lime")]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.ActiveColor", "Determines the color of active segments.")]
		[Calculable]
		[XSerializable]
		public Color ActiveColor
		{
			get { return activeColor; }
			set
			{
				if (activeColor != value)
				{
					activeColor = value;
					// Colors are read at paint time, so a repaint suffices.
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines the color of inactive segments.
		/// </summary>
		[DefaultValue(typeof (Color), "DarkSlateGray")]
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description", "Digits.InactiveColor", "Determines the color of inactive segments.")]
		[Calculable]
		[XSerializable]
		public Color InactiveColor
		{
			get { return inactiveColor; }
			set
			{
				if (inactiveColor != value)
				{
					inactiveColor = value;
					Invalidate();
				}
			}
		}
		#endregion
	}
}
