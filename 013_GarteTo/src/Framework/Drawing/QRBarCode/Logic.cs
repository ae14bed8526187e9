/*
 * Turns a string into the ordered codewords of a QR or Micro QR symbol. SplitMixingSequence uses
 * SelectInitialMode and the CheckSwitchNeed helpers to cut the text into single-mode segments. The
 * ValueTo*Sequence methods turn each segment into a bit list that starts with the header from
 * StringHead. The data-codeword methods pack those bits into 8-bit codewords, and the pad methods
 * fill them up to the capacity given by ErrorCorrectionCharacteristics. GetSymbolCodewords splits
 * the data into that table's blocks, adds each block's GF(256) remainder from GetErrorCodewords
 * and interleaves them, while GetMicroSymbolCodewords uses one block. Each bit is carried as a
 * byte holding 0 or 1.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
namespace GarteTo.Framework.Drawing.QRBarCode
{
	/// <summary>
	/// Represents the class that calculates common characteristics of the barcode.
	/// </summary>
	internal class Logic
	{
		internal static List<Codeword> GetMicroSymbolCodewords(string value, MicroQRCodeSettings settings)
		{
			#region Preparing of the data code words

			List<Codeword> dataCodewords = GetMicroDataCodewords(value, settings);

			// then we pads
			AddMicroPads(settings.Version, settings.ErrorCorrectionLevel, dataCodewords);
			#endregion

			#region Break data codewords into blocks

			// The same table row is fetched again here (AddMicroPads also reads it) to check the
			// padded length and to size the single block.
			ObjectErrorCorrection ObjectErrorCorrection = ErrorCorrectionCharacteristics.GetMicroObjectErrorCorrection(settings.Version, settings.ErrorCorrectionLevel);

			int requiredNumbersCount = 0;

			foreach (ErrorCorrectionPerBlock elem in ObjectErrorCorrection.ErrorCorrectionPerBlock)
			{
				// CodePerBlock[0] is the total codewords of a block and CodePerBlock[1] its data
				// codewords, so this sum is the whole symbol capacity.
				requiredNumbersCount += elem.ErrorBlocks * elem.CodePerBlock[0];
			}

			// After padding, the data must fill the capacity exactly. Text too long for the
			// version leaves more codewords than this and ends in the exception.
			if (dataCodewords.Count != requiredNumbersCount - ObjectErrorCorrection.ErrorCodewords)
			{
				throw ExceptionBuilder.GetDataCodewordsException();
			}


			ErrorCorrectionBlock ecBlock = new ErrorCorrectionBlock();

			int index = 0;

			// Only the first table row is used, once, so the Micro QR path assumes a single block
			// holding all data codewords.
			for (int j = 0; j < ObjectErrorCorrection.ErrorCorrectionPerBlock[0].CodePerBlock[1]; j++)
			{
				ecBlock.DataCodewords.Add(dataCodewords[index ++]);
			}

			// A block count of 1 hands the whole ErrorCodewords total to this one block.
			ecBlock.ErrorCorrectionCodeword.AddRange(GetErrorCodewords(ecBlock.DataCodewords, ObjectErrorCorrection, 1));


			// There is no interleaving here: all data codewords come first, then all
			// error-correction codewords.
			List<Codeword> TotalList = new List<Codeword>();
			
			TotalList.AddRange(ecBlock.DataCodewords);
			TotalList.AddRange(ecBlock.ErrorCorrectionCodeword);

			#endregion
			return TotalList;
		}

		/// <summary>
		/// Returns All Data Codewords.
		/// </summary>
		private static List<Codeword> GetMicroDataCodewords(string value, MicroQRCodeSettings settings)
		{
			#region  Splitting, compression, addition of the mode indicator and length indicator and pads

			List<OneModeString> mixingList = SplitMixingSequence(value,settings.Version );

			List<byte> list = new List<byte>();

			for (int i = 0; i < mixingList.Count; i++)
			{
				switch (mixingList[i].StringMode)
				{
					case QRCodeMode.AlphanumericMode:
						list.AddRange(ValueToAlphanumericSequence(mixingList[i].StringValue, settings));
						break;
					case QRCodeMode.ByteMode:
						list.AddRange(ValueToByteSequence(mixingList[i].StringValue, settings));
						break;
					case QRCodeMode.Kanji:
						list.AddRange(ValueToKanjiSequence(mixingList[i].StringValue, settings));
						break;
					case QRCodeMode.NumericMode:
						list.AddRange(ValueToNumericSequence(mixingList[i].StringValue, settings));
						break;
					default:
						break;
				}
			}


            // Four zero bits close the data before packing into codewords.
            list.AddRange(new byte[4]);

			List<Codeword> codewords = new List<Codeword>();
			List<byte> tempList = new List<byte>();

			// Bits are grouped eight at a time in order, so the first bit of each group is the
			// codeword's most significant bit. For example, 21 bits plus the 4 terminator bits
			// make 25 bits: three full codewords and one leftover bit.
			for (int i = 0; i < list.Count; i ++)
			{
				tempList.Add(list[i]);
				if (tempList.Count == 8)
				{
					codewords.Add(new Codeword(tempList.ToArray()));
					tempList = new List<byte>();
				}
			}

			// The leftover group from the example gets seven zero bits, giving a fourth codeword.
			if (tempList.Count > 0)
			{
				while (tempList.Count < 8)
				{
					tempList.Add(0);
				}
			}

			// A partial last group is added, zero-filled to 8 bits. When the bit count is a
			// multiple of 8, no extra codeword is added.
			if (tempList.Count > 0)
				codewords.Add(new Codeword(tempList.ToArray()));

			return codewords;

			#endregion
		}


		static void AddMicroPads(int version, QRCodeErrorCorrectionLevel level,  List<Codeword> data)
		{
			ObjectErrorCorrection correctionObject = ErrorCorrectionCharacteristics.GetMicroObjectErrorCorrection(version, level);

			int totalDataCodewordsNumber = 0;

			foreach (ErrorCorrectionPerBlock iter in correctionObject.ErrorCorrectionPerBlock)
			{
				// The capacity counted here is data codewords only (CodePerBlock[1]), unlike the
				// total used for the check in GetMicroSymbolCodewords.
				totalDataCodewordsNumber += iter.ErrorBlocks * iter.CodePerBlock[1];
			}

			// The two pad codewords alternate, starting with the first, until the capacity is
			// reached. Data already at or over capacity gets no pads.
			Codeword[] pads = new Codeword[2] 
			{
				new Codeword(new byte[] {1, 1, 1, 0, 1, 1, 0, 0}),
				new Codeword(new byte[] {0, 0, 0, 1, 0, 0, 0, 1})
			};

			int i = 0;
            bool padAdded = false;
			while (data.Count < totalDataCodewordsNumber)
			{
                padAdded = true;
				data.Add(pads[i]);

				i = i == 0 ? 1 : 0;
			}

            // In versions 1 and 3 the last data codeword is cut to four bits.
            if (version == 1 || version == 3)
            {
                // If padding ran, the last pad becomes four zero bits. Otherwise the last data
                // codeword keeps only its first four bits.
                if (padAdded)
                    data[data.Count - 1] = new Codeword(new byte[] { 0, 0, 0, 0 });
                else
                {
                    Codeword tempCodeWord = data[data.Count - 1];
                    data[data.Count - 1] = new Codeword(new byte[] { tempCodeWord[0], tempCodeWord[1], tempCodeWord[2], tempCodeWord[3] });
                }
            }
		}

		/// <summary>
		/// The data codewords are built and padded first, then checked against the table, split
		/// into blocks, given error codewords and interleaved. The result is the final QR codeword
		/// order.
		/// </summary>
		internal static List<Codeword> GetSymbolCodewords(string value, QRCodeSettings settings)
		{
			#region Preparing of the data code words
			
			List<Codeword> dataCodewords = GetDataCodewords(value, settings);

			ObjectErrorCorrection correctionObject = ErrorCorrectionCharacteristics.GetObjectErrorCorrection(settings.Version, settings.ErrorCorrectionLevel);

			int totalDataCodewordsNumber = 0;

			foreach (ErrorCorrectionPerBlock iter in correctionObject.ErrorCorrectionPerBlock )
			{
				// This sums the total codewords (data plus error correction) over all blocks.
				totalDataCodewordsNumber += iter.ErrorBlocks * iter.CodePerBlock[0];
			}

			// first we pads
			AddPads(settings.Version, settings.ErrorCorrectionLevel, dataCodewords);

			// Padding only grows the list, so this fails when the encoded text produced more data
			// codewords than the version and level allow.
			if (dataCodewords.Count != totalDataCodewordsNumber - correctionObject.ErrorCodewords)
			{
				throw ExceptionBuilder.GetDataCodewordsException();
			}
			#endregion

			#region Break the data code words into blocks
			// Blocks are filled in table order from one running index, so earlier rows take the
			// leading data codewords.
			List<ErrorCorrectionBlock> dataByTableList = new List<ErrorCorrectionBlock>();


			int index = 0;
			for (int i = 0; i < correctionObject.ErrorCorrectionPerBlock.Count; i++)
			{
				ErrorCorrectionPerBlock charss = correctionObject.ErrorCorrectionPerBlock[i];

				for (int k = 0; k < charss.ErrorBlocks; k++)
				{
					ErrorCorrectionBlock ecBlock = new ErrorCorrectionBlock();

					for (int j = 0; j < charss.CodePerBlock[1]; j++)
					{
						ecBlock.DataCodewords.Add(dataCodewords[index++]);
					}
					dataByTableList.Add(ecBlock);

				}
			}

			foreach (ErrorCorrectionBlock iter in dataByTableList)
			{
				// Every block gets ErrorCodewords / block count error codewords, so all blocks
				// carry the same number.
				iter.ErrorCorrectionCodeword.AddRange(GetErrorCodewords(iter.DataCodewords, correctionObject, dataByTableList.Count));
			}

			#endregion

			#region Forming a sequence of codewords

			List<Codeword> total = new List<Codeword>();
			// Blocks from different table rows can differ in data length, so the longest length
			// sets the number of interleaving rounds.
			int max = dataByTableList[0].DataCodewords.Count;
			for (int i = 1; i < dataByTableList.Count; i ++)
			{
				if (dataByTableList[i].DataCodewords.Count > max)
				{
					max = dataByTableList[i].DataCodewords.Count;
				}
			}

			for (int i = 0; i < max; i++)
			{
				for (int j = 0; j < dataByTableList.Count; j ++)
				{
					ErrorCorrectionBlock errorBlock = dataByTableList[j] as ErrorCorrectionBlock;
					// Round i takes the i-th codeword from every block that still has one. With
					// blocks of 15 and 16 data codewords, rounds 0 to 14 take from all blocks and
					// round 15 only from the longer ones.
					if (i < errorBlock.DataCodewords.Count)
					{
						total.Add(errorBlock.DataCodewords[i]);
					}
					
				}

				
			}

			// The error codewords are interleaved the same way after all data. The count is read
			// from block 0 because every block has the same count.
			for (int i = 0; i < dataByTableList[0].ErrorCorrectionCodeword.Count; i ++)
			{
				for (int j = 0; j < dataByTableList.Count; j++)
				{
					ErrorCorrectionBlock errorBlock = dataByTableList[j] as ErrorCorrectionBlock;
					total.Add(errorBlock.ErrorCorrectionCodeword[i]);
				}
			}
			return total;
			#endregion
		}
		/// <summary>
		/// Returns All Data Codewords.
		/// </summary>
		internal static List<Codeword> GetDataCodewords(string value, QRCodeSettings settings)
		{
			#region  Splitting, compression, addition of the mode indicator and length indicator and pads

			List<OneModeString> mixingList = SplitMixingSequence(value, settings.Version);

			List<byte> list = new List<byte>();

			
			for (int i = 0; i < mixingList.Count; i ++)
			{
				switch (mixingList[i].StringMode)
				{
					case QRCodeMode.AlphanumericMode:
						list.AddRange(ValueToAlphanumericSequence(mixingList[i].StringValue, settings));
						break;
					case QRCodeMode.ByteMode:
						list.AddRange(ValueToByteSequence(mixingList[i].StringValue, settings));
						break;
					case QRCodeMode.Kanji:
						list.AddRange(ValueToKanjiSequence(mixingList[i].StringValue, settings));
						break;
					case QRCodeMode.NumericMode:
						list.AddRange(ValueToNumericSequence(mixingList[i].StringValue,settings));
						break;
					default:
						break;
				}
			}

           
            // Four zero bits terminate the data. The packing below matches the Micro QR path,
            // including the zero-filled partial last codeword.
            list.AddRange(new byte[4]);

			List<Codeword> codewords = new List<Codeword>();
			List<byte> tempList = new List<byte>();

			for (int i = 0; i < list.Count; i ++)
			{
				tempList.Add(list[i]);
				if (tempList.Count == 8)
				{
					codewords.Add(new Codeword(tempList.ToArray()));
					tempList = new List<byte>();
				}
			}

			if (tempList.Count > 0)
			{
				while (tempList.Count < 8)
				{
					tempList.Add(0);
				}
			}

			if (tempList.Count > 0)
				codewords.Add(new Codeword(tempList.ToArray()));

			return codewords;

			#endregion
		}


		/// <summary>
		/// Supplements the data byte sequence with pad codewords.
		/// </summary>
		static void AddPads(int version, QRCodeErrorCorrectionLevel level,  List<Codeword> data)
		{
			ObjectErrorCorrection correctionObject = ErrorCorrectionCharacteristics.GetObjectErrorCorrection(version , level);

			int totalDataCodewordsNumber = 0;

			foreach (ErrorCorrectionPerBlock iter in correctionObject.ErrorCorrectionPerBlock)
			{
				totalDataCodewordsNumber += iter.ErrorBlocks * iter.CodePerBlock[1];
			}

			Codeword[] pads = new Codeword[2] 
			{
				new Codeword( new byte[] {1, 1, 1, 0, 1, 1, 0, 0}),
				new Codeword(new byte[] {0, 0, 0, 1, 0, 0, 0, 1})
			};

			int i = 0;

			// This loop has the same alternation as AddMicroPads, but the last codeword is never
			// shortened.
			while (data.Count < totalDataCodewordsNumber)
			{
				data.Add(pads[i]);

				i = i == 0 ? 1 : 0;
			}
		}



		/// <summary>
		/// Represents the value in the numeric mode  
		/// </summary>
		internal static byte[] ValueToNumericSequence(string value, CodeSettings settings)
		{
			// The bit list starts with the mode and length header, and the digit groups are
			// appended after it.
			List<byte> list = new List<byte>(StringHead.GetModeIndicator(settings, QRCodeMode.NumericMode, value));

			// This is the ceiling of length/3. For example, "12345" gives 2 groups: 123 and 45.
			int digitsBlocksCount = (value.Length + 2) / 3;

			int []digitsArray = new int[digitsBlocksCount] ;

			int j = 0;
			int lastBlockSize = 0;
			#region splitting by blocks of three digits
			for (int i = 0; i < value.Length; i += 3 )
			{
				int blockLength = (i + 3 > value.Length ? value.Length - i : 3);
				lastBlockSize = blockLength;
				// int.Parse means the segment must hold only decimal digits.
				digitsArray[j++] = int.Parse(value.Substring(i, blockLength));
			}
			#endregion

			for (int i = 0; i < digitsArray.Length; i++ )
			{
				int firstNumber = digitsArray[i];

				// A BitArray built from an int has the integer's lowest bit at index 0. Truncating
				// its length keeps the low 10 bits, enough for values up to 999.
				BitArray dinaryFirst = new BitArray(new int[] { firstNumber });
				dinaryFirst.Length = 10;

				// A final group of 2 digits is written in 7 bits and a group of 1 digit in 4 bits.
				// For "12345", 123 takes 10 bits and 45 takes 7.
				if (i == digitsArray.Length - 1)
				{

					switch (lastBlockSize)
					{
						case 2:
							dinaryFirst.Length = 7;
							break;

						case 1:
							dinaryFirst.Length = 4;
							break;


						default:
							break;
					}
				}


				// Reading from the highest index down writes each value most significant bit
				// first.
				for (int firstdinaryInt = dinaryFirst.Length - 1; firstdinaryInt >= 0; firstdinaryInt--)
				{
					if (dinaryFirst.Get(firstdinaryInt))
					{
						list.Add(1);
					}
					else
					{
						list.Add(0);
					}
				}
			}
			return list.ToArray();
		}
		/// <summary>
		/// Represents the value in the alphanumeric mode  
		/// </summary>
		internal static byte[] ValueToAlphanumericSequence(string value, CodeSettings settings)
		{
			List<byte> list = new List<byte>(StringHead.GetModeIndicator(settings, QRCodeMode.AlphanumericMode, value));

			int[] charCodes = new int[value.Length];
			#region  Generation of codewords for the first 6 or 4 characters of dataByte
			for (int i = 0; i < value.Length; i++)
			{
				charCodes[i] = AlphanumericModeTable.GetSymbolCode(value[i]);
			}


			// Characters are taken in pairs. The codes a and b combine as a*45+b in 11 bits, so
			// codes 3 and 7 give 142.
			for (int i = 0; i < charCodes.Length; i += 2)
			{
				int metcode;
				if (i + 1 >= charCodes.Length)
				{
					metcode = charCodes[i];
				}
				else
				{
					metcode = charCodes[i] * 45 + charCodes[i + 1];
				}

				BitArray binary = new BitArray(new int[] { metcode });
				binary.Length = 11;

				// With an odd count, the last lone code is written in 6 bits.
				if (i == charCodes.Length - 1 && (charCodes.Length % 2) != 0)
					binary.Length = 6;

				for (int binaryInt = binary.Length - 1; binaryInt >= 0; binaryInt--)
				{
					if (binary.Get(binaryInt))
					{
						list.Add(1);
					}
					else
					{
						list.Add(0);
					}
				}


			}
			#endregion
			return list.ToArray();
		}
		/// <summary>
		/// Represents the value in the byte mode  
		/// </summary>
		internal static byte[] ValueToByteSequence(string value, CodeSettings settings)
		{
			List<byte> list = new List<byte>(StringHead.GetModeIndicator(settings, QRCodeMode.ByteMode, value));

			#region  Generation of codewords for the first 6 or 4 characters of dataByte

			for (int i = 0; i < value.Length; i++)
			{
				// Only the low 8 bits of each char's code are written, most significant first.
				BitArray binary = new BitArray(new int[] { value[i] });

				binary.Length = 8;

				for (int binaryInt = binary.Length - 1; binaryInt >= 0; binaryInt--)
				{
					if (binary.Get(binaryInt))
					{
						list.Add(1);
					}
					else
					{
						list.Add(0);
					}
				}
			}
			#endregion
			return list.ToArray();
		}




		/// <summary>
		/// Represents the value in the kanji mode
		/// </summary>
		internal static byte[] ValueToKanjiSequence(string value, CodeSettings settings)
		{
			// Each character is mapped to its Shift JIS value, shifted into a compact range and
			// written as 13 bits.
			List<byte> list = new List<byte>(StringHead.GetModeIndicator(settings, QRCodeMode.Kanji, value));

			for (int i = 0; i < value.Length; i ++)
			{
				int charUnit = ShiftJISToUnicode.GetShiftJISFromUnicode(value[i]);

				// For example, 0x935F minus 0x8140 gives 0x121F.
				if (charUnit >= 0x8140 && charUnit <= 0x9FFC)
				{
					charUnit -= 0x8140;
				}
				else if (charUnit >= 0xE040 && charUnit <= 0xEBBF)
				{
					charUnit -= 0xC140;
				}
				else
				{
					// A character outside both ranges makes the whole segment, header included,
					// come back empty.
					return new byte[0];
				}

				byte[] charCode = BitConverter.GetBytes(charUnit);

				// Here charCode[1] is the high byte and charCode[0] the low byte, so 0x121F
				// becomes 0x12*0xC0 + 0x1F = 18*192 + 31 = 3487.
				int mertCode = charCode[1] * 0xC0;
				mertCode += charCode[0];

				BitArray binary = new BitArray(new int[] { mertCode });
				binary.Length = 13;

				for (int binaryInt = binary.Length - 1; binaryInt >= 0; binaryInt--)
				{
					if (binary.Get(binaryInt))
					{
						list.Add(1);
					}
					else
					{
						list.Add(0);
					}
				}
			}

			return list.ToArray();
		}





		/// <summary>
		/// This returns true only when the next run of characters, of a length chosen by version,
		/// all have exactly sequenceMode as their exclusive mode. Running off the end of the string
		/// counts as a miss.
		/// </summary>
		private static bool CheckSwitchNeed(string value, int version, int stringIndex, int value1, int value2, int value3, QRCodeMode sequenceMode)
		{
			int checkLen = GetCheckSequenceLenght(value1, value2, value3, version);

			for (int i = stringIndex; i < checkLen + stringIndex; i++)
			{
				if (i == value.Length || GetSymbolExclusiveMode(value[i]) != sequenceMode)
				{
					return false;
				}
			}
			return true;
		}



		/// <summary>
		/// Numeric mode is left as soon as the current character is not a digit, going to that
		/// character's own mode.
		/// </summary>
		private static QRCodeMode CheckSwitchNeedForNumericMode(string value, QRCodeMode currentMode, int stringIndex)
		{
			if (GetSymbolExclusiveMode(value[stringIndex]) == QRCodeMode.Kanji)
			{
				return QRCodeMode.Kanji;
			}
			if (GetSymbolExclusiveMode(value[stringIndex]) == QRCodeMode.ByteMode)
			{
				return QRCodeMode.ByteMode;
			}
			if (GetSymbolExclusiveMode(value[stringIndex]) == QRCodeMode.AlphanumericMode)
			{
				return QRCodeMode.AlphanumericMode;
			}
			return QRCodeMode.NumericMode;
		}
		/// <summary>
		/// A byte or kanji character forces a switch at once. A move to numeric needs a digit run
		/// of 13, 15 or 17 characters, depending on version.
		/// </summary>
		private static QRCodeMode CheckSwitchNeedForAlphanumericMode(string value, int version, QRCodeMode currentMode, int stringIndex)
		{
			if (GetSymbolExclusiveMode(value[stringIndex]) == QRCodeMode.Kanji)
			{
				return QRCodeMode.Kanji;
			}
			if (GetSymbolExclusiveMode(value[stringIndex]) == QRCodeMode.ByteMode)
			{
				return QRCodeMode.ByteMode;
			}
			if (CheckSwitchNeed(value, version, stringIndex,13 , 15, 17, QRCodeMode.NumericMode))
			{
				return QRCodeMode.NumericMode;
			}
			return QRCodeMode.AlphanumericMode;
		}
		/// <summary>
		/// Kanji wins first. Then a run of 11, 15 or 16 alphanumeric characters moves to
		/// alphanumeric mode.
		/// </summary>
		private static QRCodeMode CheckSwitchNeedForByteMode(string value, int version, int stringIndex)
		{
			if (GetSymbolExclusiveMode(value[stringIndex]) == QRCodeMode.Kanji)
			{
				return QRCodeMode.Kanji;
			}
			if (CheckSwitchNeed(value, version, stringIndex, 11, 15, 16, QRCodeMode.AlphanumericMode) )
			{
				return QRCodeMode.AlphanumericMode;
			}
			// Together, the two numeric checks switch once a digit run reaches 6 characters
			// (version below 10), 7 (below 27) or 8.
			if (CheckSwitchNeed(value, version, stringIndex, 6, 8, 9, QRCodeMode.NumericMode))
			{
				return QRCodeMode.NumericMode;
			}
			if (CheckSwitchNeed(value, version, stringIndex, 6, 7, 8, QRCodeMode.NumericMode))
			{
				return QRCodeMode.NumericMode;
			}

			return QRCodeMode.ByteMode;
		}


		/// <summary>
		/// This sorts one character into the narrowest mode that can hold it, and throws for a
		/// character that fits no mode.
		/// </summary>
		public static QRCodeMode GetSymbolExclusiveMode(char symbol)
		{
			int symbolCode = symbol;

			if (symbolCode >= '0' && symbolCode <= '9')
			{
				return QRCodeMode.NumericMode;
			}

			switch (symbolCode)
			{
				case ' ' :
				case '$':
				case '%':
				case '*':
				case '+':
				case ':':
					return QRCodeMode.AlphanumericMode;
			}

			// This range covers '-', '.' and '/'. The alphanumeric tests come before the byte
			// ranges, so those characters never fall into byte mode.
			if (symbolCode >= '-' && symbolCode <= '/')
			{
				return QRCodeMode.AlphanumericMode;
			}

			if (symbolCode >= 'A' && symbolCode <= 'Z')
			{
				return QRCodeMode.AlphanumericMode;
			}

			if (symbolCode >= 0x00 && symbolCode <= 0x1f)
			{
				return QRCodeMode.ByteMode;
			}
			if (symbolCode >= '!' && symbolCode <= '#')
			{
				return QRCodeMode.ByteMode;
			}
			if (symbolCode >= '&' && symbolCode <= ')')
			{
				return QRCodeMode.ByteMode;
			}
			if (symbolCode >= ';' && symbolCode <= '@')
			{
				return QRCodeMode.ByteMode;
			}

			// This catches lowercase letters and the rest of the 8-bit range up to 0xFF.
			if (symbolCode >= '[' && symbolCode <= 0xff)
			{
				return QRCodeMode.ByteMode;
			}

			if (symbolCode == ',')
			{
				return QRCodeMode.ByteMode;
			}
			// Characters above 0xFF are tried as kanji only. Anything else reaches the exception.
			if (ShiftJISToUnicode.IsKanjiSymbol(symbolCode))
			{
				return QRCodeMode.Kanji;
			}

			throw ExceptionBuilder.GetUnknownSymbolException(symbol.ToString()); ;
		}

		/// <summary>
		/// This picks one of three thresholds by version band: below 10, below 27, and the rest.
		/// </summary>
		private static int GetCheckSequenceLenght(int value1, int value2, int value3, int version)
		{
			if (version < 10)
			{
				return value1;
			}
			else if (version < 27)
			{
				return value2;
			}
			else
			{
				return value3;
			}
		}


		/// <summary>
		/// Selects initial mode for the specified massive value.
		/// </summary>
		internal static QRCodeMode SelectInitialMode( string value, int version)
		{
			int valueLength = 0;
			// value[0] is read unguarded, so callers must pass a non-empty string, as
			// SplitMixingSequence does.
			if (GetSymbolExclusiveMode( value[0]) == QRCodeMode.Kanji)
			{
				return QRCodeMode.Kanji;
			}

			valueLength = GetCheckSequenceLenght(6, 7,8 , version);
			bool firstPriority = true; 
			bool secondPriority = false;

			int index;
			QRCodeMode symbolMode;

			#region checking whether it is byte mode.

			// First window (6, 7 or 8 characters): only alphanumeric characters give alphanumeric
			// mode. Byte characters mixed only with alphanumeric ones give byte mode. A digit or
			// kanji stops the scan and clears both flags.
			for (index = 0; index < valueLength && index < value.Length; index ++)
			{
				symbolMode = GetSymbolExclusiveMode(value[index]);
				if (symbolMode != QRCodeMode.AlphanumericMode)
				{
					firstPriority = false;
					if (symbolMode == QRCodeMode.ByteMode)
					{
						secondPriority = true;
						continue;
					}
					else
					{
						firstPriority = false;
						secondPriority = false;
						break;
					}
				}
			}
			if (firstPriority)
			{
				return QRCodeMode.AlphanumericMode;
			}
			if (secondPriority)
			{
				return QRCodeMode.ByteMode;
			}
			#endregion

            #region checking whether it is numeric mode.
            // Second window (4 or 5 characters): byte characters mixed only with digits give byte
            // mode. firstPriority stays true only if every character seen is a digit.
            valueLength = GetCheckSequenceLenght(4, 4,5, version);
            firstPriority = true;
            secondPriority = false;
			for (index = 0; index < valueLength && index < value.Length; index ++)
			{
				symbolMode = GetSymbolExclusiveMode(value[index]);
				if (symbolMode != QRCodeMode.NumericMode)
				{
					firstPriority = false;
					if (symbolMode == QRCodeMode.ByteMode)
					{
						secondPriority = true;
						continue;
					}
					else
					{
						firstPriority = false;
						secondPriority = false;
						break;
					}
				}
			}
			if (secondPriority)
			{
				return QRCodeMode.ByteMode;
			}



			bool thirdPriority = false; 
			// Third window (7, 8 or 9 characters): firstPriority carries over from the second
			// window, so numeric is chosen only if both windows hold digits alone. Digits mixed
			// with alphanumeric characters give alphanumeric mode.
			valueLength = GetCheckSequenceLenght(7, 8, 9, version);
			for (index = 0; index < valueLength && index < value.Length; index ++)
			{
				symbolMode = GetSymbolExclusiveMode(value[index]);
				if (symbolMode != QRCodeMode.NumericMode)
				{
					firstPriority = false;
					if (symbolMode == QRCodeMode.AlphanumericMode)
					{
						thirdPriority = true;
						continue;
					}
					else
					{
						firstPriority = false;
						thirdPriority = false;
						break;
					}
				}
			}

			// For example, "123ABC" at version 1 stops both earlier scans at a digit or letter,
			// then sets thirdPriority here and returns alphanumeric mode.
			if (firstPriority)
			{
				return QRCodeMode.NumericMode;
			}

			if (thirdPriority)
			{
				return QRCodeMode.AlphanumericMode;
			}
            #endregion

            // When no rule matched, the first character's own mode is used.
            return GetSymbolExclusiveMode(value[0]);
		}



        internal static List<OneModeString> SplitMixingSequence( string value, int version)
		{
			// An empty or null string gives no segments, which also keeps SelectInitialMode from
			// reading value[0].
			if (String.IsNullOrEmpty(value))
			{
				return new List<OneModeString>();
			}

			List<OneModeString> mixingList = new List<OneModeString>();

			StringBuilder data = new StringBuilder();

			int stringIndex = 0;

			QRCodeMode mode = SelectInitialMode(value, version);
			// Each pass either appends the current character to the open segment or closes the
			// segment and changes mode without advancing. The next pass then looks at the same
			// character again under the new mode.
			while (stringIndex < value.Length)
			{
				if (mode == QRCodeMode.Kanji)
				{
					// Kanji mode switches to the current character's own mode as soon as that
					// character is not kanji.
					mode = GetSymbolExclusiveMode(value[stringIndex]);

					if (mode != QRCodeMode.Kanji)
					{
						mixingList.Add(new OneModeString(QRCodeMode.Kanji, data.ToString()));
						data = new StringBuilder(String.Empty);
					}
					
					else
					{
						data.Append(value[stringIndex ++ ].ToString());
					}
					
					continue;
				}


				if (mode == QRCodeMode.ByteMode)
				{
					mode = CheckSwitchNeedForByteMode(value, version, stringIndex);
					if (mode != QRCodeMode.ByteMode)
					{
						mixingList.Add(new OneModeString(QRCodeMode.ByteMode, data.ToString()));
						data = new StringBuilder(String.Empty);
					}
					
					else
					{
						data.Append(value[stringIndex++].ToString());
					}

					continue;
				}



				if (mode == QRCodeMode.AlphanumericMode)
				{
					mode = CheckSwitchNeedForAlphanumericMode(value, version, mode, stringIndex);
					if (mode != QRCodeMode.AlphanumericMode)
					{
						mixingList.Add(new OneModeString(QRCodeMode.AlphanumericMode, data.ToString()));
						data = new StringBuilder(String.Empty);
					}
					
					else
					{
						data.Append(value[stringIndex++].ToString());
					}
				
					continue;

				}

				if (mode == QRCodeMode.NumericMode)
				{
					mode = CheckSwitchNeedForNumericMode(value, mode, stringIndex);

					if (mode != QRCodeMode.NumericMode)
					{
						mixingList.Add(new OneModeString(QRCodeMode.NumericMode, data.ToString()));
						data = new StringBuilder(String.Empty);
					}
					
					else
					{
						data.Append(value[stringIndex++].ToString());
					}

					continue; 
				}
			}

			// The last open segment is never closed inside the loop, so it is added here with the
			// final mode.
			mixingList.Add(new OneModeString(mode, data.ToString()));
			return mixingList;
		}


		/// <summary>
		/// Computes one block's error codewords as the remainder of dividing the data polynomial by
		/// the generator polynomial over GF(256), using the log and antilog tables in GFTables.
		/// </summary>
		static List<Codeword> GetErrorCodewords(List<Codeword> blockDataCodeword, ObjectErrorCorrection correction, int bloksCount)
		{
			// Integer division splits the total evenly. For example, 52 error codewords over 2
			// blocks gives 26 per block.
			int k = correction.ErrorCodewords / bloksCount;

			// The array holds the data followed by k zero slots, which receive the remainder.
			int[] generator = new int[k + blockDataCodeword.Count];

			// converts a data byte  into a values array
			for (int i = 0; i < blockDataCodeword.Count; i ++)
			{
				generator[i] = (int)blockDataCodeword[i];
			}

			// Each step removes the current leading coefficient, so one step runs per data
			// codeword.
			for (int j = 0; j < blockDataCodeword.Count; j ++)
			{
				// A zero leading term needs no subtraction and is only shifted out.
				if (generator[0] != 0)
				{
					///  Getting power for the index of the first value from the array.
					int log = GFTables.GetIndexOF( generator[0]);

					// The generator entries are added to the leading term's log as exponents of
					// alpha, so this multiplies the generator by the leading coefficient before
					// XOR-ing it in.
					for (int i = 0; i <= k; i++)
					{
						// generator polynomial power value 
						int polyValue = GeneratorPolynomials.GetPolynomial(k)[i];
						///  Generator polynomial power compared to the alpha
						int polyIndex = polyValue + log;
						// Exponents of alpha repeat with period 255, so the sum is reduced modulo
						// 255 before the antilog lookup.
						polyIndex %= 255;

						/// Operation of addition power 
						generator[i] ^= GFTables.GetAlphaTo(polyIndex);
					}
				}

				// After the XOR the first coefficient is zero, so everything moves one place left
				// and a zero fills the end.
				for (int l = 1; l < generator.Length; l++)
				{
					generator[l - 1] = generator[l];
				}


				generator[generator.Length - 1] = 0;
			}

			List<Codeword> codewordsList = new List<Codeword>();

			// After all steps, the first k entries are the remainder, returned as the
			// error-correction codewords.
			for (int k1 = 0; k1 < k; k1 ++)
			{
				codewordsList.Add(new Codeword(generator[k1]));
			}

			return codewordsList;
		}
	}
}
