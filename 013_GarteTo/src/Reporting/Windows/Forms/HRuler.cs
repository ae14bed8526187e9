/*
 * Paints a horizontal ruler: the background, a margin band across the page length, a white content
 * band between the margins, then ticks and numbers counted outward from the near-margin edge in
 * both directions. Each Divisions-th tick shows a number of whole steps instead of a line. A
 * bordered square of side Height is painted over the left end last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Windows.Forms
{
	internal class HRuler: RulerBase
	{
		protected override void Draw(System.Windows.Forms.PaintEventArgs e)
		{
			Pen BlackPen = new Pen(this.TextColor);
			SolidBrush BlackBrush = new SolidBrush(this.TextColor);
			e.Graphics.FillRectangle(new SolidBrush(this.BackgroundColor), 0, 0, this.Width, this.Height);
			// The band sits a quarter of the height down, is half the height tall, and starts at
			// FreeSpace + StartPage.
			e.Graphics.FillRectangle(new SolidBrush(this.MarginColor), (float)(this.FreeSpace + this.StartPage), (float)(this.Height / 4), (float)this.PageLenght, (float)(this.Height / 2));
			e.Graphics.DrawRectangle(new Pen(this.MarginBorderColor), (float)(this.FreeSpace + this.StartPage), (float)(this.Height / 4 - 1), (float)this.PageLenght, this.Height / 2 + 1f);
			// Content width is PageLenght minus both margins; a 800 px page with 50 px margins
			// gives 700 px.
			e.Graphics.FillRectangle(Brushes.White, (float)(this.FreeSpace + this.StartPage + this.NearMargin), (float)(this.Height / 4), (float)(this.PageLenght - this.NearMargin - this.FarMargin), (float)(this.Height / 2));
			e.Graphics.DrawRectangle(new Pen(this.PageContentBorderColor), (float)(this.FreeSpace + this.StartPage + this.NearMargin), (float)(this.Height / 4 - 1), (float)(this.PageLenght - this.NearMargin - this.FarMargin), this.Height / 2 + 1f);
			// Ticks that fit in the near margin: margin times Divisions over the pixel length of
			// one Step. Rounding and then bumping up any leftover fraction gives the ceiling;
			// 10.25 rounds to 10 and becomes 11, so the loop runs i = 1 to 10.
			double DovisionsCount = System.Math.Round(this.NearMargin * this.Divisions / (this.UnitSize * this.Step),4);
			int DovisionsCountInt = (int)System.Math.Round(DovisionsCount);
			if (DovisionsCount - DovisionsCountInt > 0) DovisionsCountInt++;
			// Pixel distance between adjacent ticks: one Step of UnitSize split into Divisions.
			double FDelta = this.UnitSize * this.Step / (double)this.Divisions;
			double x = this.FreeSpace + this.StartPage + this.NearMargin;
			StringFormat strFormat = new StringFormat();
			strFormat.Alignment = StringAlignment.Center;
			strFormat.LineAlignment = StringAlignment.Center;
			strFormat.FormatFlags |= StringFormatFlags.NoWrap;
			int FontHeight = (int)Unit.Convert(this.Font.SizeInPoints, Unit.Point, Unit.Pixel);
			// Each label box is two ticks wide and one font height tall, centred on its tick.
			int FontWidth = (int)(2.0 * this.UnitSize * this.Step / this.Divisions);
			// Starts at i = 1, so the margin edge itself gets no mark; this loop walks left from
			// it.
			for (int i = 1; i < DovisionsCountInt; i++)
			{
				double xx = x - FDelta * i;
				// Every Divisions-th tick shows i / Divisions, the whole steps from the margin
				// edge; the other ticks get a short line from y 10 to 14.
				if (i % this.Divisions == 0)
					e.Graphics.DrawString((i / this.Divisions).ToString(), this.Font, BlackBrush, new Rectangle((int)System.Math.Round(xx) - FontWidth / 2 + 1, (this.Height - FontHeight) / 2, FontWidth, FontHeight), strFormat);
				else
					e.Graphics.DrawLine(BlackPen, (int)System.Math.Round(xx), 10, (int)System.Math.Round(xx), 14);
			}
			// Same count for the span from the margin edge to the page end, walked to the right.
			DovisionsCount = System.Math.Round((this.PageLenght-this.NearMargin) * this.Divisions / (this.UnitSize * this.Step),4);
			DovisionsCountInt = (int)System.Math.Round(DovisionsCount);
			if (DovisionsCount - DovisionsCountInt > 0) DovisionsCountInt++;
			x = this.FreeSpace + this.StartPage + this.NearMargin;
			for (int i = 1; i < DovisionsCountInt; i++)
			{
				double xx = x + FDelta * i;
				if (i % this.Divisions == 0)
					e.Graphics.DrawString((i / this.Divisions).ToString(), this.Font, BlackBrush, new Rectangle((int)System.Math.Round(xx) - FontWidth / 2 + 1, (this.Height - FontHeight) / 2, FontWidth, FontHeight), strFormat);
				else
					e.Graphics.DrawLine(BlackPen, (int)System.Math.Round(xx), 10, (int)System.Math.Round(xx), 14);
			}
			e.Graphics.DrawRectangle(BlackPen, -1, -1, this.Height, this.Height);
			e.Graphics.FillRectangle(new SolidBrush(this.BackgroundColor), 0, 0, this.Height - 1, this.Height - 1);
		}
	}}
