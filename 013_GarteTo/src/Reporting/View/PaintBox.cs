/*
 * Focusable control that is painted by user code and double-buffered, repaints on resize and
 * claims every key as an input key.
 */
#region using directives

using System.Windows.Forms;

#endregion

namespace GarteTo.Reporting.View
{
    #region PaintBox

    internal class PaintBox : Control
    {
        #region Constructors

        public PaintBox()
        {
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returning true for every key, Tab and arrows included, keeps them from being consumed
        /// for focus navigation.
        /// </summary>
        protected override bool IsInputKey(Keys key)
        {
            // направляем все события к контролу
            return true;
        }

        #endregion
    }

    #endregion
}
