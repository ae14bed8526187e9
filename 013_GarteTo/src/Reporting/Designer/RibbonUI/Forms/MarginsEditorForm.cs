using System.Drawing;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;

namespace GarteTo.Reporting.Designer.RibbonUI.Forms
{
	/// <summary>
	/// The margins dialog of the ribbon: the framework's margins editor with OK and Cancel. The
	/// values are edited in Unit and kept in the internal unit.
	/// </summary>
	internal class MarginsEditorForm : Form
	{
		private MarginsEditorControl editor = new MarginsEditorControl();

		public MarginsEditorForm()
		{
			Text = "Margins";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			editor.Location = new Point(8, 8);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			ClientSize = new Size(editor.Width + 16, editor.Height + 50);
			ok.SetBounds(ClientSize.Width - 170, editor.Bottom + 12, 75, 25);
			cancel.SetBounds(ClientSize.Width - 85, editor.Bottom + 12, 75, 25);
			Controls.Add(editor);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public Unit Unit
		{
			get { return editor.Unit; }
			set { editor.Unit = value; }
		}

		public Margins Margins
		{
			get { return editor.Margins; }
			set { editor.Margins = value; }
		}
	}
}
