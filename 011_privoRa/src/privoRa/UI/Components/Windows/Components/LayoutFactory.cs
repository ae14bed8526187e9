/*
 * Supplies the shared look of the custom controls: each static getter returns a fixed colour,
 * font, size or style. The control constructors and their paint and focus handlers call these
 * getters instead of holding their own values, so changing a value here restyles every control
 * that reads it. Colours are built from red, green and blue components with full opacity.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SwissAddonFramework.UI.Components.Windows
{
    public class LayoutFactory
    {
        #region Field definitions

        public static Color getDefaultFgColor()
        {
            return Color.FromArgb(74, 77, 74);
        }

        public static Color getDefaultBgColor()
        {
            return Color.FromArgb(222, 223, 206);
        }

        public static string getDefaultFontName()
        {
            return "Tahoma";
        }

        /// <summary>
        /// Size for the default font; the controls pass it to the Font(string, float) constructor,
        /// which reads it in points.
        /// </summary>
        public static float getDefaultFontSize()
        {
            return 8;
        }

        public static Color getDefaultInputFieldFgColor()
        {
            return Color.Black;
        }

        public static Color getDefaultInputFieldBgColor()
        {
            return Color.White;
        }

        public static Color getDefaultInputFieldSelectedBgColor()
        {
            return Color.FromArgb(255, 243, 156);
        }

        /// <summary>
        /// SAPComboBox fills selected or hot-tracked drop-down items with this colour. It has the
        /// same components as the data grid's row selection colour.
        /// </summary>
        public static Color getDefaultInputFieldHooverBgColor()
        {
            return Color.FromArgb(255, 207, 49);
        }

        public static Color getDefaultInputFieldDisabledBgColor()
        {
            return Color.FromArgb(239, 235, 222);
        }

        public static int getDefaultInputFieldHeight()
        {
            return 16;
        }

        public static BorderStyle getDefaultInputFieldBorderStyle()
        {
            return BorderStyle.None;
        }

        public static FlatStyle getDefaultInputFieldFlatStyle()
        {
            return FlatStyle.Flat;
        }

        public static Color getDefaultButtonFgColor()
        {
            return Color.FromArgb(33, 33, 33);
        }

        public static Color getDefaultDataGridRowSelectedBgColor()
        {
            return Color.FromArgb(255, 207, 49);
        }

        public static Color getDefaultLeadLineBgColor()
        {
            return Color.FromArgb(247, 247, 247);
        }

        #endregion
    }
}
