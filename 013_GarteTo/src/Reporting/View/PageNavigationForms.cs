using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.Reporting.View
{
	/// <summary>
	/// The page number box of the viewer's status bar drop-down: 1-based, up to Maximum.
	/// </summary>
	public class PageNumberControl : UserControl
	{
		private NumericUpDown number = new NumericUpDown();

		public PageNumberControl()
		{
			Size = new Size(90, 24);
			number.Minimum = 1;
			number.Dock = DockStyle.Fill;
			Controls.Add(number);
		}

		public int Maximum
		{
			get { return (int)number.Maximum; }
			set { number.Maximum = Math.Max(1, value); }
		}

		public int PageNumber
		{
			get { return (int)number.Value; }
			set { number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, value)); }
		}
	}

	/// <summary>
	/// The "go to page" dialog. PageNumber is the 0-based index the user chose; the box shows it
	/// 1-based.
	/// </summary>
	internal class PageNumberForm : Form
	{
		private NumericUpDown number = new NumericUpDown();
		private Label label = new Label();

		public PageNumberForm()
		{
			Text = "Go to page";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(240, 80);
			label.SetBounds(10, 12, 120, 20);
			number.SetBounds(130, 10, 100, 22);
			number.Minimum = 1;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(70, 45, 75, 25);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(155, 45, 75, 25);
			Controls.Add(label);
			Controls.Add(number);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public void SetParams(int pageIndex, int pageCount)
		{
			number.Maximum = Math.Max(1, pageCount);
			number.Value = Math.Max(1, Math.Min(pageCount, pageIndex + 1));
			label.Text = "Page (1-" + pageCount + "):";
		}

		public int PageNumber
		{
			get { return (int)number.Value - 1; }
		}
	}

	/// <summary>
	/// The custom zoom dialog: ZoomScale 1 is 100 percent.
	/// </summary>
	internal class ZoomForm : Form
	{
		private NumericUpDown percent = new NumericUpDown();

		public ZoomForm()
		{
			Text = "Zoom";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(240, 80);
			Label label = new Label();
			label.Text = "Zoom, %:";
			label.SetBounds(10, 12, 110, 20);
			percent.SetBounds(130, 10, 100, 22);
			percent.Minimum = 1;
			percent.Maximum = 2000;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(70, 45, 75, 25);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(155, 45, 75, 25);
			Controls.Add(label);
			Controls.Add(percent);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The zoom shown and chosen, as the designer's Zoom (its Scale is ZoomScale).
		/// </summary>
		public Zoom Zoom
		{
			get { return new Zoom(ZoomScale); }
			set { ZoomScale = value.Scale; }
		}

		public double ZoomScale
		{
			get { return (double)percent.Value / 100.0; }
			set { percent.Value = (decimal)Math.Max(1, Math.Min(2000, Math.Round(value * 100))); }
		}
	}
}
