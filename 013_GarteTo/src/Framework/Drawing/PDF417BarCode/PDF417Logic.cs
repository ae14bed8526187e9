using System;
using System.Collections.Generic;
using System.Drawing;

namespace GarteTo.Framework.Drawing.PDF417BarCode
{
    /// <summary>
    /// Sub-modes of PDF417 text compaction; a character may belong to several.
    /// </summary>
    [Flags]
    internal enum TextCompactionMode
    {
        Alpha = 1,
        Lower = 2,
        Mixed = 4,
        Punctuation = 8,
        AlphaOrLower = Alpha | Lower,
        AlphaOrMixed = Alpha | Mixed,
        AlphaOrLowerOrMixed = Alpha | Lower | Mixed,
        MixedOrPunctuation = Mixed | Punctuation
    }

    /// <summary>
    /// The latch and shift values of text compaction.
    /// </summary>
    internal enum EscapeChars
    {
        LLChar,
        MLChar,
        PSChar,
        ASChar,
        PLChar,
        ALMixedChar,
        ALPunctChar
    }

    /// <summary>
    /// Bar and space widths (in modules) of one codeword, first a bar.
    /// </summary>
    internal class BitsImageCodeWord
    {
        private int[] widths;

        public BitsImageCodeWord(params int[] widths)
        {
            this.widths = widths;
        }

        public int Length
        {
            get { return widths.Length; }
        }

        public int this[int index]
        {
            get { return widths[index]; }
        }
    }

    /// <summary>
    /// Size of one module (the narrowest bar) of the symbol.
    /// </summary>
    internal class Module
    {
        private float width;
        private float height;

        public Module(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float Width { get { return width; } }

        public float Height { get { return height; } }

        /// <summary>
        /// Paints an element count modules wide at (x, y) in the colour.
        /// </summary>
        public static void Draw(Graphics grfx, Module module, float x, float y, Color color, int count)
        {
            using(SolidBrush brush = new SolidBrush(color))
                grfx.FillRectangle(brush, x, y, module.Width * count, module.Height);
        }
    }

    /// <summary>
    /// Encodes data into PDF417 codewords: the modes give the data codewords; this class adds
    /// the length descriptor, the padding, the Reed-Solomon error correction over GF(929) and
    /// lays the codewords into rows with their row indicators.
    /// </summary>
    internal abstract class PDF417Logic
    {
        private const int Modulus = 929;
        private const int MaxColumns = 30;
        private const int MinRows = 3;
        private const int MaxRows = 90;
        private const int PadCodeWord = 900;

        private string data;
        private int colCount;
        private int rowCount;
        private int errorLevel;

        protected PDF417Logic()
        {
        }

        /// <summary>
        /// A row or column count of 0 is chosen to fit the data.
        /// </summary>
        protected PDF417Logic(string data, int colCount, int rowCount, int errorLevel)
        {
            if(data == null)
                throw ExceptionBuilder.ArgumentNull("data");
            if(errorLevel < 0 || errorLevel > 8)
                throw ExceptionBuilder.ArgumentOutOfSpecificRange("errorLevel", 0, 8);
            this.data = data;
            this.colCount = colCount;
            this.rowCount = rowCount;
            this.errorLevel = errorLevel;
        }

        public abstract PDF417Logic Create(string data, int colCount, int rowCount, int errorLevel);

        internal abstract List<int> GetCodeWords();

        public string Data { get { return data; } }

        public int ColCount { get { return colCount; } }

        public int RowCount { get { return rowCount; } }

        public int ErrorLevel { get { return errorLevel; } }

        /// <summary>
        /// Number of error-correction codewords: 2^(level+1).
        /// </summary>
        public int AmountCodeWordErrorLevel
        {
            get { return 2 << errorLevel; }
        }

        /// <summary>
        /// Fixes the row and column counts for the given number of data codewords (without the
        /// descriptor) and error codewords.
        /// </summary>
        private void FitSize(int dataCount, int errorCount)
        {
            int needed = dataCount + 1 + errorCount;
            if(colCount <= 0 && rowCount <= 0)
                colCount = Math.Max(1, Math.Min(MaxColumns, (int)Math.Ceiling(Math.Sqrt(needed / 3.0))));
            if(colCount <= 0)
                colCount = Math.Min(MaxColumns, Math.Max(1, (needed + rowCount - 1) / rowCount));
            if(rowCount <= 0 || rowCount * colCount < needed)
                rowCount = Math.Max(MinRows, (needed + colCount - 1) / colCount);
            if(rowCount > MaxRows || rowCount * colCount > 928)
                throw ExceptionBuilder.GetDataCodewordsException();
        }

        /// <summary>
        /// The symbol length descriptor: the count of codewords before the error correction,
        /// itself included. It is known once the data is padded, so this gives a place holder
        /// that GetCodeWordsForError fills in.
        /// </summary>
        protected int GetCodeWordDescriptor(int errorCount)
        {
            return 0;
        }

        /// <summary>
        /// Fixes the size for the data codewords (without the descriptor) and gives the pad
        /// codewords (900) that fill the symbol up to the error correction.
        /// </summary>
        protected List<int> GetCodeWordsFiller(int dataCount)
        {
            FitSize(dataCount, AmountCodeWordErrorLevel);
            List<int> result = new List<int>();
            int count = rowCount * colCount - AmountCodeWordErrorLevel - 1 - dataCount;
            for(int i = 0; i < count; i++)
                result.Add(PadCodeWord);
            return result;
        }

        /// <summary>
        /// Sets the length descriptor (the first codeword) and gives the Reed-Solomon
        /// error-correction codewords over GF(929), generator roots 3^1..3^k.
        /// </summary>
        protected List<int> GetCodeWordsForError(List<int> codeWords)
        {
            int k = AmountCodeWordErrorLevel;
            codeWords[0] = codeWords.Count;
            int[] generator = GetGenerator(k);
            int[] ec = new int[k];
            foreach(int codeWord in codeWords)
            {
                int t = (codeWord + ec[k - 1]) % Modulus;
                for(int j = k - 1; j > 0; j--)
                    ec[j] = (ec[j - 1] + Modulus - (t * generator[j]) % Modulus) % Modulus;
                ec[0] = (Modulus - (t * generator[0]) % Modulus) % Modulus;
            }
            List<int> result = new List<int>(k);
            for(int j = k - 1; j >= 0; j--)
                result.Add(ec[j] == 0 ? 0 : Modulus - ec[j]);
            return result;
        }

        /// <summary>
        /// Coefficients a0..a(k-1) of the generator (x - 3)(x - 3^2)...(x - 3^k) mod 929.
        /// </summary>
        private static int[] GetGenerator(int k)
        {
            int[] coefficients = new int[k + 1];
            coefficients[0] = 1;
            int power = 1;
            for(int i = 1; i <= k; i++)
            {
                power = power * 3 % Modulus;
                for(int j = i; j >= 0; j--)
                {
                    int lower = j > 0 ? coefficients[j - 1] : 0;
                    coefficients[j] = (lower + Modulus - (coefficients[j] * power) % Modulus) % Modulus;
                }
            }
            int[] result = new int[k];
            Array.Copy(coefficients, result, k);
            return result;
        }

        /// <summary>
        /// The codewords laid into rows: left row indicator, the row's data columns, right row
        /// indicator.
        /// </summary>
        public int[][] GetCodeWordMatrix()
        {
            List<int> codeWords = GetCodeWords();
            int[][] rows = new int[rowCount][];
            for(int r = 0; r < rowCount; r++)
            {
                int[] row = new int[colCount + 2];
                int group = 30 * (r / 3);
                int rowsPart = (rowCount - 1) / 3;
                int levelPart = errorLevel * 3 + (rowCount - 1) % 3;
                switch(r % 3)
                {
                    case 0: row[0] = group + rowsPart; row[colCount + 1] = group + colCount - 1; break;
                    case 1: row[0] = group + levelPart; row[colCount + 1] = group + rowsPart; break;
                    default: row[0] = group + colCount - 1; row[colCount + 1] = group + levelPart; break;
                }
                for(int c = 0; c < colCount; c++)
                    row[c + 1] = codeWords[r * colCount + c];
                rows[r] = row;
            }
            return rows;
        }

        /// <summary>
        /// The symbol as the Painter draws it: per row the start pattern, the left row indicator, the
        /// data columns, the right row indicator and the stop pattern, each as its bar and space
        /// widths. The bar patterns of the codewords are the PDF417 encoder's of iTextSharp, which
        /// takes these codewords as they are (raw codewords, fixed rows and columns, this error level).
        /// </summary>
        public SymbolBitsImage GetSymbolBitsImage()
        {
            List<int> codeWords = GetCodeWords();
            iTextSharp.text.pdf.BarcodePdf417 encoder = new iTextSharp.text.pdf.BarcodePdf417();
            encoder.Options = iTextSharp.text.pdf.BarcodePdf417.PDF417_USE_RAW_CODEWORDS | iTextSharp.text.pdf.BarcodePdf417.PDF417_FIXED_RECTANGLE | iTextSharp.text.pdf.BarcodePdf417.PDF417_USE_ERROR_LEVEL;
            encoder.ErrorLevel = errorLevel;
            encoder.CodeRows = rowCount;
            encoder.CodeColumns = colCount;
            encoder.LenCodewords = codeWords[0];
            codeWords.CopyTo(0, encoder.Codewords, 0, codeWords[0]);
            encoder.PaintCode();
            byte[] bits = encoder.OutBits;
            // Rows start on a byte; each element is 17 modules, the stop pattern 18.
            int rowBytes = (encoder.BitColumns - 1) / 8 + 1;
            SymbolBitsImage image = new SymbolBitsImage();
            for(int r = 0; r < encoder.CodeRows; r++)
            {
                List<BitsImageCodeWord> row = new List<BitsImageCodeWord>();
                for(int start = 0, end; start < encoder.BitColumns; start = end)
                {
                    end = start + (start + 18 == encoder.BitColumns ? 18 : 17);
                    // Elements alternate bar and space, a bar first: a module like the last element widens it.
                    List<int> widths = new List<int>();
                    for(int i = start; i < end; i++)
                    {
                        bool bar = (bits[r * rowBytes + i / 8] & (0x80 >> (i % 8))) != 0;
                        if(widths.Count % 2 == (bar ? 1 : 0))
                            widths[widths.Count - 1]++;
                        else
                            widths.Add(1);
                    }
                    row.Add(new BitsImageCodeWord(widths.ToArray()));
                }
                image.AddStringbitsImage(row);
            }
            return image;
        }
    }
}
