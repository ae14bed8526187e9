/*
 * Designer mouse mode that shows the zoom-in cursor and zooms the view in around the point where
 * the left button is released, while ignoring mouse down, mouse move and painting.
 */
using System.Windows.Forms;
using System.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.View;
	
namespace GarteTo.Reporting.Designer {
	class ZoomInMouseMode :DesignerMouseMode{
		public ZoomInMouseMode() {
			this.cursor = ReportCursors.ZoomIn;
		}
		public override void MouseDown(MouseModeArgs e) {
		}
		public override void MouseMove(MouseModeArgs e) {
		}
		/// <summary>
		/// Zooming happens on release, not on press, and only for the left button.
		/// </summary>
		public override void MouseUp(MouseModeArgs e) {
			if (e.Button == MouseButtons.Left) {
				ViewController.ZoomIn(new Point(e.X, e.Y));
			}
		}
		/// <summary>
		/// The clone shares the same Designer, so it acts on the same view.
		/// </summary>
		public override DesignerMouseMode Clone() {
			ZoomInMouseMode mode = new ZoomInMouseMode();
			mode.Designer = this.Designer;
			return mode;
		}
		public override void OnPaint(PaintEventArgs e) {
		}
	
	}

}
