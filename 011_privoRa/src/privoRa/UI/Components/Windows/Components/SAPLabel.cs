/*
 * Shows a label in the shared font and colour that can be tied to another control. When a link is
 * set, OnPaint draws a white line level with that control's bottom edge after the normal label
 * drawing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SwissAddonFramework.UI.Components.Windows
{
    using Label = System.Windows.Forms.Label;
    public class SAPLabel : Label
    {
        #region Fields
        /// <summary>
        /// Holds the linked control; when it is null no line is drawn. ConnectTo and LinkTo both
        /// write this field.
        /// </summary>
        protected Control linkToControl;
        #endregion

        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPLabel()
        {
            InitializeComponent();
            this.Font = new Font(LayoutFactory.getDefaultFontName(), LayoutFactory.getDefaultFontSize());
            this.ForeColor = LayoutFactory.getDefaultFgColor();
        }

        #endregion
        #region Methods

        /// <summary>
        /// Accepts only a SAPTextBox and sets the same field as LinkTo.
        /// </summary>
        [Obsolete("Use the LinkTo property")]
        public void ConnectTo(SAPTextBox sapTextBox)
        {
            this.linkToControl = sapTextBox;
        }

        public Control LinkTo
        {
            get { return linkToControl; }
            set { this.linkToControl = value; }
        }
        #endregion

        #region Overridden methods
        protected override void OnPaint(PaintEventArgs e)
        {
            // Base drawing runs first, so the line is painted over the label's text and
            // background.
            base.OnPaint(e);
            if (linkToControl != null)
            {
                Brush b = new SolidBrush(Color.White);
                // The line runs from this label's Left to the linked control's Left, at y = linked
                // Top + Height - 1. For example, a linked control at Top 20 with Height 16 gives y
                // = 35.
                e.Graphics.DrawLine(new Pen(b), this.Left, linkToControl.Top + linkToControl.Height - 1, linkToControl.Left, linkToControl.Top + linkToControl.Height - 1);
            }
        }
        #endregion

        #region Methods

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
    }
}
