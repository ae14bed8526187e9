using System;
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.QRBarCode
{
	/// <summary>
	/// Error-correction characteristics of each QR and Micro QR symbol: the blocks of each
	/// version and level, as { total codewords, data codewords } per block.
	/// </summary>
	internal static class ErrorCorrectionCharacteristics
	{
		// Error-correction codewords per block and number of blocks, by level (L, M, Q, H) and
		// version 1..40.
		private static readonly int[][] eccPerBlock = new int[][] {
			new int[] { 7, 10, 15, 20, 26, 18, 20, 24, 30, 18, 20, 24, 26, 30, 22, 24, 28, 30, 28, 28, 28, 28, 30, 30, 26, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
			new int[] { 10, 16, 26, 18, 24, 16, 18, 22, 22, 26, 30, 22, 22, 24, 24, 28, 28, 26, 26, 26, 26, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28 },
			new int[] { 13, 22, 18, 26, 18, 24, 18, 22, 20, 24, 28, 26, 24, 20, 30, 24, 28, 28, 26, 30, 28, 30, 30, 30, 30, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
			new int[] { 17, 28, 22, 16, 22, 28, 26, 26, 24, 28, 24, 28, 22, 24, 24, 30, 28, 28, 26, 28, 30, 24, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 } };

		private static readonly int[][] blocks = new int[][] {
			new int[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 4, 4, 4, 4, 4, 6, 6, 6, 6, 7, 8, 8, 9, 9, 10, 12, 12, 12, 13, 14, 15, 16, 17, 18, 19, 19, 20, 21, 22, 24, 25 },
			new int[] { 1, 1, 1, 2, 2, 4, 4, 4, 5, 5, 5, 8, 9, 9, 10, 10, 11, 13, 14, 16, 17, 17, 18, 20, 21, 23, 25, 26, 28, 29, 31, 33, 35, 37, 38, 40, 43, 45, 47, 49 },
			new int[] { 1, 1, 2, 2, 4, 4, 6, 6, 8, 8, 8, 10, 12, 16, 12, 17, 16, 18, 21, 20, 23, 23, 25, 27, 29, 34, 34, 35, 38, 40, 43, 45, 48, 51, 53, 56, 59, 62, 65, 68 },
			new int[] { 1, 1, 2, 4, 4, 4, 5, 6, 8, 8, 11, 11, 16, 16, 18, 16, 19, 21, 25, 25, 25, 34, 30, 32, 35, 37, 40, 42, 45, 48, 51, 54, 57, 60, 63, 66, 70, 74, 77, 81 } };

		private static int LevelIndex(QRCodeErrorCorrectionLevel level)
		{
			switch(level)
			{
				case QRCodeErrorCorrectionLevel.L: return 0;
				case QRCodeErrorCorrectionLevel.M: return 1;
				case QRCodeErrorCorrectionLevel.Q: return 2;
				default: return 3;
			}
		}

		/// <summary>
		/// All codewords of a QR symbol: its data modules divided by 8.
		/// </summary>
		internal static int GetTotalCodewords(int version)
		{
			int modules = (16 * version + 128) * version + 64;
			if(version >= 2)
			{
				int alignments = version / 7 + 2;
				modules -= (25 * alignments - 10) * alignments - 55;
				if(version >= 7)
					modules -= 36;
			}
			return modules / 8;
		}

		internal static ObjectErrorCorrection GetObjectErrorCorrection(int version, QRCodeErrorCorrectionLevel level)
		{
			if(version < 1 || version > 40)
				throw ExceptionBuilder.SetVersionQrCode(40);
			int li = LevelIndex(level);
			int ecc = eccPerBlock[li][version - 1];
			int count = blocks[li][version - 1];
			int total = GetTotalCodewords(version);
			int shortTotal = total / count;
			int longBlocks = total % count;
			List<ErrorCorrectionPerBlock> list = new List<ErrorCorrectionPerBlock>();
			list.Add(new ErrorCorrectionPerBlock(count - longBlocks, shortTotal, shortTotal - ecc));
			if(longBlocks > 0)
				list.Add(new ErrorCorrectionPerBlock(longBlocks, shortTotal + 1, shortTotal + 1 - ecc));
			return new ObjectErrorCorrection(ecc * count, list);
		}

		/// <summary>
		/// Micro QR M1..M4: one block; M1 only detects errors.
		/// </summary>
		internal static ObjectErrorCorrection GetMicroObjectErrorCorrection(int version, QRCodeErrorCorrectionLevel level)
		{
			int total, ecc;
			switch(version)
			{
				case 1: total = 5; ecc = 2; break;
				case 2: total = 10; ecc = level == QRCodeErrorCorrectionLevel.L ? 5 : 6; break;
				case 3: total = 17; ecc = level == QRCodeErrorCorrectionLevel.L ? 6 : 8; break;
				case 4: total = 24; ecc = level == QRCodeErrorCorrectionLevel.L ? 8 : (level == QRCodeErrorCorrectionLevel.M ? 10 : 14); break;
				default: throw ExceptionBuilder.SetMicroCodeVersionException();
			}
			List<ErrorCorrectionPerBlock> list = new List<ErrorCorrectionPerBlock>();
			list.Add(new ErrorCorrectionPerBlock(1, total, total - ecc));
			return new ObjectErrorCorrection(ecc, list);
		}
	}

	/// <summary>
	/// Generator polynomials of the Reed-Solomon code over GF(256): the exponents of alpha of
	/// the coefficients of (x - a^0)(x - a^1)...(x - a^(k-1)), from x^k down to x^0.
	/// </summary>
	internal static class GeneratorPolynomials
	{
		private static Dictionary<int, int[]> polynomials = new Dictionary<int, int[]>();

		internal static int[] GetPolynomial(int k)
		{
			lock(polynomials)
			{
				int[] result;
				if(polynomials.TryGetValue(k, out result))
					return result;
				int[] coefficients = new int[] { 1 };
				for(int i = 0; i < k; i++)
				{
					int root = GFTables.GetAlphaTo(i);
					int[] next = new int[coefficients.Length + 1];
					for(int j = 0; j < coefficients.Length; j++)
					{
						next[j] ^= coefficients[j];
						next[j + 1] ^= Multiply(coefficients[j], root);
					}
					coefficients = next;
				}
				result = new int[coefficients.Length];
				for(int j = 0; j < coefficients.Length; j++)
					result[j] = GFTables.GetIndexOF(coefficients[j]);
				polynomials[k] = result;
				return result;
			}
		}

		private static int Multiply(int a, int b)
		{
			if(a == 0 || b == 0)
				return 0;
			return GFTables.GetAlphaTo((GFTables.GetIndexOF(a) + GFTables.GetIndexOF(b)) % 255);
		}
	}

	/// <summary>
	/// Values of the 45 characters of the alphanumeric mode.
	/// </summary>
	internal static class AlphanumericModeTable
	{
		private const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

		internal static bool Contains(char symbol)
		{
			return Characters.IndexOf(symbol) >= 0;
		}

		internal static int GetSymbolCode(char symbol)
		{
			int code = Characters.IndexOf(symbol);
			if(code < 0)
				throw ExceptionBuilder.GetUnknownSymbolException(symbol.ToString());
			return code;
		}
	}

	/// <summary>
	/// The 15 format bits (error-correction level or symbol number, and mask) with their BCH
	/// code, most significant bit first.
	/// </summary>
	internal static class FormatInformationBitSequence
	{
		private static byte[] Encode(int data, int xorMask)
		{
			int value = data << 10;
			for(int i = 14; i >= 10; i--)
				if((value & (1 << i)) != 0)
					value ^= 0x537 << (i - 10);
			value = ((data << 10) | value) ^ xorMask;
			byte[] bits = new byte[15];
			for(int i = 0; i < 15; i++)
				bits[i] = (byte)((value >> (14 - i)) & 1);
			return bits;
		}

		internal static byte[] GetBitSequence(QRCodeErrorCorrectionLevel level, QRCodeMask mask)
		{
			return Encode(((int)level << 3) | (int)mask, 0x5412);
		}

		internal static byte[] GetMicroBitSequence(int version, QRCodeErrorCorrectionLevel level, MicroQRCodeMask mask)
		{
			int symbol;
			switch(version)
			{
				case 1: symbol = 0; break;
				case 2: symbol = level == QRCodeErrorCorrectionLevel.L ? 1 : 2; break;
				case 3: symbol = level == QRCodeErrorCorrectionLevel.L ? 3 : 4; break;
				case 4: symbol = level == QRCodeErrorCorrectionLevel.L ? 5 : (level == QRCodeErrorCorrectionLevel.M ? 6 : 7); break;
				default: throw ExceptionBuilder.SetMicroCodeVersionException();
			}
			return Encode((symbol << 2) | (int)mask, 0x4445);
		}
	}

	/// <summary>
	/// The 18 version bits (versions 7 and up) with their BCH code, least significant bit
	/// first; smaller versions have none.
	/// </summary>
	internal static class VersionInformationBitStream
	{
		internal static byte[] GetBitStream(int version)
		{
			if(version < 7)
				return new byte[0];
			int value = version << 12;
			for(int i = 17; i >= 12; i--)
				if((value & (1 << i)) != 0)
					value ^= 0x1F25 << (i - 12);
			value = (version << 12) | value;
			byte[] bits = new byte[18];
			for(int i = 0; i < 18; i++)
				bits[i] = (byte)((value >> i) & 1);
			return bits;
		}
	}
}
