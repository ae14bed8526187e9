using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM.Olap.Design
{
	/// <summary>
	/// Edits a pivot table's layout, given and returned as serialized text (DataCubeSettings): the
	/// fields of the data source (and of its nested fields) are put on the rows (Y dimensions),
	/// the columns (X dimensions) or the data (facts); the selected field's caption, expressions
	/// and aggregate are edited in a property grid. Fields on no list are the layout's inactive
	/// fields.
	/// </summary>
	internal class LayoutEditorForm : Form, IFormBase
	{
		private readonly ListBox fieldsList = new ListBox();
		private readonly ListBox rowsList = new ListBox();
		private readonly ListBox columnsList = new ListBox();
		private readonly ListBox dataList = new ListBox();
		private readonly PropertyGrid fieldGrid = new PropertyGrid();

		private NestedFieldCollection nestedFields = new NestedFieldCollection();
		private DataNavigator dataNavigator;
		private string dataSource = string.Empty;

		public LayoutEditorForm(IReportDesignerService rds) : this(rds, null)
		{
		}

		public LayoutEditorForm(IReportDesignerService rds, IServiceProvider provider)
		{
			Text = "Pivot table layout";
			ClientSize = new Size(720, 460);
			StartPosition = FormStartPosition.CenterParent;
			TableLayoutPanel panel = new TableLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.ColumnCount = 4;
			panel.RowCount = 2;
			for (int i = 0; i < 4; i++)
				panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
			panel.RowStyles.Add(new RowStyle(SizeType.Percent, 60));
			panel.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
			AddList(panel, fieldsList, "Fields", 0);
			AddList(panel, rowsList, "Rows", 1);
			AddList(panel, columnsList, "Columns", 2);
			AddList(panel, dataList, "Data", 3);
			fieldGrid.Dock = DockStyle.Fill;
			fieldGrid.ToolbarVisible = false;
			fieldGrid.PropertyValueChanged += delegate { RefreshLists(); };
			panel.Controls.Add(fieldGrid, 0, 1);
			panel.SetColumnSpan(fieldGrid, 4);

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.AutoSize = true;
			Button cancel = AddButton(buttons, "Cancel", null);
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = AddButton(buttons, "OK", null);
			ok.DialogResult = DialogResult.OK;
			AddButton(buttons, "Remove", delegate { MoveSelected(fieldsList); });
			AddButton(buttons, "To data", delegate { MoveSelected(dataList); });
			AddButton(buttons, "To columns", delegate { MoveSelected(columnsList); });
			AddButton(buttons, "To rows", delegate { MoveSelected(rowsList); });
			Controls.Add(panel);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void AddList(TableLayoutPanel panel, ListBox list, string caption, int column)
		{
			GroupBox box = new GroupBox();
			box.Text = caption;
			box.Dock = DockStyle.Fill;
			list.Dock = DockStyle.Fill;
			list.Name = caption;
			list.SelectedIndexChanged += delegate
			{
				if (list.SelectedItem != null)
				{
					foreach (ListBox other in new ListBox[] { fieldsList, rowsList, columnsList, dataList })
						if (other != list)
							other.ClearSelected();
					fieldGrid.SelectedObject = list.SelectedItem;
				}
			};
			box.Controls.Add(list);
			panel.Controls.Add(box, column, 0);
		}

		private static Button AddButton(FlowLayoutPanel buttons, string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.AutoSize = true;
			if (click != null)
				button.Click += click;
			buttons.Controls.Add(button);
			return button;
		}

		/// <summary>
		/// Moves the selected field, from whichever list holds it, to the end of the target list.
		/// </summary>
		private void MoveSelected(ListBox target)
		{
			Field field = fieldGrid.SelectedObject as Field;
			if (field == null)
				return;
			foreach (ListBox list in new ListBox[] { fieldsList, rowsList, columnsList, dataList })
				list.Items.Remove(field);
			target.SelectedIndex = target.Items.Add(field);
		}

		private void RefreshLists()
		{
			foreach (ListBox list in new ListBox[] { fieldsList, rowsList, columnsList, dataList })
				for (int i = 0; i < list.Items.Count; i++)
					list.Items[i] = list.Items[i];
		}

		public NestedFieldCollection NestedFields
		{
			get { return nestedFields; }
			set { nestedFields = value; }
		}

		public DataNavigator DataNavigator
		{
			get { return dataNavigator; }
			set { dataNavigator = value; }
		}

		public string DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		/// <summary>
		/// The layout as XSerializationManager writes it. Setting it fills the lists, and adds the
		/// data source's fields that no list holds yet (by expression) to the free fields.
		/// </summary>
		public string DataCubeSettings
		{
			get
			{
				DataCubeLayout layout = new DataCubeLayout();
				AddFields(layout.YDimensions, rowsList);
				AddFields(layout.XDimensions, columnsList);
				AddFields(layout.Facts, dataList);
				AddFields(layout.InactiveFields, fieldsList);
				StringBuilder sb = new StringBuilder();
				XSerializationManager.Write(layout, new StringWriter(sb));
				return sb.ToString();
			}
			set
			{
				DataCubeLayout layout = (DataCubeLayout)XSerializationManager.Read(new StringReader(value));
				Hashtable expressions = new Hashtable();
				Fill(rowsList, layout.YDimensions, expressions);
				Fill(columnsList, layout.XDimensions, expressions);
				Fill(dataList, layout.Facts, expressions);
				Fill(fieldsList, layout.InactiveFields, expressions);
				if (dataNavigator == null || dataSource == null || dataSource.Length == 0)
					return;
				IList list = dataNavigator.GetList();
				if (list == null)
					return;
				// The navigator is over the data source's own list: the designer's manager resolves
				// the whole path (e.g. "B1_Data.Sales", a table of the DataSet B1_Data).
				PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(list);
				AddSourceFields(properties, dataSource, expressions);
				foreach (NestedField nested in nestedFields)
				{
					PropertyDescriptorCollection nestedProperties = Descend(list, DataNavigationManager.StringToPath(nested.Path));
					if (nestedProperties != null)
						AddSourceFields(nestedProperties, DataNavigationManager.CombinePathItem(dataSource, nested.Path), expressions);
				}
			}
		}

		/// <summary>
		/// The properties of the records reached from the list through the path's names; null when a
		/// name is not found.
		/// </summary>
		private static PropertyDescriptorCollection Descend(IList list, string[] path)
		{
			ArrayList accessors = new ArrayList();
			PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(list);
			for (int i = 0; i < path.Length; i++)
			{
				PropertyDescriptor accessor = properties.Find(path[i], true);
				if (accessor == null)
					return null;
				accessors.Add(accessor);
				properties = ListBindingHelper.GetListItemProperties(list, (PropertyDescriptor[])accessors.ToArray(typeof(PropertyDescriptor)));
			}
			return properties;
		}

		private static void AddFields(FieldsCollection fields, ListBox list)
		{
			foreach (Field field in list.Items)
				fields.Add(field);
		}

		private static void Fill(ListBox list, FieldsCollection fields, Hashtable expressions)
		{
			list.Items.Clear();
			if (fields == null)
				return;
			foreach (Field field in fields)
			{
				list.Items.Add(field);
				expressions[field.Expression] = field;
			}
		}

		/// <summary>
		/// A field per scalar property of the records: its caption the property name, its
		/// expression GetData("path.name").
		/// </summary>
		private void AddSourceFields(PropertyDescriptorCollection properties, string path, Hashtable expressions)
		{
			foreach (PropertyDescriptor property in properties)
			{
				if (typeof(IList).IsAssignableFrom(property.PropertyType))
					continue;
				Field field = new Field();
				field.Caption = property.Name;
				field.Expression = "GetData(\"" + DataNavigationManager.CombinePathItem(path, property.Name) + "\")";
				if (expressions.Contains(field.Expression))
					continue;
				expressions[field.Expression] = field;
				fieldsList.Items.Add(field);
			}
		}
	}
}
