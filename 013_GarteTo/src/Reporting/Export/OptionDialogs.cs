using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.Reporting.Export
{
	/// <summary>
	/// The options dialog of an export filter: the filter's options in a property grid, with OK
	/// and Cancel. The options are changed in place.
	/// </summary>
	public class DefaultOptionDialog : Form
	{
		private PropertyGrid grid = new PropertyGrid();

		public DefaultOptionDialog(object options)
		{
			Text = "Export options";
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(420, 420);
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			grid.Dock = DockStyle.Fill;
			grid.ToolbarVisible = false;
			grid.SelectedObject = options;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.AutoSize = true;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(grid);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}
}

namespace GarteTo.Reporting.Export.Graph
{
	public class PictureOptionsDialog : DefaultOptionDialog
	{
		public PictureOptionsDialog(BitmapImageExportFilter filter) : base(filter)
		{
		}
	}

	public class JpegOptionsDialog : DefaultOptionDialog
	{
		public JpegOptionsDialog(JpgExportFilter filter) : base(filter)
		{
		}
	}
}

namespace GarteTo.Reporting.Export.Html
{
	public class HtmlOptionsDialog : DefaultOptionDialog
	{
		public HtmlOptionsDialog(HtmlExportFilter filter) : base(filter)
		{
		}
	}
}

namespace GarteTo.Reporting.Export.Rtf
{
	public class RtfOptionsDialog : DefaultOptionDialog
	{
		public RtfOptionsDialog(RtfExportFilter filter) : base(filter)
		{
		}
	}
}

namespace GarteTo.Reporting.Export.Pdf
{
	public class PdfOptionsDialog : DefaultOptionDialog
	{
		public PdfOptionsDialog(PdfExportOptions options) : base(options)
		{
		}
	}
}
