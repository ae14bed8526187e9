/*
 * Makes a combo box that by default only lets the user pick items. While ReadOnly is true,
 * keystrokes are swallowed and only the Up and Down arrows keep working, so no text can be typed.
 * Items are owner-drawn with the shared colours, and the background switches to the highlight
 * colour on focus and back when focus is lost.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;

namespace SwissAddonFramework.UI.Components.Windows
{
    using Rectangle = System.Drawing.Rectangle;
    using ComboBox = System.Windows.Forms.ComboBox;
    public class SAPComboBox : ComboBox
    {
        #region Fields
        /// <summary>
        /// Set to true by the constructor; the key overrides read it on every keystroke.
        /// </summary>
        private Boolean readOnly;

        public Boolean ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }
        #endregion

        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPComboBox()
        {
            InitializeComponent();
            this.Font = new Font(LayoutFactory.getDefaultFontName(), LayoutFactory.getDefaultFontSize());
            this.ForeColor = LayoutFactory.getDefaultInputFieldFgColor();
            this.BackColor = LayoutFactory.getDefaultInputFieldBgColor();
            this.EnabledChanged += new EventHandler(SAPTextBox_EnabledChanged);
            this.FlatStyle = LayoutFactory.getDefaultInputFieldFlatStyle();
            this.Height = LayoutFactory.getDefaultInputFieldHeight();
            this.ReadOnly = true;
            // Owner-draw with a fixed item height makes the control call OnDrawItem for each item.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Restores the normal background whether the control is being enabled or disabled.
        /// </summary>
        private void SAPTextBox_EnabledChanged(object sender, EventArgs e)
        {
            this.BackColor = LayoutFactory.getDefaultInputFieldBgColor();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (readOnly)
            {
                // Every key except Up and Down is marked handled before the base method raises
                // KeyDown. The arrows stay unmarked so they can still move the selection.
                if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)
                {
                    e.Handled = true;
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (readOnly)
            {
                // Marks every character as handled, so nothing typed reaches the text.
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
        #endregion

        #region Methods
        protected override void OnGotFocus(EventArgs e)
        {
            this.BackColor = LayoutFactory.getDefaultInputFieldSelectedBgColor();
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            this.BackColor = LayoutFactory.getDefaultInputFieldBgColor();
            base.OnLostFocus(e);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion


        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle rc = e.Bounds;
            // An item counts as highlighted when its state has either the Selected or the HotLight
            // flag; both cases get the hover colour.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected || (e.State & DrawItemState.HotLight) == DrawItemState.HotLight)
            {
                e.Graphics.FillRectangle(new SolidBrush(LayoutFactory.getDefaultInputFieldHooverBgColor()), rc);
            }
            else
            {
                e.Graphics.FillRectangle(new SolidBrush(LayoutFactory.getDefaultInputFieldBgColor()), rc);
            }

            // Index is -1 when the area being drawn has no item, so only the background is painted
            // then.
            if (e.Index >= 0)
            {
                e.Graphics.DrawString(this.Items[e.Index].ToString(), e.Font, new SolidBrush(LayoutFactory.getDefaultInputFieldFgColor()), e.Bounds);
            }
            base.OnDrawItem(e);
        }


        #endregion
    }
}
