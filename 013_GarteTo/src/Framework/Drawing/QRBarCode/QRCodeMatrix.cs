/*
 * Lays out and paints a full QR symbol on a static module grid shared with MicroQRCodeMatrix.
 * RepaintBarCode builds the codewords (drawing any exception message in red instead). It then
 * marks finder, timing, alignment, version and format modules Functional, places data with the
 * zig-zag search in FindCodewrodPlacement, inverts non-Functional modules by the mask and paints
 * the grid with a margin. The order matters: placement treats any Functional or non-Clear module
 * as taken, and masking skips Functional ones.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.QRBarCode
{
	internal partial class QRCodeMatrix
	{
		/// <summary>
		/// All layout state is static, so each symbol overwrites it and RepaintBarCode resets it
		/// before use.
		/// </summary>
		protected static int modulesPerSide = 0;
		protected static float barWidth = 0;
		protected static float barHeight = 0;
		protected static bool direction = false;
		protected static bool upwards = true;
		protected static BarContent[,] matrix;
		protected static List<Codeword> codewords;

		internal static void RepaintBarCode(Graphics graphics, CodeSettings codeSettings, SizeF size, string value)
		{
			QRCodeSettings settings = (QRCodeSettings)codeSettings;

			try
			{
				codewords = Logic.GetSymbolCodewords(value, settings);
			}
			catch (Exception ex)
			{
				graphics.DrawString(ex.Message, new Font("Times New Roman", 10f),
					new SolidBrush(Color.Red), new PointF(0, 0));
				return;
			}

			direction = false;
			upwards = true;
			// Version 1 gives 21 modules per side and version 40 gives 177; the extra 8 in the bar
			// size is the four-module margin added by DrawSymbol.
			modulesPerSide = 17 + settings.Version * 4;
			barWidth = size.Width / (modulesPerSide + 8);
			barHeight = size.Height / (modulesPerSide + 8);
			matrix = new BarContent[modulesPerSide, modulesPerSide];

			for (int i = 0; i < modulesPerSide; i++)
			{
				for (int j = 0; j < modulesPerSide; j++)
				{
					matrix[i, j] = new BarContent(Color.White);
				}
			}
			// Each finder area is marked Functional before its finder is drawn: a 9x9 block
			// top-left, and 8x8 blocks starting at side-8 for the other two, with their finder one
			// module further in.
			FillRectangle(0, 0, 9, 9, true);
			DrawFinderPattern(0, 0);
	
			FillRectangle(modulesPerSide - 8, 0, 8, 8, true);
			DrawFinderPattern(modulesPerSide - 7, 0);

			FillRectangle(0, modulesPerSide - 8, 8, 8, true);
			DrawFinderPattern(0, modulesPerSide - 7);

			DrawTimingPatterns();

			List<Point> alignmentPatterns = CoordinatesOfAlignmentPatterns.GetCoordinates(settings.Version);
			
			foreach (Point p in alignmentPatterns)
			{
				// The coordinates are pattern centres, so the 5x5 pattern is drawn from two
				// modules up and left.
				DrawAlignmentPattern(p.X - 2, p.Y - 2);
			}

			byte[] sequence = VersionInformationBitStream.GetBitStream(settings.Version);
			DrawLowerLeftVersionInformation(0, modulesPerSide - 8 - 3, sequence);
			DrawUpperRightVersionInformation(modulesPerSide - 8 - 3, 0, sequence);
			sequence = FormatInformationBitSequence.GetBitSequence(settings.ErrorCorrectionLevel, settings.Mask);
			DrawFormatInformation(sequence);

			DrawEncodingRegion(settings.Version);
			SetMask(settings);
			DrawSymbol(graphics, settings);
		}

		/// <summary>
		/// i is the row and j the column because SetMask passes them swapped; Mask011, for example,
		/// inverts modules whose row plus column is a multiple of 3.
		/// </summary>
		private static bool GetMask(CodeSettings settings,  int i, int j)
		{
			QRCodeMask mask = ((QRCodeSettings)settings).Mask;
			bool setMask = false;
			switch (mask)
			{
				case QRCodeMask.Mask000: setMask = (i + j) % 2 == 0; break;
				case QRCodeMask.Mask001: setMask = i % 2 == 0; break;
				case QRCodeMask.Mask010: setMask = j % 3 == 0; break;
				case QRCodeMask.Mask011: setMask = (i + j) % 3 == 0; break;
				case QRCodeMask.Mask100: setMask = (i / 2 + j / 3) % 2 == 0; break;
				case QRCodeMask.Mask101: setMask = (i * j % 2 + i * j % 3) == 0; break;
				case QRCodeMask.Mask110: setMask = ((i * j % 2 + i * j % 3) % 2 == 0); break;
				case QRCodeMask.Mask111: setMask = (((i + j) % 2 + i * j % 3) % 2 == 0); break;
			}
			return setMask;
		}

		private static void SetMask(CodeSettings settings)
		{
			for (int i = 0; i < modulesPerSide; i++)
			{
				for (int j = 0; j < modulesPerSide; j++)
				{
					if (matrix[i, j].Functional == false)
					{
						if (GetMask(settings, j, i))
						{
							matrix[i, j].ColorBar = matrix[i, j].ColorBar == Color.Black ? Color.White : Color.Black;
						}
					}
				}
			}
		}

		/// <summary>
		/// Bit k of the codeword goes to points[k]. Clearing the Clear flag makes IsOccupy reject
		/// the module later, while Functional stays false so masking still applies.
		/// </summary>
		protected static void DrawCodeword(Point[] points, Codeword codeword)
		{
			for (int i = 0; i < points.Length; i++)
			{
				matrix[points[i].X, points[i].Y].ColorBar = codeword[i] == 1 ? Color.Black : Color.White;
				matrix[points[i].X, points[i].Y].Clear = false;
			}
		}

		private static void DrawEncodingRegion(int version)
		{
			Point currentPoint = new Point(modulesPerSide - 1, modulesPerSide - 1);
			Point[] points = new Point[8];
			for (int i = 0; i < codewords.Count; i++)
			{
				// Each codeword takes 8 modules and column 6, holding the vertical timing pattern,
				// is skipped; the next search starts at the last module filled, which is now
				// occupied.
				points = FindCodewrodPlacement(currentPoint.X, currentPoint.Y, 8, 6);
				DrawCodeword(points, codewords[i]);
				currentPoint = points[7];
			}
		}

		private static bool IsOccupy(int i, int j)
		{
			return (matrix[i, j].Functional || (!matrix[i, j].Clear)) ? true : false;
		}

		/// <summary>
		/// Walks two-column strips, collecting free modules until amountPoints are found. With
		/// direction false it steps left; with direction true it steps back right and one row up or
		/// down. Upward from (20,20) in version 1 it visits (20,20), (19,20), (20,19), (19,19).
		/// </summary>
		protected static Point[] FindCodewrodPlacement(int startX, int startY, int amountPoints, int missedColumn)
		{
			int i = startX;
			int j = startY;

			List<Point> points = new List<Point>();
			while (points.Count < amountPoints)
			{
				// Past the top row the walk turns downward on the next strip's right column; if
				// that is missedColumn it moves one more left, so in version 1 the strip after
				// columns 8 and 7 is 5 and 4.
				if (upwards && j < 0)
				{
					upwards = !upwards;
					direction = false;
					i -= 2;
					j++;
					if (i == missedColumn)
						i--;
				}
				if (!upwards && j >= modulesPerSide)
				{
					upwards = !upwards;
					direction = false;
					i -= 2;
					j--;
				}
				if (!IsOccupy(i, j))
				{
					points.Add(new Point(i, j));
				}
				// Stopping before the move leaves both static flags at the next step, so the
				// following call resumes the same pattern.
				if (points.Count == amountPoints)
					break;
				if (upwards)
				{
					if (direction)
					{
						i++;
						j--;
						direction = false;
					}
					else
					{
						i--;
						direction = true;
					}
				}
				else
				{
					if (direction)
					{
						j++;
						i++;
						direction = false;
					}
					else
					{
						i--;
						direction = true;
					}
				}
			}
			return points.ToArray();

		}


		/// <summary>
		/// For an 18-bit sequence this fills a block 6 wide and 3 high: bit i goes to column
		/// startX+i/3, row startY+i%3, so bit 4 lands at (1, startY+1). The upper-right copy swaps
		/// the two, giving a block 3 wide and 6 high.
		/// </summary>
		private static void DrawLowerLeftVersionInformation(int startX, int startY, byte[] sequence)
		{

			for (int i = 0; i < sequence.Length; i++)
			{
				int m = i / 3;
				int n = i % 3;
				if (sequence[i] == 1)
					FillBar(startX + m, startY + n);
				matrix[startX + m, startY + n].Functional = true;
				matrix[startX + m, startY + n].Clear = false;
			}
		}

		private static void DrawUpperRightVersionInformation(int startX, int startY, byte[] sequence)
		{

			for (int i = 0; i < sequence.Length; i++)
			{
				int m = i % 3;
				int n = i / 3;
				if (sequence[i] == 1)
					FillBar(startX + m, startY + n);
				matrix[startX + m, startY + n].Functional = true;
				matrix[startX + m, startY + n].Clear = false;
			}
		}

		private static void DrawTimingPatterns()
		{
			// Runs from 8 up to side-9, between the separators; with 21 modules i takes 8, 10 and
			// 12. Even indices are blackened on row 6 and column 6, odd ones stay white, and both
			// are marked Functional.
			for (int i = 6 + 2; i < (6 + modulesPerSide - 14); i += 2)
			{
				FillBar(i, 6);
				matrix[i, 6].Clear = false;
				matrix[i, 6].Functional = true;
				matrix[i + 1, 6].Clear = false;
				matrix[i + 1, 6].Functional = true;

				FillBar(6, i);
				matrix[6, i].Clear = false;
				matrix[6, i].Functional = true;
				matrix[6, i + 1].Clear = false;
				matrix[6, i + 1].Functional = true;
			}
		}

		private static void DrawFormatInformation(byte[] sequence)
		{
			int i = modulesPerSide - 1;
			int j = 8;
			// Bits are read from the end of the sequence; these 8 go along row 8 leftwards from
			// the right edge.
			for (int k = 0; k < 8; k++)
			{
				if (sequence[sequence.Length - 1 - k] == 1)
					FillBar(i, j);
				matrix[i, j].Clear = false;
				matrix[i, j].Functional = true;
				i--;
			}

			j = 0;
			i = 8;
			// The extra steps at k 5 and k 8 jump row 6 and column 6, giving rows 0-5, 7 and 8 of
			// column 8, then columns 7 and 5 down to 0 of row 8.
			for (int k = 0; k < 15; k++)
			{
				if (sequence[sequence.Length - 1 - k] == 1)
					FillBar(i, j);
				matrix[i, j].Clear = false;
				matrix[i, j].Functional = true;
				if (k < 7)
					j++;
				else
					i--;
				if (k == 5)
					j++;
				if (k == 8) //remove point on timing pattern
					i--;
			}

			j = modulesPerSide - 8;
			i = 8;

			// The module at (8, side-8) is always black; bits k 8 to 14 follow it down column 8 to
			// the bottom edge.
			FillBar(i, j);
			matrix[i, j].Clear = false;
			matrix[i, j].Functional = true;
			for (int k = 8; k < 15; k++)
			{
				j++;
				if (sequence[sequence.Length - 1 - k] == 1)
					FillBar(i, j);
				matrix[i, j].Clear = false;
				matrix[i, j].Functional = true;
			}
		}

		/// <summary>
		/// Only sets flags; colours come from FillBar, so pattern drawing follows this call.
		/// </summary>
		protected static void FillRectangle(int startX, int startY, int width, int height, bool functional)
		{
			for (int i = startX; i < startX + width; i++)
			{
				for (int j = startY; j < startY + height; j++)
				{
					matrix[i, j].Clear = false;
					matrix[i, j].Functional = functional;
				}
			}
		}

		protected static void FillBar(int x, int y)
		{
			matrix[x, y].ColorBar = Color.Black;
		}

		protected static void DrawFinderPattern(int startX, int startY)
		{
			int y = startY;
			for (int i = startX; i < startX + 7; i++)
				FillBar(i, y);
			y++;
			FillBar(startX, y);
			FillBar(startX + 6, y);

			for (int j = 0; j < 3; j++)
			{
				y++;
				FillBar(startX, y);
				for (int i = startX + 2; i < startX + 5; i++)
					FillBar(i, y);
				FillBar(startX + 6, y);
			}

			y++;
			FillBar(startX, y);
			FillBar(startX + 6, y);
			y++;
			for (int i = startX; i < startX + 7; i++)
				FillBar(i, y);
		}

		/// <summary>
		/// Marks the 5x5 area Functional, then blackens the outer ring and the centre, leaving the
		/// inner ring white.
		/// </summary>
		private static void DrawAlignmentPattern(int startX, int startY)
		{
			FillRectangle(startX, startY, 5, 5, true);
			int y = startY;
			for (int i = startX; i < startX + 5; i++)
				FillBar(i, y);

			y++;
			FillBar(startX, y);
			FillBar(startX + 4, y);
			y++;
			FillBar(startX, y);
			FillBar(startX + 2, y);
			FillBar(startX + 4, y);
			y++;
			FillBar(startX, y);
			FillBar(startX + 4, y);
			y++;
			for (int i = startX; i < startX + 5; i++)
				FillBar(i, y);
		}

		private static void Swap(ref BarContent a, ref BarContent b)
		{
			BarContent temp = a;
			a = b;
			b = temp;
		}

		protected static void DrawSymbol(Graphics graphics, CodeSettings settings)
		{
			if (settings.MirrorImaging)
			{
				Mirroring();
			}

			// The grid is copied into a white array 8 larger, so the symbol sits inside a 4-module
			// blank border.
			BarContent[,] margin = new BarContent[modulesPerSide + 8, modulesPerSide + 8];
			for (int i = 0; i < modulesPerSide + 8; i++)
			{
				for (int j = 0; j < modulesPerSide + 8; j++)
				{
					margin[i, j] = new BarContent(Color.White);
				}
			}

			for (int i = 4; i < modulesPerSide + 4; i++)
			{
				for (int j = 4; j < modulesPerSide + 4; j++)
				{
					margin[i, j] = matrix[i - 4, j - 4];
				}
			}

			for (int i = 0; i < modulesPerSide + 8; i++)
			{
				for (int j = 0; j < modulesPerSide + 8; j++)
				{
					Color temp = margin[i, j].ColorBar;
					// Reversal also inverts the border, so the margin is painted black.
					if (settings.ReflectanceReversal)
					{
						temp = temp == Color.Black ? Color.White : Color.Black;
					}
					using (SolidBrush brush = new SolidBrush(temp))
					{
						// The first index is x: column i is painted at i*barWidth.
						graphics.FillRectangle(brush, i * barWidth, j * barHeight, barWidth, barHeight);
					}
				}
			}
		}
	}
}
