/*
 * Paints a tab strip by hand in place of the system drawing. The background routine copies the
 * parent's background and painting, so the area around the tabs matches the parent. OnPaint then
 * draws every tab, the white frame around the page area and finally a line under the selected tab.
 * Each tab is an outline from GetPath, which is filled, stroked in white and given its caption.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SwissAddonFramework.UI.Components.Windows
{
    using Rectangle = System.Drawing.Rectangle;
    public class SAPTabControl : TabControl
    {
        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPTabControl()
        {
            this.BackColor = LayoutFactory.getDefaultBgColor();
            this.ForeColor = LayoutFactory.getDefaultFgColor();
            this.Font = new Font(LayoutFactory.getDefaultFontName(), LayoutFactory.getDefaultFontSize());
            // UserPaint routes all drawing to OnPaint and OnPaintBackground. With double
            // buffering, the hand-drawn tabs are composed off-screen before they are shown.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.ResizeRedraw = true;
            // Tabs are 15 pixels high. In Normal size mode the width of 0 is not used, and each
            // tab is sized to fit its caption.
            this.ItemSize = new Size(0, 15);
            this.SizeMode = TabSizeMode.Normal;
        }

        #endregion

        #region Overridden methods
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Draws the parent's background and then the parent's own painting into this control's
            // graphics, so the control looks see-through wherever no tab or page is drawn.
            InvokePaintBackground(Parent, pevent);
            InvokePaint(Parent, pevent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The selected-tab line is drawn last so that nothing painted earlier can cover it.
            PaintAllTheTabs(e);
            PaintTheTabPageBorder(e);
            PaintTheSelectedTab(e);
        }
        #endregion

        #region Event handling
        private void PaintAllTheTabs(PaintEventArgs e)
        {
            if (this.TabCount > 0)
            {
                for (int i = 0; i < this.TabCount; i++)
                {
                    this.PaintTab(e, i);
                }
            }
        }

        private void PaintTab(PaintEventArgs e, int index)
        {
            GraphicsPath path = this.GetPath(index);
            this.PaintTabBackground(e.Graphics, index, path);
            this.PaintTabBorder(e.Graphics, index, path);
            this.PaintTabText(e.Graphics, index);
        }
        private void PaintTabBackground(Graphics graph, int index, GraphicsPath path)
        {
            Brush br;
            this.GetTabRect(index);

            // The selected tab uses the same fill colour as LayoutFactory's default background,
            // which SAPTabPage also uses; the other tabs use a different colour.
            if (index == this.SelectedIndex)
            {
               br = new SolidBrush(Color.FromArgb(222, 223, 206));
            }
            else
            {
                 br = new SolidBrush(Color.FromArgb(206, 207, 189));
            }
            graph.FillPath(br, path);
            br.Dispose();
        }

        private void PaintTabBorder(Graphics graph, int index, GraphicsPath path)
        {
           Pen pen;

            if (index == this.SelectedIndex)
            {
                pen = new Pen(Color.White);
            }
            else
            {
              pen = new Pen(Color.White);
            }
                graph.DrawPath(pen, path);
            pen.Dispose();
        }
        private void PaintTabText(Graphics graph, int index)
        {
            Rectangle tabBounds = this.GetTabRect(index);

            // The first tab's caption area starts after its slanted edge. With bounds Left 2,
            // Width 60 and Height 15, it runs from x = 17 and is 45 wide. Later tabs skip only 5
            // pixels.
            RectangleF tabTextArea = new RectangleF(tabBounds.Left + tabBounds.Height, tabBounds.Top, tabBounds.Width - tabBounds.Height, tabBounds.Height);
            if (index > 0)
            {
                tabTextArea = new RectangleF(tabBounds.Left + 5, tabBounds.Top, tabBounds.Width - 5, tabBounds.Height);
            }
            String tabHeader = this.TabPages[index].Text;

            StringFormat sf = new StringFormat();

            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Far;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            SolidBrush sb = new SolidBrush(this.ForeColor);

            graph.DrawString(tabHeader, this.TabPages[index].Font, sb, tabTextArea, sf);
            sb.Dispose();
        }

        private void PaintTheTabPageBorder(PaintEventArgs e)
        {
            if (this.TabCount > 0)
            {
                // The frame goes around the first page's bounds widened by one pixel on each side,
                // so it sits just outside the page area.
                Rectangle borderRect = this.TabPages[0].Bounds;
                borderRect.Inflate(1, 1);
                ControlPaint.DrawBorder(e.Graphics, borderRect, Color.White, ButtonBorderStyle.Solid);
            }
        }

        private void PaintTheSelectedTab(PaintEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and then no line is drawn. The first
            // tab's line starts two pixels in and later tabs' lines start at the tab's left edge.
            // Both stop two pixels short of the right edge.
            switch (this.SelectedIndex)
            {
                case 0:
                    Rectangle r1 = this.GetTabRect(this.SelectedIndex);
                    Int32 rightEdge = r1.Right;
                    // The line is one pixel below the tab rectangle, at the same y where GetPath
                    // ends the tab outlines, and uses the selected-tab fill colour.
                    e.Graphics.DrawLine(new Pen(Color.FromArgb(222, 223, 206)), r1.Left + 2, r1.Bottom + 1, rightEdge - 2, r1.Bottom + 1);
                    break;
                case -1:
                    break;
                default:
                    Rectangle r = this.GetTabRect(this.SelectedIndex);
                    rightEdge = r.Right;
                    e.Graphics.DrawLine(new Pen(Color.FromArgb(222, 223, 206)), r.Left, r.Bottom + 1, rightEdge -2, r.Bottom + 1);
                    break;
            }
        }


        #endregion

        #region Methods
        private GraphicsPath GetPath(int index)
        {
            GraphicsPath path = new GraphicsPath();
            path.Reset();
            Rectangle tabBounds = this.GetTabRect(index);
            // The first tab's outline is open at the bottom. It is a slant from the bottom-left up
            // to Left + Height at the top, then the top edge, then the right edge. FillPath closes
            // the figure back to its start when filling.
            if (index == 0)
            {
                path.AddLine(tabBounds.Left + 1, tabBounds.Bottom + 1, tabBounds.Left + tabBounds.Height, tabBounds.Top + 2);
                path.AddLine(tabBounds.Left + tabBounds.Height + 4, tabBounds.Top, tabBounds.Right - 3, tabBounds.Top);
                path.AddLine(tabBounds.Right - 1, tabBounds.Top + 2, tabBounds.Right - 1, tabBounds.Bottom + 1);
            }
            else
            {
                // Other tabs get a short bevel at the top-left, the top edge, the right edge and a
                // bottom edge. The selected tab starts one pixel further right and one pixel
                // higher than the others.
                if (index == this.SelectedIndex)
                {
                    path.AddLine(tabBounds.Left + 1, tabBounds.Top + 5, tabBounds.Left + 4, tabBounds.Top + 2);
                    path.AddLine(tabBounds.Left + 8, tabBounds.Top, tabBounds.Right - 3, tabBounds.Top);
                    path.AddLine(tabBounds.Right - 1, tabBounds.Top + 2, tabBounds.Right - 1, tabBounds.Bottom + 1);
                    path.AddLine(tabBounds.Right - 1, tabBounds.Bottom + 1, tabBounds.Left + 1, tabBounds.Bottom + 1);

                }
                else
                {
                    path.AddLine(tabBounds.Left, tabBounds.Top + 6, tabBounds.Left + 4, tabBounds.Top + 2);
                    path.AddLine(tabBounds.Left + 8, tabBounds.Top, tabBounds.Right - 3, tabBounds.Top);
                    path.AddLine(tabBounds.Right - 1, tabBounds.Top + 2, tabBounds.Right - 1, tabBounds.Bottom + 1);
                    path.AddLine(tabBounds.Right - 1, tabBounds.Bottom + 1, tabBounds.Left, tabBounds.Bottom + 1);
                }
            }
            return path;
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
    }
}
