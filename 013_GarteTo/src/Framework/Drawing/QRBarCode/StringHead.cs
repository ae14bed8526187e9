/*
 * Builds the header bits placed before a data segment: a mode indicator chosen by symbol type and
 * mode, then the input length in a width set by version and mode. Both tables are filled once in
 * the static constructor. Full QR symbols share key version 0, while Micro symbols use their own
 * versions 1 to 4. A missing key raises an exception from ExceptionBuilder.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.QRBarCode
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class StringHead
	{
		/// <summary>
		/// Dictionary key pairing a version with a mode; Equals and GetHashCode compare by value,
		/// which lets a freshly built search key find the stored entry.
		/// </summary>
		private class ModeIndicatorKey
		{
			private int version = 1;
			private QRCodeMode mode = QRCodeMode.AlphanumericMode;

			public ModeIndicatorKey(int version, QRCodeMode mode)
			{
				this.version = version;
				this.mode = mode;
			}

			public int Version
			{
				get { return version; }
				set { version = value; }
			}

			public QRCodeMode Mode
			{
				get { return mode; }
				set { mode = value; }
			}
			
			public override string ToString()
			{
				return "Version = " + Version.ToString() + " ,Mode = " + Mode.ToString();
			}

			public override bool Equals(object obj)
			{
				ModeIndicatorKey otherObj = obj as ModeIndicatorKey;
				if (otherObj == null) 
				{
					return false;
				}

				return Version == otherObj.Version
					&& Mode == otherObj.Mode;
			}

			public override int GetHashCode()
			{
				return Version ^ (int)Mode;
			}
		}

		private static Dictionary<ModeIndicatorKey, byte[]> modeIndicators;
		private static int[][] numberOfBitsInCharacterCount;

		static StringHead()
		{
			modeIndicators = new Dictionary<ModeIndicatorKey, byte[]>();
			
			// Full QR indicators are four bits; Micro version 1 has none, version 2 one bit,
			// version 3 two and version 4 three.
			modeIndicators.Add(new ModeIndicatorKey(0,  QRCodeMode.NumericMode),		new byte[] { 0, 0, 0, 1 });
			modeIndicators.Add(new ModeIndicatorKey(0,  QRCodeMode.AlphanumericMode),	new byte[] { 0, 0, 1, 0 });
			modeIndicators.Add(new ModeIndicatorKey(0,  QRCodeMode.ByteMode),			new byte[] { 0, 1, 0, 0 });
			modeIndicators.Add(new ModeIndicatorKey(0,  QRCodeMode.Kanji),				new byte[] { 1, 0, 0, 0 });

			// An empty array contributes no bits, so only the count follows.
			modeIndicators.Add(new ModeIndicatorKey(1,  QRCodeMode.NumericMode),		new byte[] { });
			modeIndicators.Add(new ModeIndicatorKey(1,  QRCodeMode.AlphanumericMode),	new byte[] { });
			modeIndicators.Add(new ModeIndicatorKey(1,  QRCodeMode.ByteMode),			new byte[] { });
			modeIndicators.Add(new ModeIndicatorKey(1,  QRCodeMode.Kanji),				new byte[] { });

			modeIndicators.Add(new ModeIndicatorKey(2,  QRCodeMode.NumericMode),		new byte[] { 0 });
			modeIndicators.Add(new ModeIndicatorKey(2,  QRCodeMode.AlphanumericMode),	new byte[] { 1 });
			modeIndicators.Add(new ModeIndicatorKey(2,  QRCodeMode.ByteMode),			new byte[] { });
			modeIndicators.Add(new ModeIndicatorKey(2,  QRCodeMode.Kanji),				new byte[] { });

			modeIndicators.Add(new ModeIndicatorKey(3,  QRCodeMode.NumericMode),		new byte[] { 0, 0 });
			modeIndicators.Add(new ModeIndicatorKey(3,  QRCodeMode.AlphanumericMode),	new byte[] { 0, 1 });
			modeIndicators.Add(new ModeIndicatorKey(3,  QRCodeMode.ByteMode),			new byte[] { 1, 0 });
			modeIndicators.Add(new ModeIndicatorKey(3,  QRCodeMode.Kanji),				new byte[] { 1, 1 });

			modeIndicators.Add(new ModeIndicatorKey(4,  QRCodeMode.NumericMode),		new byte[] { 0, 0, 0 });
			modeIndicators.Add(new ModeIndicatorKey(4,  QRCodeMode.AlphanumericMode),	new byte[] { 0, 0, 1 });
			modeIndicators.Add(new ModeIndicatorKey(4,  QRCodeMode.ByteMode),			new byte[] { 0, 1, 0 });
			modeIndicators.Add(new ModeIndicatorKey(4,  QRCodeMode.Kanji),				new byte[] { 0, 1, 1 });


			// Rows 0 to 3 serve Micro versions 1 to 4, rows 4 to 6 full QR versions 1-9, 10-26 and
			// 27-40. Columns are chosen by the mode's integer value, and -1 means no count field
			// is written.
			numberOfBitsInCharacterCount = new [] {

				new[] { /*Numeric*/3,  -1, /*Byte*/-1, /*Kanji*/-1},
				new[] { /*Numeric*/4,  /*Alphanumeric*/3, /*Byte*/-1, /*Kanji*/-1},
				new[] { /*Numeric*/5,  /*Alphanumeric*/4,  /*Byte*/4, /*Kanji*/3},
				new[] { /*Numeric*/6,  /*Alphanumeric*/5,  /*Byte*/5, /*Kanji*/4},
				new[] { /*Numeric*/10, /*Alphanumeric*/9,  /*Byte*/8, /*Kanji*/8},
				new[] { /*Numeric*/12, /*Alphanumeric*/11, /*Byte*/16, /*Kanji*/10},
				new[] { /*Numeric*/14, /*Alphanumeric*/13, /*Byte*/16, /*Kanji*/12}

			};
		}

		public static byte[] GetModeIndicator(CodeSettings settings, QRCodeMode mode, string value)
		{
			int version;
			if (settings is QRCodeSettings)
			{
				version = 0;
			}
			else
			{
				version = (settings as MicroQRCodeSettings).Version;
			}
			ModeIndicatorKey searchKey = new ModeIndicatorKey(version, mode);

			byte[] modeIndicator;
			if (!modeIndicators.TryGetValue(searchKey, out modeIndicator))
			{
				throw ExceptionBuilder.GetModeIndicatorException(searchKey.ToString());
			}

			List<byte> sourceCodewordAsBits = new List<byte>(modeIndicator);
			// BitArray holds bit 0 as the least significant bit of the length, so shortening
			// Length keeps only the low bits; a length too large for the field loses its high
			// bits.
			BitArray charCountBits = new BitArray(new []{value.Length});

			int charCount = 0;
			int modeIndex = (int)mode;
			if (settings is MicroQRCodeSettings)
			{
				// Micro version v reads row v-1.
				charCount = (settings as MicroQRCodeSettings).Version - 1;
			}
			else
			{
				int QRversion = (settings as QRCodeSettings).Version;

				if (QRversion >= 1 && QRversion <= 9)
					charCount = 4;
				if (QRversion >= 10 && QRversion <= 26)
					charCount = 5;
				if (QRversion >= 27 && QRversion <= 40)
					charCount = 6;
			}
			if (numberOfBitsInCharacterCount[charCount][modeIndex] != -1)
			{
				charCountBits.Length = numberOfBitsInCharacterCount[charCount][modeIndex];

				// Emits from the highest kept bit down, most significant first. For full QR
				// version 5 and the Numeric column (10 bits), a length of 5 gives 0000000101 after
				// the indicator 0001.
				for (int i = charCountBits.Length - 1; i >= 0; i--)
				{
					if (charCountBits.Get(i))
						sourceCodewordAsBits.Add(1);
					else
						sourceCodewordAsBits.Add(0);
				}
			}
			return sourceCodewordAsBits.ToArray();
		}
	}
}
