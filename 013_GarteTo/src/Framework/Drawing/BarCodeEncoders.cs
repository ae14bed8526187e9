using System.Collections.Generic;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Code 39 (ISO/IEC 16388): 43 characters of five bars and four spaces each, three of the
	/// nine elements wide; '*' starts and stops the symbol, a narrow space separates characters.
	/// The optional check character is the sum of the character values modulo 43.
	/// </summary>
	internal static class Code39Encoder
	{
		/// <summary>The characters in the order of their values 0..42.</summary>
		internal const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

		/// <summary>Per character its nine elements (bar first), bit 8 the first: 1 = wide.</summary>
		private static readonly int[] patterns =
		{
			0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
			0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
			0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
			0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
			0x0A2, 0x08A, 0x02A
		};

		private const int StartStop = 0x094;

		internal static char CheckCharacter(string data)
		{
			int sum = 0;
			foreach (char c in data)
				sum += Value(c);
			return Characters[sum % 43];
		}

		/// <summary>
		/// The element widths (bar, space, bar, ...) in narrow units, a wide element ratio units
		/// wide; with the check character when checkSum is set.
		/// </summary>
		internal static List<float> Encode(string data, bool checkSum, float ratio)
		{
			List<int> codes = new List<int>();
			codes.Add(StartStop);
			foreach (char c in data)
				codes.Add(patterns[Value(c)]);
			if (checkSum)
				codes.Add(patterns[Value(CheckCharacter(data))]);
			codes.Add(StartStop);
			List<float> widths = new List<float>();
			foreach (int code in codes)
			{
				if (widths.Count > 0)
					widths.Add(1);
				for (int i = 8; i >= 0; i--)
					widths.Add((code >> i & 1) == 1 ? ratio : 1);
			}
			return widths;
		}

		private static int Value(char c)
		{
			int value = Characters.IndexOf(c);
			if (value < 0)
				throw ExceptionBuilder.GetUnknownSymbolException(c.ToString());
			return value;
		}
	}

	/// <summary>
	/// The customer bar code of Japan Post: a start code, 20 characters, a check character and a
	/// stop code, each character three bars of four kinds (1 long, 2 upper semi-long, 3 lower
	/// semi-long, 4 timing). Digits and '-' are one character each, a letter two (CC1 + 0..9 for
	/// A..J, CC2 for K..T, CC3 for U..Z); CC4 fills up to 20. The check character makes the sum of
	/// the values (digits 0..9, '-' 10, CC1..CC8 11..18) a multiple of 19.
	/// </summary>
	internal static class JapanPostalEncoder
	{
		private static readonly string[] bars =
		{
			"144", "114", "132", "312", "123", "141", "321", "213", "231", "411", "414",
			"324", "342", "234", "432", "243", "423", "441", "111"
		};

		internal const int Length = 20;

		/// <summary>The character values of the data, filled to 20 and with the check character.</summary>
		internal static List<int> Values(string data)
		{
			List<int> values = new List<int>();
			foreach (char c in data.ToUpperInvariant())
			{
				if (c >= '0' && c <= '9')
					values.Add(c - '0');
				else if (c == '-')
					values.Add(10);
				else if (c >= 'A' && c <= 'Z')
				{
					values.Add(11 + (c - 'A') / 10);
					values.Add((c - 'A') % 10);
				}
				else
					throw ExceptionBuilder.GetUnknownSymbolException(c.ToString());
			}
			if (values.Count > Length)
				values.RemoveRange(Length, values.Count - Length);
			while (values.Count < Length)
				values.Add(14);
			int sum = 0;
			foreach (int value in values)
				sum += value;
			values.Add((19 - sum % 19) % 19);
			return values;
		}

		/// <summary>The kinds of all 67 bars, start and stop included.</summary>
		internal static string Encode(string data)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder("13");
			foreach (int value in Values(data))
				result.Append(bars[value]);
			return result.Append("31").ToString();
		}
	}
}
