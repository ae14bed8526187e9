/*
 * Renders a SymbolBitsImage row by row onto a Graphics surface. Draw moves down one module height
 * per row and passes each code word in the row to DrawCodeWordsBitsImage, which lays out that
 * word's runs from left to right. The x position is passed by ref, so each code word in a row
 * starts where the previous one ended.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GarteTo.Framework.Drawing.PDF417BarCode
{
    internal class Painter
    {
        private SymbolBitsImage symbol;
        public SymbolBitsImage Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        #region Constructor

        public Painter()
        {
        }


        #endregion Constructor

        #region Draw

        public void Draw(Graphics grfx, Color barColor, Module module, float x0, float y0, float width, float height)
        {
            // Nothing is drawn when no symbol is set or the symbol has no rows.
            if ((Symbol == null) || (Symbol.RowCount == 0))
                return;

            float x = x0;
            float y = y0;

            for (int i = 0; i < Symbol.RowCount; i++)
            {
                // Each row starts again at the left edge x0.
                x = x0;
                for (int j = 0; j < Symbol.Strings(i).Count; j++)
                {
                    DrawCodeWordsBitsImage(grfx, barColor, module, Symbol.Strings(i)[j], ref x, y);
                }
                y += module.Height;
            }
        }

        private void DrawCodeWordsBitsImage(Graphics grfx, Color barColor, Module module, BitsImageCodeWord codeWordBitsImage, ref float x, float y)
        {
            // Runs alternate starting with a bar: even indexes use barColor and odd indexes use
            // white.
            bool first = true;

            for (int i = 0; i < codeWordBitsImage.Length; i++)
            {
                Module.Draw(grfx, module, x, y, first ? barColor : Color.White, codeWordBitsImage[i]);

                // Each entry is a run length in modules, so a value of 3 moves x forward by three
                // module widths.
                x += module.Width * codeWordBitsImage[i];

                first = !first;
            }
        }


        #endregion Draw

    }
}
