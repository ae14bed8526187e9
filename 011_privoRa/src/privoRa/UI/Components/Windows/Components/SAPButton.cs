/*
 * Draws a flat button entirely by hand: OnPaint replaces the base drawing with a vertical
 * gradient, a one-pixel border, centred text and an optional centred image. A mouse-down and
 * mouse-up pair toggles a private pressed flag. OnPaint reads that flag to swap the gradient ends
 * and to shift the content one pixel down and right.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SwissAddonFramework.UI.Components.Windows
{
    using Rectangle = System.Drawing.Rectangle;
    using Button = System.Windows.Forms.Button;
    public class SAPButton : Button
    {
        #region Fields

        /// <summary>
        /// True between MouseDown and MouseUp; only OnPaint reads it.
        /// </summary>
        private Boolean isClicked;
        #endregion


        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPButton()
        {
            InitializeComponent();
            this.ForeColor = LayoutFactory.getDefaultFgColor();
            this.Font = new Font(LayoutFactory.getDefaultFontName(), LayoutFactory.getDefaultFontSize());
            this.FlatStyle = FlatStyle.Flat;
            this.Width = 80;
            this.Height = 20;
            // MouseDown only sets the flag. MouseUp clears it and calls Refresh, so the released
            // look returns at once.
            this.MouseDown += new MouseEventHandler(SAPButton_MouseDown);
            this.MouseUp += new MouseEventHandler(SAPButton_MouseUp);
        }

        /// <summary>
        /// Chains to the parameterless constructor, so styling and the mouse handlers are in place
        /// before the control joins the container.
        /// </summary>
        public SAPButton(IContainer container)
            : this()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
        }

        #endregion

        #region Overridden methods
        protected override void OnPaint(PaintEventArgs pe)
        {
            Color c1, c2;
            // While pressed, the two gradient ends are swapped, so the top and bottom colours
            // trade places.
            if (this.isClicked)
            {
                c1 = Color.FromArgb(166, 169, 152);
                c2 = Color.FromArgb(246, 247, 231);
            }
            else
            {
                c1 = Color.FromArgb(246, 247, 231);
                c2 = Color.FromArgb(166, 169, 152);
            }
            LinearGradientBrush b1 =
            new LinearGradientBrush(
                new RectangleF(
                    0, 0, this.Width, this.Height
                ), c1, c2, LinearGradientMode.Vertical
            );
            pe.Graphics.FillRectangle(b1, new RectangleF(0, 0, Width, Height));
            Brush b2;
            // The border is black while the button has focus and a muted colour otherwise.
            if (this.Focused)
            {
                b2 = new SolidBrush(Color.Black);
            }
            else
            {
                b2 = new SolidBrush(Color.FromArgb(142, 143, 127));
            }
            Int32 offset = 0;
            if (this.isClicked)
            {
                offset = 1;
            }
            // Width - 1 and Height - 1 keep the outline inside the client area. A one-pixel pen
            // drawn at the full size would put the right and bottom edges just outside it.
            pe.Graphics.DrawRectangle(new Pen(b2), new Rectangle(0, 0, this.Width - 1, this.Height - 1));
            SizeF size = pe.Graphics.MeasureString(Text, Font);
            // Centres the measured text and adds the press offset. For example, with an 80 pixel
            // wide client and text measuring 30, x is (80 - 30) / 2 = 25, or 26 while pressed.
            pe.Graphics.DrawString(Text, Font, new SolidBrush(LayoutFactory.getDefaultButtonFgColor()), (this.ClientSize.Width - size.Width) / 2 + offset, (this.ClientSize.Height - size.Height) / 2 + offset);
            if (this.Image != null)
            {
                Int32 w, h;
                w = this.Image.Size.Width;
                h = this.Image.Size.Height;
                // The image is centred the same way at its own size and drawn after the text, so
                // it lies over it.
                pe.Graphics.DrawImage(this.Image, (int)(this.ClientSize.Width - w) / 2 + offset, (this.ClientSize.Height - h) / 2 + offset, (int)w, (int)h);
            }
        }
        #endregion

        #region Event handling
        private void SAPButton_MouseDown(object sender, MouseEventArgs e)
        {
            this.isClicked = true;
        }

        private void SAPButton_MouseUp(object sender, MouseEventArgs e)
        {
            this.isClicked = false;
            this.Refresh();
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
