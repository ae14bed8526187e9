/*
 * Draws a bevelled rectangle that looks like a raised brick. DrawContent fills the whole Bounds
 * first, then a shrunken centre, then up to four edge strips ("boards"). Each strip's colours are
 * lighter or darker shades of the fill colour, so the brick looks lit from the top-left. The four
 * DrawTop/DrawBottom/DrawLeft/DrawRight flags decide which boards are drawn. They also decide
 * where neighbouring boards place their inner corners and how far DrawCenter shrinks the centre,
 * so all the pieces tile the rectangle without gaps. EffectOffset sets the depth of every board.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Serialization;

namespace GarteTo.Charts
{
	#region Brick
	/// <summary>
	/// Базовый класс для рисования объекта имитирующего кирпич для
	/// иерархии LevelSeriesView.
	/// </summary>
	internal class Brick: 
		RectangleElement
	{
		/// <summary>
		/// Смещение фрагментов кирпича для имитации эффекта 3D.
		/// </summary>
		private int effectOffset;

		/// <summary>
		/// Получает или задает смещение фрагментов кирпича для 
		/// имитации эффекта 3D.
		/// </summary>
		public int EffectOffset
		{
			// The offset is stored without a range check; it is the depth, in the units of Bounds,
			// of each board and of the inset that DrawCenter applies per drawn edge.
			get { return effectOffset; }
			set { effectOffset = value; }
		}

		#region DrawControls
		/// <summary>
		/// Each edge flag defaults to true, so a new brick draws all four boards. Turning one off
		/// removes that board, lets the two adjacent boards run to the outer edge, and stops the
		/// centre from being inset on that side.
		/// </summary>
		private bool drawTop = true;
		/// <summary>
		/// Значение параметра устанавливает необходимость
		/// рисовать верхнюю границу.
		/// </summary>
		[DefaultValue(true)]
		public bool DrawTop
		{
			get
			{
				return this.drawTop;
			}
			set
			{
				this.drawTop = value;
			}
		}

		/// <summary>
		/// Controls the bottom board in the same way DrawTop controls the top one.
		/// </summary>
		private bool drawBottom = true;

		[DefaultValue(true)]
		public bool DrawBottom
		{
			get
			{
				return this.drawBottom;
			}
			set
			{
				this.drawBottom = value;
			}
		}

		private bool drawRight = true;
		/// <summary>
		/// Значение параметра устанавливает необходимость
		/// рисовать правую границу.
		/// </summary>
		[DefaultValue(true)]
		public bool DrawRight
		{
			get
			{
				return this.drawRight;
			}
			set
			{
				this.drawRight = value;
			}
		}

		private bool drawLeft = true;
		/// <summary>
		/// Значение параметра устанавливает необходимость
		/// рисовать левую границу.
		/// </summary>
		[DefaultValue(true)]
		public bool DrawLeft
		{
			get
			{
				return this.drawLeft;
			}
			set
			{
				drawLeft = value;
			}
		}
		#endregion DrawControls

		#region Drawing

		/// <summary>
		/// Переопределяет метод рисования.
		/// </summary>
		/// <param name="args">Аргументы рисования.</param>
		/// <param name="fill">Используемая заливка.</param>
		/// <param name="stroke">Используемый контур.</param>
		protected override void DrawContent(
			PaintArguments args, Fill fill, Stroke stroke)
		{
			// The bevel needs a concrete base colour to derive shades from. Without a fill, only
			// the plain rectangle and outline are drawn.
			if (fill != null)
			{
				// The whole-area fill below uses this single colour, while DrawCenter fills with
				// the Fill object itself.
				Color fillColor = fill.GetReplaceColor();

				// Each shade shifts every RGB channel by a fixed amount and clamps it to 0..255.
				// For example, R=230 becomes 255 with +40, and R=20 becomes 0 with -35. FromArgb
				// with three components makes every shade fully opaque whatever the fill's alpha
				// is.
				Color shadowColor = Color.FromArgb(Math.Max(fillColor.R -  10, 0),
					Math.Max(fillColor.G -  10, 0), Math.Max(fillColor.B -  10, 0));
				Color gradientHighlightColor = Color.FromArgb(Math.Min(fillColor.R + 40, 255), 
					Math.Min(fillColor.G + 40, 255), Math.Min(fillColor.B + 40, 255));
				Color highlightColor = Color.FromArgb(Math.Min(fillColor.R + 20, 255), 
					Math.Min(fillColor.G + 20, 255), Math.Min(fillColor.B + 20, 255));
				Color gradientShadowColor = Color.FromArgb(Math.Max(fillColor.R - 35, 0), 
					Math.Max(fillColor.G - 35, 0), Math.Max(fillColor.B - 35, 0));
				Color topHighlightColor = Color.FromArgb(Math.Max(fillColor.R - 15, 0), 
					Math.Max(fillColor.G - 15, 0), Math.Max(fillColor.B - 15, 0));

				// Вся область
				args.Stream.FillRectangle(fillColor, Bounds);

				// Центр
				DrawCenter(args, fill, effectOffset);
				
				// Верхняя полоса
				DrawTopBoard(args, highlightColor, gradientHighlightColor, effectOffset);

				// Левая полоса
				DrawLeftBoard(args, highlightColor, gradientHighlightColor, effectOffset);

				// Нижняя полоса
				DrawBottomBoard(args, topHighlightColor,
					gradientShadowColor, effectOffset);
								
				// Правая полоса
				DrawRightBoard(args, topHighlightColor,
					gradientShadowColor, effectOffset);
			}
			else
				args.Stream.FillRectangle(fill, Bounds);
			
  
			// The outline is drawn after every fill in either branch, so the boards never paint
			// over the border.
			args.Stream.DrawRectangle(stroke, Bounds);
		}

		/// <summary>
		/// Fills the top strip as a four-point polygon: the outer top edge, then two inner corners
		/// at depth offset. The gradient runs from startColor to endColor.
		/// </summary>
		private void DrawTopBoard(PaintArguments args, 
			Color startColor, Color endColor, double offset)
		{
			if (!DrawTop)
				return;

			Vector[] points = new Vector[4];

			points[0] = new Vector(Bounds.X, 
				Bounds.Y);

			points[1] = new Vector(Bounds.X + Bounds.Width, 
				Bounds.Y);

			// The inner corner is mitred only when the right board is also drawn. With Bounds
			// (0,0,100,40) and offset 5, this gives (95,5) when DrawRight is set and (100,5)
			// otherwise, so the top strip then covers the whole width.
			if (DrawRight)
				points[2] = new Vector(Bounds.X + Bounds.Width - offset, 
					Bounds.Y + offset);
			else
				points[2] = new Vector(Bounds.X + Bounds.Width, 
					Bounds.Y + offset);

			if (DrawLeft)
				points[3] = new Vector(Bounds.X + offset, 
					Bounds.Y + offset);
			else
				points[3] = new Vector(Bounds.X, 
					Bounds.Y + offset);
  
			args.Stream.FillPolygon(new LinearGradientFill(startColor, endColor, 270), points);
		}

		/// <summary>
		/// Mirrors the top board on the bottom edge: the inner corners are at Height-offset and
		/// pulled in only beside drawn side boards. It uses the darker pair of shades.
		/// </summary>
		private void DrawBottomBoard(PaintArguments args, 
			Color startColor, Color endColor, double offset)
		{
			if (!DrawBottom)
				return;

			Vector[] points = new Vector[4];

			if (DrawLeft)
				points[0] = new Vector(Bounds.X + offset, 
					Bounds.Y + Bounds.Height - offset);
			else 
				points[0] = new Vector(Bounds.X, 
					Bounds.Y + Bounds.Height - offset);

			if (DrawRight)
				points[1] = new Vector(Bounds.X + Bounds.Width - offset, 
					Bounds.Y + Bounds.Height - offset);
			else
				points[1] = new Vector(Bounds.X + Bounds.Width, 
					Bounds.Y + Bounds.Height - offset);

			points[2] = new Vector(Bounds.X + Bounds.Width, 
				Bounds.Y + Bounds.Height);

			points[3] = new Vector(Bounds.X, 
				Bounds.Y + Bounds.Height);

			args.Stream.FillPolygon(new LinearGradientFill(startColor, endColor, 90), points);
		}

		/// <summary>
		/// The left strip runs from the outer left edge to X+offset, and its inner ends are cut
		/// diagonally only where the top or bottom board is drawn.
		/// </summary>
		private void DrawLeftBoard(PaintArguments args, 
			Color startColor, Color endColor, double offset)
		{
			if (!DrawLeft)
				return;

			Vector[] points = new Vector[4];

			points[0] = new Vector(Bounds.X, 
				Bounds.Y);

			if (DrawTop)
				points[1] = new Vector(Bounds.X + offset, 
					Bounds.Y + offset);
			else 
				points[1] = new Vector(Bounds.X + offset, 
					Bounds.Y);
				
			if (DrawBottom)
				points[2] = new Vector(Bounds.X + offset, 
					Bounds.Y + Bounds.Height - offset);
			else
				points[2] = new Vector(Bounds.X + offset, 
					Bounds.Y + Bounds.Height);

			points[3] = new Vector(Bounds.X, 
				Bounds.Y + Bounds.Height);

			args.Stream.FillPolygon(new LinearGradientFill(startColor, endColor, 180), points);
		}

		/// <summary>
		/// The right strip mirrors the left one at X+Width-offset and uses the same darker shades
		/// as the bottom board.
		/// </summary>
		private void DrawRightBoard(PaintArguments args, 
			Color startColor, Color endColor, double offset)
		{
			if (!DrawRight)
				return;

			Vector[] points = new Vector[4];
			if (DrawTop)
				points[0] = new Vector(Bounds.X + Bounds.Width - offset, 
					Bounds.Y + offset);
			else 
				points[0] = new Vector(Bounds.X + Bounds.Width - offset, 
					Bounds.Y);

			points[1] = new Vector(Bounds.X + Bounds.Width, 
				Bounds.Y);

			points[2] = new Vector(Bounds.X + Bounds.Width, 
				Bounds.Y + Bounds.Height);

			if (DrawBottom)
				points[3] = new Vector(Bounds.X + Bounds.Width - offset, 
					Bounds.Y + Bounds.Height - offset);
			else
				points[3] = new Vector(Bounds.X + Bounds.Width - offset, 
					Bounds.Y + Bounds.Height);

			args.Stream.FillPolygon(new LinearGradientFill(startColor, endColor, 0), points);
		}

		/// <summary>
		/// Shrinks Bounds by offset on each side whose board is drawn. With Bounds (0,0,100,40),
		/// offset 5 and all flags set, the centre is (5,5,90,30). With DrawRight off, it becomes
		/// (5,5,95,30).
		/// </summary>
		private void DrawCenter(PaintArguments args,
			Fill fill, double offset)
		{
			VectorRectangle center = new VectorRectangle(
				Bounds.Location, Bounds.Size);

			if (DrawLeft)
			{
				center.X += offset;
				center.Width -= offset;
			}

			if (DrawRight)
				center.Width -= offset;

			if (DrawTop)
			{
				center.Y += offset;
				center.Height -= offset;
			}

			if (DrawBottom)
				center.Height -= offset;

			args.Stream.FillRectangle(fill, center);
		}
		#endregion Drawing
	}
	#endregion Brick
} // GarteTo.Charts
