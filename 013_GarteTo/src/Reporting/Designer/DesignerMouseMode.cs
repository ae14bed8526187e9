using System.Windows.Forms;
using GarteTo.Reporting.View;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// What the mouse does on the design surface (select and drag, insert, pan, zoom). The
	/// ReportDesigner passes its mouse events and its paint to the current mode.
	/// </summary>
	public abstract class DesignerMouseMode
	{
		protected Cursor cursor = Cursors.Default;
		private ReportDesigner designer;

		public ReportDesigner Designer
		{
			get { return designer; }
			set { designer = value; }
		}

		public Cursor Cursor
		{
			get { return cursor; }
		}

		internal SelectionGroup Selection
		{
			get { return designer.Selection; }
		}

		internal ViewController ViewController
		{
			get { return designer.ViewController; }
		}

		public abstract void MouseDown(MouseModeArgs e);
		public abstract void MouseMove(MouseModeArgs e);
		public abstract void MouseUp(MouseModeArgs e);
		public abstract void OnPaint(PaintEventArgs e);
		public abstract DesignerMouseMode Clone();
	}

	/// <summary>
	/// Inserts one control of the chosen type where the user clicks (or drags a frame), then
	/// goes back to the previous mode.
	/// </summary>
	internal class AddMouseMode : SelectMouseMode
	{
		private System.Type controlType;

		public AddMouseMode(System.Type controlType) : base(controlType)
		{
			this.controlType = controlType;
		}

		public override void MouseDown(MouseModeArgs e)
		{
		}

		public override void MouseMove(MouseModeArgs e)
		{
		}

		public override void MouseUp(MouseModeArgs e)
		{
			if (e.Button == MouseButtons.Left)
				Designer.InsertControl(controlType, new System.Drawing.Point(e.X, e.Y));
			Designer.MouseMode = Designer.PrevMouseMode ?? new SelectMouseMode();
		}

		public override DesignerMouseMode Clone()
		{
			AddMouseMode mode = new AddMouseMode(controlType);
			mode.Designer = Designer;
			return mode;
		}
	}
}
