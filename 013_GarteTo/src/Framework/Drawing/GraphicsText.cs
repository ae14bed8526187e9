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
