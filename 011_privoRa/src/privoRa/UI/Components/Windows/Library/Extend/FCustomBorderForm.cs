using System.Drawing;
using System.Windows.Forms;
using privoRa.UI.Components.Windows.Library.Graphic;

namespace privoRa.UI.Components.Windows.Library.Extend
{
    /// <summary>
    /// A form that draws its own border and title bar from the appearance its subclass builds
    /// (CreateBorderAppearance), while EnableNonClientAreaPaint is on.
    /// </summary>
    public class FCustomBorderForm : Form
    {
        private CCustomBorderAppearance appearance;

        public FCustomBorderForm()
        {
            EnableNonClientAreaPaint = true;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public bool EnableNonClientAreaPaint { get; set; }

        protected virtual CCustomBorderAppearance CreateBorderAppearance
        {
            get { return new CCustomBorderAppearance(); }
        }

        /// <summary>Builds the appearance again and repaints the whole window.</summary>
        public void InvalidateWindow()
        {
            appearance = null;
            Invalidate(true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!EnableNonClientAreaPaint)
                return;
            if (appearance == null)
                appearance = CreateBorderAppearance;
            Graphics g = e.Graphics;
            Padding b = appearance.BorderSize;
            int title = appearance.TitleBarSize;
            DrawEdge(g, appearance.BorderTop, appearance.BorderTopSizing, new Rectangle(0, 0, Width, title));
            DrawEdge(g, appearance.BorderLeft, appearance.BorderLeftSizing, new Rectangle(0, title, b.Left, Height - title));
            DrawEdge(g, appearance.BorderRight, appearance.BorderRightSizing, new Rectangle(Width - b.Right, title, b.Right, Height - title));
            DrawEdge(g, appearance.BorderBottom, appearance.BorderBottomSizing, new Rectangle(0, Height - b.Bottom, Width, b.Bottom));
            if (appearance.TitleFont != null)
            {
                using (Brush brush = new SolidBrush(appearance.TitleColor))
                    g.DrawString(Text, appearance.TitleFont, brush, b.Left + appearance.ButtonSize.Width + appearance.ButtonSpacing, 4);
            }
            Image close = Enabled ? appearance.CloseButton.ImageNormal : appearance.CloseButton.ImageDisabled;
            if (close != null)
                g.DrawImage(close, Width - appearance.ButtonPadding - appearance.ButtonSize.Width, (title - appearance.ButtonSize.Height) / 2, appearance.ButtonSize.Width, appearance.ButtonSize.Height);
        }

        private static void DrawEdge(Graphics g, Image image, SizingType sizing, Rectangle r)
        {
            if (image == null || r.Width <= 0 || r.Height <= 0)
                return;
            if (sizing == SizingType.Stretch)
            {
                g.DrawImage(image, r);
                return;
            }
            using (TextureBrush brush = new TextureBrush(image))
                g.FillRectangle(brush, r);
        }
    }
}
