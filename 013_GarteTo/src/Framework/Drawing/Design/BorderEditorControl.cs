using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// The border editor of the designer's tool strip drop-down: the properties of a copy of the
	/// border, handed back through Border.
	/// </summary>
	public class BorderEditorControl : UserControl
	{
		private PropertyGrid grid = new PropertyGrid();
		private Border border = new Border();

		public BorderEditorControl()
		{
			Size = new Size(260, 300);
			grid.Dock = DockStyle.Fill;
			grid.ToolbarVisible = false;
			grid.SelectedObject = border;
			Controls.Add(grid);
		}

		public Border Border
		{
			get { return border; }
			set
			{
				border = value == null ? new Border() : (Border)value.Clone();
				grid.SelectedObject = border;
			}
		}
	}
}
