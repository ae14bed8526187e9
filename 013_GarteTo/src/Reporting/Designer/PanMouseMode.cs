/*
 * Scrolls the report view while the left button is dragged, switching between the pan and
 * pressed-pan cursors.
 */
using System.Windows.Forms;
using GarteTo.Reporting.View;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer
{
    internal class PanMouseMode : DesignerMouseMode
    {
        int dragStartX = 0;
        int dragStartY = 0;

        public PanMouseMode()
        {
            cursor = ReportCursors.Pan;
        }

        public override void MouseDown(MouseModeArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.dragStartX = e.X;
                this.dragStartY = e.Y;
                cursor = ReportCursors.PanPressed;
            }
        }

        public override void MouseMove(MouseModeArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Pans by the change since the last event and then makes the current point the new
                // base, so each move pans only by its own step. Example: moving from (100,50) to
                // (104,47) pans by (4,-3).
                ViewController.PanView(e.X - this.dragStartX, e.Y - this.dragStartY);
                this.dragStartX = e.X;
                this.dragStartY = e.Y;
            }
        }

        public override void MouseUp(MouseModeArgs e)
        {
            if (e.Button == MouseButtons.Left)
                cursor = ReportCursors.Pan;
        }

        public override void OnPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// The copy shares the designer but starts with its own zero drag point.
        /// </summary>
        public override DesignerMouseMode Clone()
        {
            PanMouseMode mode = new PanMouseMode();
            mode.Designer = this.Designer;
            return mode;
        }
    }
}
