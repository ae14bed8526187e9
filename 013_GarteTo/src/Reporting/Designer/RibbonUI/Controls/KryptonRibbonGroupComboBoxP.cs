/*
 * A ribbon combo box that reports which list item is highlighted while its drop-down is open.
 * Opening the list hooks the inner WinForms ComboBox's DrawItem. Each draw of a selected item
 * raises TrackingIndex with that item's index, unless a key was pressed just before. Closing the
 * list unhooks the handler and raises -1, so listeners can restore their state.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Ribbon;

namespace GarteTo.Reporting.Designer.RibbonUI.Controls
{
    internal class KryptonRibbonGroupComboBoxP : KryptonRibbonGroupComboBox
    {
        #region TrackingIndex
        
        /// <summary>
        /// Set by any key press and cleared by the next selected-item draw, so that one highlight
        /// change caused by the keyboard is not reported.
        /// </summary>
        private bool _isKeyDown;

        /// <summary>
        /// Occurs when the item under the mouse pointer changes while the drop-down list is open.
        /// </summary>
        internal event EventHandler<TrackingIndexEventArgs> TrackingIndex;
        private void OnTrackingIndex(TrackingIndexEventArgs e)
        {
            EventHandler<TrackingIndexEventArgs> handler = TrackingIndex;
            if (handler != null)
                handler(this, e);
            
        }

        public KryptonRibbonGroupComboBoxP()
            : base()
        {
            _isKeyDown = false;

            DropDownClosed += new EventHandler(KryptonRibbonGroupComboBoxP_DropDownClosed);
            KeyDown += new KeyEventHandler(KryptonRibbonGroupComboBoxP_KeyDown);
            DropDown += new EventHandler(KryptonRibbonGroupComboBoxP_DropDown);
        }

        void KryptonRibbonGroupComboBoxP_DropDown(object sender, EventArgs e)
        {
            // Added on each open and removed on close, so handlers do not pile up.
            ComboBox.ComboBox.DrawItem += new DrawItemEventHandler(ComboBox_DrawItem);
        }

        void KryptonRibbonGroupComboBoxP_KeyDown(object sender, KeyEventArgs e)
        {
            _isKeyDown = true;
        }

        void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Only draws of the selected item count; repainting other items is ignored.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                if (!_isKeyDown)
                    OnTrackingIndex(new TrackingIndexEventArgs(e.Index));
                _isKeyDown = false;
            }
        }

        void KryptonRibbonGroupComboBoxP_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox.ComboBox.DrawItem -= new DrawItemEventHandler(ComboBox_DrawItem);
            // -1 signals that no item is tracked any more.
            OnTrackingIndex(new TrackingIndexEventArgs(-1));
        }

        #endregion
    }

    /// <summary>
    /// Carries the tracked item index, which is -1 after the list closes.
    /// </summary>
    internal class TrackingIndexEventArgs : EventArgs
    {
        private int _index;
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public TrackingIndexEventArgs(int index)
        {
            _index = index;
        }
    }
}
