/*
 * Styles a borderless text box with the shared input colours and keeps its background in step with
 * both the enabled state and focus. It selects all text when focus arrives. When
 * SupportChooseFromList is on and the box is empty, it claims the Tab key as input, so Tab reaches
 * the box's key events instead of moving focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SwissAddonFramework.UI.Components.Windows
{
    public class SAPTextBox : TextBox
    {
        #region Fields
        private Boolean supportChooseFromList;

        public bool SupportChooseFromList
        {
            get { return supportChooseFromList; }
            set { supportChooseFromList = value; }
        }
        #endregion

        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPTextBox()
        {
            InitializeComponent();
            this.Font = new Font(LayoutFactory.getDefaultFontName(), LayoutFactory.getDefaultFontSize());
            this.ForeColor = LayoutFactory.getDefaultInputFieldFgColor();
            // Enabled is checked once here; the EnabledChanged handler keeps the colour right
            // after later changes.
            if (Enabled)
                this.BackColor = LayoutFactory.getDefaultInputFieldBgColor();
            else
                this.BackColor = LayoutFactory.getDefaultInputFieldDisabledBgColor();

            this.EnabledChanged += new EventHandler(SAPTextBox_EnabledChanged);
            this.Height = LayoutFactory.getDefaultInputFieldHeight();
            this.BorderStyle = LayoutFactory.getDefaultInputFieldBorderStyle();
            // A width of 137 matches the text box size used inside SAPInput.
            this.Width = 137;
        }
        #endregion

        #region Event handling
        private void SAPTextBox_EnabledChanged(object sender, EventArgs e)
        {
            if (Enabled)
                this.BackColor = LayoutFactory.getDefaultInputFieldBgColor();
            else
                this.BackColor = LayoutFactory.getDefaultInputFieldDisabledBgColor();
        }

        #endregion

        #region Methods
        protected override void OnGotFocus(EventArgs e)
        {
            this.BackColor = LayoutFactory.getDefaultInputFieldSelectedBgColor();
            // Selects Text.Length characters from index 0, which is the whole text, so typing
            // replaces the old value.
            this.Select(0, Text.Length);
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
        #endregion

        protected override bool IsInputKey(Keys keyData)
        {
            // Tab counts as input only when SupportChooseFromList is on and the text is null or
            // empty. For example, an empty box returns true for Tab, while a box holding "abc", or
            // any other key, falls through to the base rules.
            if (SupportChooseFromList)
            {
                if (String.IsNullOrEmpty(this.Text))
                {
                    if (keyData == Keys.Tab)
                    {
                        return true;
                    }
                    else
                    {
                        return base.IsInputKey(keyData);
                    }
                }
                else
                {
                    return base.IsInputKey(keyData);
                }
            }
            else
            {
                return base.IsInputKey(keyData);
            }
        }
    }
}
