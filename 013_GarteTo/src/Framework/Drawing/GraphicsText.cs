using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Draws text on a Graphics whose page unit is not the pixel (the engine paints pages in
	/// GraphicsUnit.Document). Mono's GDI+ (libgdiplus) places and sizes DrawString text in
	/// pixels whatever the page unit, so there the text is drawn as its outline path, which the
	/// page unit scales like any other shape. Elsewhere DrawString is used as is.
	/// </summary>
	[ComVisible(true)]
	public static class GraphicsText
	{
		private static readonly bool drawAsPath = Type.GetType("Mono.Runtime") != null;

		public static void DrawString(Graphics g, string text, Font font, Brush brush, RectangleF layout, StringFormat format)
		{
			if (!drawAsPath || g.PageUnit == GraphicsUnit.Pixel || g.PageUnit == GraphicsUnit.Display)
			{
				g.DrawString(text, font, brush, layout, format);
				return;
			}
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddString(text ?? string.Empty, font.FontFamily, (int)font.Style, GetEmSize(g, font), layout, format);
				SmoothingMode smoothing = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.FillPath(brush, path);
				g.SmoothingMode = smoothing;
			}
		}

		/// <summary>
		/// The size the text takes when laid out in the area, as Graphics.MeasureString gives it.
		/// With Mono's GDI+ and a page unit other than the pixel the text is laid out as a path:
		/// its width is the path's right edge and its height a whole number of lines.
		/// </summary>
		public static SizeF MeasureString(Graphics g, string text, Font font, SizeF layoutArea, StringFormat format)
		{
			if (!drawAsPath || g.PageUnit == GraphicsUnit.Pixel || g.PageUnit == GraphicsUnit.Display)
				return g.MeasureString(text, font, layoutArea, format);
			if (string.IsNullOrEmpty(text))
				return SizeF.Empty;
			float emSize = GetEmSize(g, font);
			float lineHeight = emSize * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
			// An unbounded side is laid out in a large finite one; the text starts at the top.
			float height = float.IsInfinity(layoutArea.Height) || layoutArea.Height <= 0 ? 1e6f : layoutArea.Height;
			float width = float.IsInfinity(layoutArea.Width) || layoutArea.Width <= 0 ? 1e6f : layoutArea.Width;
			using (StringFormat topFormat = format != null ? (StringFormat)format.Clone() : new StringFormat())
			using (GraphicsPath path = new GraphicsPath())
			{
				topFormat.LineAlignment = StringAlignment.Near;
				path.AddString(text, font.FontFamily, (int)font.Style, emSize, new RectangleF(0, 0, width, height), topFormat);
				RectangleF bounds = path.GetBounds();
				if (bounds.IsEmpty)
					return new SizeF(0, lineHeight);
				int lines = (int)Math.Floor(bounds.Bottom / lineHeight) + 1;
				return new SizeF(Math.Min(bounds.Right, width), lines * lineHeight);
			}
		}

		/// <summary>
		/// The font's height in the page units of the graphics: 12 pt in GraphicsUnit.Document
		/// (1/300 inch) is 50.
		/// </summary>
		private static float GetEmSize(Graphics g, Font font)
		{
			float inches = font.SizeInPoints / 72f;
			float size;
			switch (g.PageUnit)
			{
				case GraphicsUnit.Document: size = inches * 300f; break;
				case GraphicsUnit.Inch: size = inches; break;
				case GraphicsUnit.Millimeter: size = inches * 25.4f; break;
				case GraphicsUnit.Point: size = inches * 72f; break;
				default: size = inches * g.DpiY; break;
			}
			return size / g.PageScale;
		}
	}
}
