using System.IO;
using System.Text;
using System.Windows.Forms;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM.Olap.Design;

namespace GarteTo.Reporting.Wizards.PivotTableWizard
{
	/// <summary>
	/// The dialog of the pivot table wizard: the common settings (the pivot table's own ones are in
	/// the same grid) plus a page to choose the data source and edit the layout (rows, columns and
	/// data) in the pivot table's layout editor.
	/// </summary>
	internal class PivotTableWizardForm : CommonWizardForm
	{
		private readonly PivotTableWizard wizard;
		private readonly ComboBox dataSourceBox = new ComboBox();
		private readonly Label layoutLabel = new Label();

		public PivotTableWizardForm(PivotTableWizard wizard, IReportDesignerService rds) : base(wizard, rds)
		{
			this.wizard = wizard;
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;
			Label label = new Label();
			label.Text = "Data source";
			label.AutoSize = true;
			dataSourceBox.Name = "dataSource";
			dataSourceBox.Width = 300;
			if (rds != null && rds.DataSourceManager != null)
				dataSourceBox.Items.AddRange(rds.DataSourceManager.GetKnownDataSourceNames());
			dataSourceBox.Text = wizard.PivotTableDataSource;
			Button layoutButton = new Button();
			layoutButton.Text = "Layout...";
			layoutButton.AutoSize = true;
			layoutButton.Click += delegate { EditLayout(); };
			layoutLabel.AutoSize = true;
			panel.Controls.AddRange(new Control[] { label, dataSourceBox, layoutButton, layoutLabel });
			TabPage page = new TabPage("Pivot table");
			page.Controls.Add(panel);
			pages.TabPages.Add(page);
			pages.SelectedTab = page;
			ShowLayout();
		}

		private void EditLayout()
		{
			using (LayoutEditorForm form = new LayoutEditorForm(rds))
			{
				form.NestedFields = wizard.NestedFields;
				DataNavigator navigator = DataNavigator.CreateNavigator(null);
				if (rds != null && rds.DataSourceManager != null && dataSourceBox.Text.Length != 0)
					navigator = DataNavigator.CreateNavigator(rds.DataSourceManager.GetDataSource(dataSourceBox.Text));
				form.DataNavigator = navigator;
				form.DataSource = dataSourceBox.Text;
				StringBuilder sb = new StringBuilder();
				XSerializationManager.Write(wizard.Layout, new StringWriter(sb));
				form.DataCubeSettings = sb.ToString();
				if (form.ShowDialog(this) == DialogResult.OK)
					wizard.Layout = (DataCubeLayout)XSerializationManager.Read(new StringReader(form.DataCubeSettings));
			}
			ShowLayout();
		}

		private void ShowLayout()
		{
			layoutLabel.Text = "Rows: " + Captions(wizard.Layout.YDimensions) + "\nColumns: " + Captions(wizard.Layout.XDimensions)
				+ "\nData: " + Captions(wizard.Layout.Facts);
		}

		private static string Captions(FieldsCollection fields)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Field field in fields)
				sb.Append(sb.Length == 0 ? "" : ", ").Append(field.Caption);
			return sb.ToString();
		}

		protected override void OnAccept()
		{
			wizard.PivotTableDataSource = dataSourceBox.Text;
		}
	}
}
