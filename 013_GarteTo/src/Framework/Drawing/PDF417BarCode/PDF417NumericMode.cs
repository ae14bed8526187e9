using System;
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.PDF417BarCode
{
    /// <summary>
    /// PDF417 numeric mode logic.
    /// </summary>
    internal class PDF417NumericMode : PDF417Logic
    {
        public PDF417NumericMode()
        { }

        public PDF417NumericMode(string data, int colCount, int rowCount, int errorLevel)
            : base(data, colCount, rowCount, errorLevel)
        { }

        public override PDF417Logic Create(string dataString, int colCount, int rowCount, int errorLevel)
        {
            return new PDF417NumericMode(dataString, colCount, rowCount, errorLevel);
        }

        /// <summary>
        /// Order matters: descriptor, data, filler, then error correction. The error codewords are
        /// computed over everything before them, so they come last.
        /// </summary>
        internal override List<int> GetCodeWords()
        {
            List<int> codeWords = new List<int>();
            codeWords.Add(GetCodeWordDescriptor(AmountCodeWordErrorLevel));
            List<int> dataCodeWords = GetCodeWordsForNumeric(Data);
            codeWords.AddRange(dataCodeWords);

            codeWords.AddRange(GetCodeWordsFiller(dataCodeWords.Count));
            codeWords.AddRange(GetCodeWordsForError(codeWords));
            return codeWords;
        }

        /// <summary>
        /// Разбить исходную строку на подстроки по 44 символа,
        /// для каждой из подстрок сформировать код строку.
        /// Всю последовательность код строк добавить в начало
        /// последовательности с кодом переключения на цифровой режим.
        /// </summary>
        /// <param name="data">Входная строка состоящая из цифр.</param>
        /// <returns>Массив кодов, представляющих входную строку.</returns>
        private List<int> GetCodeWordsForNumeric(string data)
        {
            List<int> codeWords = new List<int>();
            List<int> codeGroup = new List<int>();
            // 902 is the PDF417 latch codeword to numeric compaction.
            codeWords.Add(902);
            // Digits go in groups of 44; only the last group may be shorter.
            for (int i = 0; i < data.Length; i += 44)
            {
                int length = Math.Min(44, data.Length - i);
                codeGroup = GetCodeWordsForGroupDigit(data.Substring(i, length));
                // The base-900 digits come out least significant first, so they are reversed.
                codeGroup.Reverse();
                codeWords.AddRange(codeGroup);
            }

            return codeWords;
        }

        /// <summary>
        /// Сформировать код строку для подстроки,
        /// состоящей из цифр и максимальной длинной 44.
        /// </summary>
        /// <param name="p">Строка состоящая из цифр.</param>
        /// <returns>Код строка длинной не привышающей 15 символов.</returns>
        private List<int> GetCodeWordsForGroupDigit(string p)
        {
            List<int> digits = new List<int>();
            // The leading "1" keeps leading zeros: "007" becomes 1007 = 1*900 + 107, which gives
            // [107, 1]. Input must contain only the characters 0-9.
            foreach (char ch in "1" + p)
                digits.Add(ch - '0');
            List<int> result = new List<int>(15);
            // Long division of the decimal digits by 900. Each pass adds one remainder and stops
            // once the quotient is empty. A "1" plus 44 digits stays below 900^15 (about 2.06e44),
            // so at most 15 codewords.
            while (digits.Count > 0)
            {
                int remainder = 0;
                List<int> quotient = new List<int>();
                foreach (int digit in digits)
                {
                    int current = remainder * 10 + digit;
                    // Leading zeros are left out of the quotient, so the loop ends.
                    if (quotient.Count > 0 || current >= 900)
                        quotient.Add(current / 900);
                    remainder = current % 900;
                }
                result.Add(remainder);
                digits = quotient;
            }
            return result;
        }
        
    }
}
