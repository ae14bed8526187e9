/*
 * Stores a symbol as rows of BitsImageCodeWord lists, kept in the order they are added.
 */
using System.Collections.Generic;

namespace GarteTo.Framework.Drawing.PDF417BarCode
{
    class SymbolBitsImage
    {
        private List<List<BitsImageCodeWord>> image;

        public SymbolBitsImage()
        {
            image = new List<List<BitsImageCodeWord>>();
        }

        public void AddStringbitsImage(List<BitsImageCodeWord> str)
        {
            image.Add(str);
        }

        public int RowCount
        {
            get
            {
                return image.Count;
            }
        }

        /// <summary>
        /// Returns the row list itself, not a copy; row must lie between 0 and RowCount - 1.
        /// </summary>
        public List<BitsImageCodeWord> Strings(int row)
        {
            return image[row];
        }
    }
}
