using System;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Components.Internal
{
	/// <summary>
	/// Shows the progress of a rendering and lets the user cancel it. Started with StartRender,
	/// it renders on the engine's worker thread once it is shown.
	/// </summary>
	internal class RenderProgressForm : Form
	{
		private Label stateLabel = new Label();
		private Label subStateLabel = new Label();
		private Button cancelButton = new Button();
		private RenderEngine engine;
		private Document template;

		public event EventHandler CancelClick;

		public RenderProgressForm()
		{
			Text = "Report Sharp-Shooter";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ControlBox = false;
			ShowInTaskbar = false;
			Size = new Size(360, 140);
			stateLabel.SetBounds(12, 12, 330, 20);
			subStateLabel.SetBounds(12, 36, 330, 20);
			cancelButton.Text = "Cancel";
			cancelButton.SetBounds(140, 66, 80, 26);
			cancelButton.Click += delegate
			{
				if (CancelClick != null)
					CancelClick(this, EventArgs.Empty);
			};
			Controls.Add(stateLabel);
			Controls.Add(subStateLabel);
			Controls.Add(cancelButton);
		}

		public void StartRender(RenderEngine engine, Document template)
		{
			this.engine = engine;
			this.template = template;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (engine != null)
			{
				RenderEngine toStart = engine;
				engine = null;
				toStart.StartRender(template);
			}
		}

		public void UpdateProgress(string state, string subState)
		{
			stateLabel.Text = state;
			subStateLabel.Text = subState;
		}
	}
}
