using System.Collections.Generic;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.PDF417BarCode;
using GarteTo.Framework.Drawing.QRBarCode;
using Xunit;

namespace Tests.EngineFramework
{
	public class BarCodeTests
	{
		private static QRCodeSettings Settings(int version, QRCodeErrorCorrectionLevel level)
		{
			QRCodeSettings settings = new QRCodeSettings();
			settings.Version = version;
			settings.ErrorCorrectionLevel = level;
			return settings;
		}

		[Fact]
		public void QRCodewordsAndBlocksFollowTheStandard()
		{
			// "01234567" in a 1-M symbol: numeric data, pads, then ten error-correction codewords.
			List<Codeword> codewords = Logic.GetSymbolCodewords("01234567", Settings(1, QRCodeErrorCorrectionLevel.M));
			int[] expected = { 0x10, 0x20, 0x0C, 0x56, 0x61, 0x80, 0xEC, 0x11, 0xEC, 0x11, 0xEC, 0x11, 0xEC, 0x11, 0xEC, 0x11,
				0xA5, 0x24, 0xD4, 0xC1, 0xED, 0x36, 0xC7, 0x87, 0x2C, 0x55 };
			Assert.Equal(expected.Length, codewords.Count);
			for(int i = 0; i < expected.Length; i++)
				Assert.Equal(expected[i], (int)codewords[i]);

			// The error correction levels split the symbol into blocks.
			int[] ecc = { 7, 10, 13, 17 };
			QRCodeErrorCorrectionLevel[] levels = { QRCodeErrorCorrectionLevel.L, QRCodeErrorCorrectionLevel.M, QRCodeErrorCorrectionLevel.Q, QRCodeErrorCorrectionLevel.H };
			for(int i = 0; i < levels.Length; i++)
			{
				ObjectErrorCorrection correction = ErrorCorrectionCharacteristics.GetObjectErrorCorrection(1, levels[i]);
				Assert.Equal(ecc[i], correction.ErrorCodewords);
				Assert.Equal(26, correction.ErrorCorrectionPerBlock[0].CodePerBlock[0]);
				Assert.Equal(26 - ecc[i], correction.ErrorCorrectionPerBlock[0].CodePerBlock[1]);
			}
			// 5-Q: two blocks of 15 data codewords and two of 16, 18 error codewords each.
			ObjectErrorCorrection q5 = ErrorCorrectionCharacteristics.GetObjectErrorCorrection(5, QRCodeErrorCorrectionLevel.Q);
			Assert.Equal(72, q5.ErrorCodewords);
			Assert.Equal(2, q5.ErrorCorrectionPerBlock.Count);
			Assert.Equal(new[] { 33, 15 }, q5.ErrorCorrectionPerBlock[0].CodePerBlock);
			Assert.Equal(new[] { 34, 16 }, q5.ErrorCorrectionPerBlock[1].CodePerBlock);
			// Text too long for the symbol is refused.
			Assert.ThrowsAny<System.Exception>(() => Logic.GetSymbolCodewords(new string('9', 60), Settings(1, QRCodeErrorCorrectionLevel.H)));
		}

		[Fact]
		public void QRByteDataThatFillsTheSymbolExactlyIsAccepted()
		{
			// Seven bytes are the capacity of a 1-H symbol: header, data and terminator make 72
			// bits, its nine data codewords, with no pad left over.
			List<Codeword> codewords = Logic.GetSymbolCodewords("abcdefg", Settings(1, QRCodeErrorCorrectionLevel.H));
			int[] data = { 0x40, 0x76, 0x16, 0x26, 0x36, 0x46, 0x56, 0x66, 0x70 };
			Assert.Equal(26, codewords.Count);
			for(int i = 0; i < data.Length; i++)
				Assert.Equal(data[i], (int)codewords[i]);
		}

		[Fact]
		public void PDF417CodewordsCarryLengthAndReedSolomonCheck()
		{
			PDF417Logic logic = new PDF417NumericMode().Create("01234567890123", 3, 0, 2);
			List<int> codewords = logic.GetCodeWords();
			int ec = logic.AmountCodeWordErrorLevel;
			Assert.Equal(8, ec);
			Assert.Equal(logic.RowCount * logic.ColCount, codewords.Count);
			Assert.Equal(codewords.Count - ec, codewords[0]);
			Assert.Equal(902, codewords[1]);
			// Every codeword polynomial is a multiple of the generator: it vanishes at 3^1..3^k.
			int root = 1;
			for(int j = 1; j <= ec; j++)
			{
				root = root * 3 % 929;
				long value = 0;
				foreach(int c in codewords)
					value = (value * root + c) % 929;
				Assert.Equal(0, value);
			}
			int[][] rows = logic.GetCodeWordMatrix();
			Assert.Equal(logic.RowCount, rows.Length);
			Assert.Equal(logic.ColCount + 2, rows[0].Length);
			Assert.Equal(codewords[0], rows[0][1]);
		}

		[Fact]
		public void PDF417SymbolPaintedFromTheCodewordsReadsBackAsTheText()
		{
			PDF417Logic logic = new PDF417ByteMode().Create("Invoice 2026-0042, total 1'234.50 CHF", 4, 0, 2);
			SymbolBitsImage symbol = logic.GetSymbolBitsImage();
			Assert.Equal(logic.RowCount, symbol.RowCount);
			// Start pattern, row indicators and data columns of 17 modules each, stop pattern of 18.
			Assert.Equal(logic.ColCount + 4, symbol.Strings(0).Count);
			Assert.Equal(new[] { 8, 1, 1, 1, 1, 1, 1, 3 }, Widths(symbol.Strings(0)[0]));
			Assert.Equal(new[] { 7, 1, 1, 3, 1, 1, 1, 2, 1 }, Widths(symbol.Strings(0)[logic.ColCount + 3]));

			using(Bitmap bitmap = new Bitmap(2 * (17 * (logic.ColCount + 4) + 1) + 40, 6 * logic.RowCount + 40))
			{
				using(Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					new Painter { Symbol = symbol }.Draw(g, Color.Black, new Module(2, 6), 20, 20, 0, 0);
				}
				ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
				reader.Options.PossibleFormats = new List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.PDF_417 };
				ZXing.Result result = reader.Decode(bitmap);
				Assert.NotNull(result);
				Assert.Equal("Invoice 2026-0042, total 1'234.50 CHF", result.Text);
			}
		}

		[Fact]
		public void Code39CarriesAllItsCharactersAndTheModulo43CheckCharacter()
		{
			BarCodePainter painter = new BarCodePainter { Code = Code39Encoder.Characters, CheckSumm = true, ShowLabel = false, BarRatio = 3 };
			using(Bitmap bitmap = new Bitmap(2400, 120))
			{
				using(Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					painter.DrawBarCode(g, new RectangleF(0, 0, 2400, 120));
				}
				ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
				reader.Options.PossibleFormats = new List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.CODE_39 };
				// The reader checks the last character as the sum of the values modulo 43 and drops it.
				reader.Options.AssumeCode39CheckDigit = true;
				ZXing.Result result = reader.Decode(bitmap);
				Assert.NotNull(result);
				Assert.Equal(Code39Encoder.Characters, result.Text);
			}
			// C 12 + O 24 + D 13 + E 14 + 3 + 9 = 75 = 43 + 32 (W).
			Assert.Equal('W', Code39Encoder.CheckCharacter("CODE39"));
			// Nine elements a character, three of them wide, a narrow gap between characters.
			Assert.Equal(3 * 10 - 1, Code39Encoder.Encode("A", false, 2).Count);
			Assert.Equal(3, Code39Encoder.Encode("A", false, 2).GetRange(10, 9).FindAll(w => w == 2).Count);
			Assert.Contains("'a'", Assert.ThrowsAny<System.ArgumentException>(() => Code39Encoder.Encode("a", false, 2)).Message);
		}

		[Fact]
		public void JapanPostCustomerBarCodeHasTwentyCharactersAndAModulo19CheckCharacter()
		{
			string bars = JapanPostalEncoder.Encode("26300233-30-8-403");
			// Start, 20 characters and the check character of three bars each, stop.
			Assert.Equal(67, bars.Length);
			Assert.StartsWith("13" + "132" + "321", bars);
			Assert.EndsWith("432" + "141" + "31", bars);
			// 2+6+3+0+0+2+3+3 + 10 + 3+0 + 10 + 8 + 10 + 4+0+3 + 3 * 14 (CC4) = 109; 109 + 5 = 6 * 19.
			Assert.Equal(5, JapanPostalEncoder.Values("26300233-30-8-403")[20]);
			// A letter takes two characters: CC1..CC3 and a digit.
			Assert.Equal(new[] { 1, 11, 0, 10, 12, 0, 13, 5 }, JapanPostalEncoder.Values("1a-KZ").GetRange(0, 8).ToArray());
			Assert.Equal(21, JapanPostalEncoder.Values(new string('9', 25)).Count);
			Assert.ThrowsAny<System.ArgumentException>(() => JapanPostalEncoder.Values("263 0023"));
			// At 10 points: 67 bars 0.6 mm wide 0.6 mm apart (79.8 mm), 3.6 mm high; 8 points scale it.
			BarCodePainter painter = new BarCodePainter { CodeType = BarCodeType.Japan_Postal, Code = "2630023", BarPoint = 8 };
			using(Bitmap bitmap = new Bitmap(100, 100))
			using(Graphics g = Graphics.FromImage(bitmap))
				painter.DrawBarCode(g, new RectangleF(0, 0, 100, 100));
			Assert.Equal(Unit.Convert(79.8 * 0.8, Unit.Millimeter, Unit.InternalUnit), painter.BarCodeSize.Width, 2);
			Assert.Equal(Unit.Convert(3.6 * 0.8, Unit.Millimeter, Unit.InternalUnit), painter.BarCodeSize.Height, 2);
		}

		private static int[] Widths(BitsImageCodeWord codeWord)
		{
			int[] widths = new int[codeWord.Length];
			for(int i = 0; i < widths.Length; i++)
				widths[i] = codeWord[i];
			return widths;
		}
	}
}
