using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Framework.Localization;

namespace GarteTo.Charts.Design
{
	/// <summary>
	/// Edits where a series takes its values from: the data source and member, the sort, the series
	/// splitter and the bindings; the values it holds itself are kept as they are.
	/// </summary>
	[ExcludeDocumentation]
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class DataSourceEditorForm : Form
	{
		private List<SeriesValueBase> values = new List<SeriesValueBase>();
		private List<SeriesBinding> bindings = new List<SeriesBinding>();
		private TextBox dataSourceTextBox = new TextBox();
		private TextBox dataMemberTextBox = new TextBox();
		private TextBox sortTextBox = new TextBox();
		private TextBox seriesSplitterTextBox = new TextBox();
		private ComboBox sortingTypeComboBox = new ComboBox();
		private ComboBox seriesSortingTypeComboBox = new ComboBox();

		public DataSourceEditorForm(Series series)
		{
			foreach (SeriesValueBase value in series.Values)
				values.Add(value);
			foreach (SeriesBinding binding in series.Bindings)
				bindings.Add(binding);
			TableLayoutPanel table = new TableLayoutPanel();
			table.ColumnCount = 2;
			table.Dock = DockStyle.Top;
			table.AutoSize = true;
			table.Padding = new Padding(6);
			AddRow(table, "DataSource", "Data source:", dataSourceTextBox, series.DataSource);
			AddRow(table, "DataMember", "Data member:", dataMemberTextBox, series.DataMember);
			AddRow(table, "Sort", "Sort:", sortTextBox, series.Sort);
			AddRow(table, "SortingType", "Sorting:", sortingTypeComboBox, null);
			AddRow(table, "SeriesSplitter", "Series splitter:", seriesSplitterTextBox, series.SeriesSplitter);
			AddRow(table, "SeriesSortingType", "Series sorting:", seriesSortingTypeComboBox, null);
			foreach (ComboBox box in new ComboBox[] { sortingTypeComboBox, seriesSortingTypeComboBox })
			{
				box.DropDownStyle = ComboBoxStyle.DropDownList;
				box.Items.AddRange(new object[] { SortingType.None, SortingType.Ascending, SortingType.Descending });
			}
			sortingTypeComboBox.SelectedItem = series.SortingType;
			seriesSortingTypeComboBox.SelectedItem = series.SeriesSortingType;
			Button okButton = new Button();
			okButton.DialogResult = DialogResult.OK;
			okButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "OK", "OK");
			Button cancelButton = new Button();
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Text = Language.CurrentLanguage.GetString("Common.Dialogs", "Cancel", "Cancel");
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(380, 230);
			Controls.Add(table);
			Controls.Add(buttons);
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Language.CurrentLanguage.GetString("Charts.Design", "DataSourceEditor", "Series data source");
		}

		private static void AddRow(TableLayoutPanel table, string key, string text, Control control, string value)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			label.Text = Language.CurrentLanguage.GetString("Charts.Design", "DataSourceEditor." + key, text);
			control.Width = 220;
			if (value != null)
				control.Text = value;
			table.Controls.Add(label);
			table.Controls.Add(control);
		}

		public List<SeriesValueBase> Values
		{
			get { return values; }
		}

		public List<SeriesBinding> Bindings
		{
			get { return bindings; }
		}

		public string DataSource
		{
			get { return dataSourceTextBox.Text; }
		}

		public string DataMember
		{
			get { return dataMemberTextBox.Text; }
		}

		public string Sort
		{
			get { return sortTextBox.Text; }
		}

		public string SeriesSplitter
		{
			get { return seriesSplitterTextBox.Text; }
		}

		public SortingType SortingType
		{
			get { return (SortingType)sortingTypeComboBox.SelectedItem; }
		}

		public SortingType SeiresSortingType
		{
			get { return (SortingType)seriesSortingTypeComboBox.SelectedItem; }
		}
	}
}
