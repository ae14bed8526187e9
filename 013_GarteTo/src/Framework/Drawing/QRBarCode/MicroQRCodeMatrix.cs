/*
 * Lays out and paints a Micro QR symbol, reusing the static module grid, codeword list and
 * placement flags inherited from QRCodeMatrix. RepaintBarCode validates the version and error
 * correction pairing and builds the codewords. It then fills the grid in order: corner, finder,
 * timing and format modules first, marked Functional so that placement and masking skip them, then
 * data, then mask, then painting. A failure in validation or codeword building is drawn as red
 * text at the top-left instead of a symbol.
 */
using System;
using System.Drawing;

namespace GarteTo.Framework.Drawing.QRBarCode
{
	internal class MicroQRCodeMatrix : QRCodeMatrix
	{
		internal static void RepaintBarCode(Graphics graphics, CodeSettings codeSettings, SizeF size, string value)
		{
			QRCodeMatrix.direction = false;
			QRCodeMatrix.upwards = true;
			MicroQRCodeSettings settings = (MicroQRCodeSettings)codeSettings;
			try
			{
				TestingSettings(settings);
				codewords = Logic.GetMicroSymbolCodewords(value, settings);
			}
			catch (Exception ex)
			{
				graphics.DrawString(ex.Message, new Font("Times New Roman", 10f),
					new SolidBrush(Color.Red), new PointF(0, 0));
				return;
			}

			// Side length grows by 2 per version: version 1 gives 11 modules and version 4 gives
			// 17. Dividing by side+8 leaves room for the four-module margin DrawSymbol adds on
			// each side.
			modulesPerSide = 9 + settings.Version * 2;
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

			// Marks the 9x9 top-left corner as Functional first; DrawFinderPattern only blackens
			// modules and sets no flags.
			FillRectangle(0, 0, 9, 9, true);
			DrawFinderPattern(0, 0);

			DrawTimingPatterns();

			byte[] sequence = FormatInformationBitSequence.GetMicroBitSequence(settings.Version, settings.ErrorCorrectionLevel, settings.Mask);
			DrawFormatInformation(sequence);

			DrawEncodingRegion(settings.Version);
			SetMask(settings);

			DrawSymbol(graphics, settings);
		}

		/// <summary>
		/// Versions 2 and 3 accept only L or M, and version 4 also accepts Q; other versions are
		/// not checked here. RepaintBarCode catches the thrown exception and shows its message.
		/// </summary>
		private static void TestingSettings(MicroQRCodeSettings settings)
		{
			switch (settings.Version)
			{
				case 2: case 3:
					if (settings.ErrorCorrectionLevel != QRCodeErrorCorrectionLevel.L &&
						settings.ErrorCorrectionLevel != QRCodeErrorCorrectionLevel.M)
					{
						throw ExceptionBuilder.SetMicroCodeVersionException();
					}
					break;
		 
				case 4:
					if (settings.ErrorCorrectionLevel != QRCodeErrorCorrectionLevel.Q &&
						settings.ErrorCorrectionLevel != QRCodeErrorCorrectionLevel.L &&
						settings.ErrorCorrectionLevel != QRCodeErrorCorrectionLevel.M)
					{
						throw ExceptionBuilder.SetMicroCodeVersionException();
					}
					break;
			}

		}


		private static void DrawEncodingRegion(int version)
		{
			Point currentPoint = new Point(modulesPerSide - 1, modulesPerSide - 1);
			Point[] points = new Point[8];
			for (int i = 0; i < codewords.Count; i++)
			{
				// Codewords can differ in length, so each takes as many modules as it has bits; -1
				// as the skipped column means no column inside the grid is stepped over. The next
				// search starts on the module just filled, which DrawCodeword has marked as taken,
				// so it is not reused.
				points = FindCodewrodPlacement(currentPoint.X, currentPoint.Y, codewords[i].Length, -1);
				DrawCodeword(points, codewords[i]);
				currentPoint = points[codewords[i].Length - 1];
			}
		}


		private static bool GetMask(CodeSettings settings, int i, int j)
		{
			MicroQRCodeMask mask = ((MicroQRCodeSettings)settings).Mask;
			bool setMask = false;
			switch (mask)
			{
				case MicroQRCodeMask.Mask00: setMask = i % 2 == 0; break;
				case MicroQRCodeMask.Mask01: setMask = (i / 2 + j / 3) % 2 == 0; break;
				case MicroQRCodeMask.Mask10: setMask = (i * j % 2 + i * j % 3) % 2 == 0; break;
				case MicroQRCodeMask.Mask11: setMask = ((i + j) % 2 + i * j % 3) % 2 == 0; break;
			}
			return setMask;
		}

		private static void SetMask(CodeSettings settings)
		{
			for (int i = 0; i < modulesPerSide; i++)
			{
				for (int j = 0; j < modulesPerSide; j++)
				{
					// Indices are passed swapped so GetMask receives the row as i and the column
					// as j, since the first matrix index is x. With Mask00, for example, every
					// non-Functional module on an even row is inverted.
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
		/// Bits 14 down to 7 go into column 8, rows 1 to 8, then bits 6 down to 0 along row 8,
		/// columns 7 to 1; the corner (8,8) holds bit 7.
		/// </summary>
		private static void DrawFormatInformation(byte[] sequence)
		{
			int i = 8;
			int j = 1;
			int pointer = 14;
			while (pointer >= 7)
			{
				matrix[i, j].ColorBar = sequence[pointer--] == 1 ? Color.Black : Color.White;
				matrix[i, j].Clear = false;
				matrix[i, j].Functional = true;
				j++;
			}
			j--;
			while (pointer >= 0)
			{
				i--;
				matrix[i, j].ColorBar = sequence[pointer--] == 1 ? Color.Black : Color.White;
				matrix[i, j].Clear = false;
				matrix[i, j].Functional = true;
			}
		}


		private static void DrawTimingPatterns()
		{
			// Even positions from 8 onward are blackened along row 0 and column 0; odd ones keep
			// their white but are still marked Functional.
			for (int i = 8; i < modulesPerSide; i += 2)
			{
				FillBar(i, 0);
				matrix[i, 0].Clear = false;
				matrix[i, 0].Functional = true;
				// The side is odd, so for 11 modules i takes 8 and 10, and at 10 this check keeps
				// index 11, outside the grid, from being touched.
				if (i + 1 < modulesPerSide)
				{
					matrix[i + 1, 0].Clear = false;
					matrix[i + 1, 0].Functional = true;
				}

				FillBar(0, i);
				matrix[0, i].Clear = false;
				matrix[0, i].Functional = true;
				if (i + 1 < modulesPerSide)
				{
					matrix[0, i + 1].Clear = false;
					matrix[0, i + 1].Functional = true;
				}
			}
		}

	}
}
