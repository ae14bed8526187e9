using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Excel
{
	/// <summary>
	/// The appearance of a cell: font, alignment, border, text angle, colours, margins and the
	/// number format text.
	/// </summary>
	[ComVisible(true)]
	public class CellStyle
	{
		private FontDescriptor font;
		private ContentAlignment textAlign;
		private Border border;
		private int angle;
		private Color fillColor;
		private Color textColor;
		private Margins margins;
		private string textFormat;

		public CellStyle(FontDescriptor font, ContentAlignment textAlign, Border border, int angle, Color fillColor, Color textColor, Margins margins)
		{
			this.font = font;
			this.textAlign = textAlign;
			this.border = border ?? new Border();
			this.angle = angle;
			this.fillColor = fillColor;
			this.textColor = textColor;
			this.margins = margins;
		}

		public FontDescriptor Font { get { return font; } set { font = value; } }

		public ContentAlignment TextAlign { get { return textAlign; } set { textAlign = value; } }

		public Border Border { get { return border; } set { border = value; } }

		public int Angle { get { return angle; } set { angle = value; } }

		public Color FillColor { get { return fillColor; } set { fillColor = value; } }

		public Color TextColor { get { return textColor; } set { textColor = value; } }

		public Margins Margins { get { return margins; } set { margins = value; } }

		/// <summary>
		/// The Excel number format; empty means the text format.
		/// </summary>
		public string TextFormat { get { return textFormat; } set { textFormat = value; } }
	}

	/// <summary>
	/// The page margins of a sheet, in inches.
	/// </summary>
	[ComVisible(true)]
	public struct PageMargins
	{
		private double left;
		private double right;
		private double top;
		private double bottom;

		public PageMargins(double left, double right, double top, double bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public double Left { get { return left; } set { left = value; } }

		public double Right { get { return right; } set { right = value; } }

		public double Top { get { return top; } set { top = value; } }

		public double Bottom { get { return bottom; } set { bottom = value; } }
	}
}
