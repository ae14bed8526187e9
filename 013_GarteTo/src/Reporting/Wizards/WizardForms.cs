using System;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.Wizards
{
	/// <summary>
	/// The dialog of a common wizard: its settings (title, paper, orientation, page numbers,
	/// style sheet, script language) in a property grid, with OK and Cancel.
	/// </summary>
	internal class CommonWizardForm : Form
	{
		protected readonly TabControl pages = new TabControl();
		private readonly PropertyGrid settingsGrid = new PropertyGrid();
		protected readonly IReportDesignerService rds;

		public CommonWizardForm(CommonWizard wizard, IReportDesignerService rds)
		{
			this.rds = rds;
			Text = WizardNameAttribute.GetWizardName(wizard.GetType());
			ClientSize = new Size(640, 480);
			StartPosition = FormStartPosition.CenterParent;
			settingsGrid.Dock = DockStyle.Fill;
			settingsGrid.SelectedObject = wizard;
			TabPage settingsPage = new TabPage("Settings");
			settingsPage.Controls.Add(settingsGrid);
			pages.Dock = DockStyle.Fill;
			pages.TabPages.Add(settingsPage);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Click += delegate { OnAccept(); };
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.AutoSize = true;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(pages);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Writes what the pages edit back into the wizard when the user confirms.
		/// </summary>
		protected virtual void OnAccept()
		{
		}
	}

	/// <summary>
	/// The dialog of the standard wizard: the common settings plus one page per data section
	/// (data source, fields, groups, layout), each edited by a DataWizardControl.
	/// </summary>
	internal class StandardWizardForm : CommonWizardForm
	{
		private readonly StandardWizard wizard;
		private readonly DataWizardControlCollection dataControls = new DataWizardControlCollection();

		public StandardWizardForm(StandardWizard wizard, IReportDesignerService rds) : base(wizard, rds)
		{
			this.wizard = wizard;
			if (wizard.DataSections.Count == 0)
				wizard.DataSections.Add(new DataWizardInfo());
			foreach (DataWizardInfo section in wizard.DataSections)
				AddSectionPage(section);
			pages.SelectedIndex = 1;
		}

		internal DataWizardControlCollection DataControls
		{
			get { return dataControls; }
		}

		private void AddSectionPage(DataWizardInfo section)
		{
			DataWizardControl control = new DataWizardControl();
			control.Dock = DockStyle.Fill;
			control.ScriptLanguage = wizard.ScriptLanguage;
			control.Rds = rds;
			control.Section = section;
			dataControls.Add(control);
			TabPage page = new TabPage("Data " + dataControls.Count);
			page.Controls.Add(control);
			pages.TabPages.Add(page);
		}

		protected override void OnAccept()
		{
			foreach (DataWizardControl control in dataControls)
				control.UpdateWizard();
		}
	}
}
