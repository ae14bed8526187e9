/*
 * Paints the vertical ruler beside the report page. It draws a background, a strip for the whole
 * page with its margins shaded, a white strip for the content area, and a tick scale. The scale is
 * drawn in two passes outward from the top of the content area: one upward through the near margin
 * and one downward through the rest of the page. A numbered label replaces every Divisions-th
 * tick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Windows.Forms
{
	/// <summary>
	/// Represents the vertical ruler.
	/// </summary>
	internal class VRuler : RulerBase
	{
		/// <summary>
		/// Draws the ruler background, the page area and the scale.
		/// </summary>
		protected override void Draw(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			Pen tickPen = new Pen(TextColor);
			SolidBrush textBrush = new SolidBrush(TextColor);
			// The strip takes the middle half of the ruler; with Width 24 it starts at x 6 and is
			// 12 wide.
			int left = Width / 4;
			int stripWidth = Width / 2;

			graphics.FillRectangle(new SolidBrush(BackgroundColor), 0, 0, Width, Height);
			graphics.FillRectangle(new SolidBrush(MarginColor), (float)left, (float)(FreeSpace + StartPage), (float)stripWidth, (float)PageLenght);
			graphics.DrawRectangle(new Pen(MarginBorderColor), (float)(left - 1), (float)(FreeSpace + StartPage), stripWidth + 1f, (float)PageLenght);
			// The white area starts NearMargin below the page top and ends FarMargin above the
			// page bottom.
			graphics.FillRectangle(Brushes.White, (float)left, (float)(FreeSpace + StartPage + NearMargin), (float)stripWidth, (float)(PageLenght - NearMargin - FarMargin));
			graphics.DrawRectangle(new Pen(PageContentBorderColor), (float)(left - 1), (float)(FreeSpace + StartPage + NearMargin), stripWidth + 1f, (float)(PageLenght - NearMargin - FarMargin));

			// Rounding to four places removes floating noise before the count is rounded up. For
			// example, 10.00001 becomes 10 and gets no extra tick, while 10.4 becomes 11, so ticks
			// 1 to 10 are drawn.
			double divisionCount = Math.Round(NearMargin * Divisions / (UnitSize * Step), 4);
			int tickCount = (int)Math.Round(divisionCount);
			if (divisionCount - tickCount > 0d)
			{
				tickCount++;
			}

			double tickStep = UnitSize * Step / Divisions;
			double origin = FreeSpace + StartPage + NearMargin;

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags |= StringFormatFlags.NoWrap;

			// The label height in pixels comes from the font's point size and is used to center
			// each label vertically on its tick.
			int fontHeight = (int)Unit.Convert(Font.SizeInPoints, Unit.Point, Unit.Pixel);

			// Scale above the page content origin.
			for (int tick = 1; tick < tickCount; tick++)
			{
				int y = (int)Math.Round(origin - tickStep * tick);
				if (tick % Divisions == 0)
				{
					graphics.DrawString((tick / Divisions).ToString(), Font, textBrush, new Rectangle(1, y - fontHeight / 2 + 1, 22, fontHeight), format);
				}
				else
				{
					// Intermediate ticks are short lines from x 10 to x 14.
					graphics.DrawLine(tickPen, 10, y, 14, y);
				}
			}

			divisionCount = Math.Round((PageLenght - NearMargin) * Divisions / (UnitSize * Step), 4);
			tickCount = (int)Math.Round(divisionCount);
			if (divisionCount - tickCount > 0d)
			{
				tickCount++;
			}
			origin = FreeSpace + StartPage + NearMargin;

			// Scale below the page content origin.
			for (int tick = 1; tick < tickCount; tick++)
			{
				int y = (int)Math.Round(origin + tickStep * tick);
				if (tick % Divisions == 0)
				{
					// Below the origin the labels count steps, as above it and on the horizontal ruler.
					graphics.DrawString((tick / Divisions).ToString(), Font, textBrush, new Rectangle(1, y - fontHeight / 2 + 1, 22, fontHeight), format);
				}
				else
				{
					graphics.DrawLine(tickPen, 10, y, 14, y);
				}
			}
		}
	}
}
