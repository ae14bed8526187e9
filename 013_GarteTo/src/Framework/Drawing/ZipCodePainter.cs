using System.Drawing;
using System.Drawing.Drawing2D;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Paints a postal code in the digit template of the envelope standard (GOST R 51506): each
	/// position is a box of two squares with nine segments (top, middle, bottom, the four half
	/// sides, a diagonal from the top right to the middle left and one from the middle right to
	/// the bottom left). A digit's segments are drawn solid in ActiveColor, the rest of the
	/// template dotted in InactiveColor; a character that is not a digit leaves the template.
	/// </summary>
	public class ZipCodePainter
	{
		/// <summary>
		/// Segments 0 top, 1 middle, 2 bottom, 3 upper left, 4 lower left, 5 upper right, 6 lower
		/// right, 7 upper diagonal, 8 lower diagonal; per digit its segments.
		/// </summary>
		internal static readonly string[] Digits =
		{
			"023456", "756", "0582", "07162", "3156", "03162", "74261", "074", "0123456", "03518"
		};

		private Color activeColor = Color.Black;
		private Color inactiveColor = Color.Black;
		private float digitWidth = 30;
		private float digitHeight = 59;
		private float digitSpace = 6;
		private float segmentThickness = 1;

		public Color ActiveColor { get { return activeColor; } set { activeColor = value; } }

		public Color InactiveColor { get { return inactiveColor; } set { inactiveColor = value; } }

		public float DigitWidth { get { return digitWidth; } set { digitWidth = value; } }

		public float DigitHeight { get { return digitHeight; } set { digitHeight = value; } }

		public float DigitSpace { get { return digitSpace; } set { digitSpace = value; } }

		public float SegmentThickness { get { return segmentThickness; } set { segmentThickness = value; } }

		/// <summary>
		/// The ends of a segment of the digit whose box starts at (x, y).
		/// </summary>
		internal PointF[] Segment(int segment, float x, float y)
		{
			float right = x + digitWidth, middle = y + digitHeight / 2, bottom = y + digitHeight;
			switch (segment)
			{
				case 0: return new PointF[] { new PointF(x, y), new PointF(right, y) };
				case 1: return new PointF[] { new PointF(x, middle), new PointF(right, middle) };
				case 2: return new PointF[] { new PointF(x, bottom), new PointF(right, bottom) };
				case 3: return new PointF[] { new PointF(x, y), new PointF(x, middle) };
				case 4: return new PointF[] { new PointF(x, middle), new PointF(x, bottom) };
				case 5: return new PointF[] { new PointF(right, y), new PointF(right, middle) };
				case 6: return new PointF[] { new PointF(right, middle), new PointF(right, bottom) };
				case 7: return new PointF[] { new PointF(right, y), new PointF(x, middle) };
				default: return new PointF[] { new PointF(right, middle), new PointF(x, bottom) };
			}
		}

		/// <summary>
		/// Paints the characters one box after the other from the rectangle's top left corner.
		/// </summary>
		public void PaintString(Graphics g, RectangleF rect, string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			using (Pen active = new Pen(activeColor, segmentThickness))
			using (Pen inactive = new Pen(inactiveColor, segmentThickness))
			{
				active.StartCap = active.EndCap = LineCap.Round;
				inactive.DashStyle = DashStyle.Dot;
				float y = rect.Top + segmentThickness / 2;
				for (int i = 0; i < text.Length; i++)
				{
					float x = rect.Left + segmentThickness / 2 + i * (digitWidth + digitSpace);
					string segments = char.IsDigit(text[i]) && text[i] <= '9' ? Digits[text[i] - '0'] : "";
					for (int s = 0; s < 9; s++)
					{
						PointF[] ends = Segment(s, x, y);
						g.DrawLine(segments.IndexOf((char)('0' + s)) >= 0 ? active : inactive, ends[0], ends[1]);
					}
				}
			}
		}
	}
}
