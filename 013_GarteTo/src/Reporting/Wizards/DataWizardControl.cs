/*
 * Provides a WinForms page for editing a DataWizardInfo: choosing a data source and layout,
 * picking the fields shown with their caption, width and aggregate, and ordering the group fields.
 * Assigning Section or Rds loads the section into the controls. The user then edits working copies
 * held in the list view and list box, and UpdateWizard writes them back into the section. Toolbar
 * buttons, double-clicks and drag-and-drop all call the same Move/Add/Remove helpers, and the
 * selected tab decides whether fields or groups are affected. UpdateButtonsState is re-run after
 * each selection change to enable only the actions that are valid.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Designer;
using GarteTo.Framework.Localization;
using TextBox = System.Windows.Forms.TextBox;

namespace GarteTo.Reporting.Wizards
{
	internal class DataWizardControl : UserControl
	{
		/// <summary>
		/// Pairs an enum member name with its localized text; ToString returns the text so combo
		/// boxes display it, while Name is what gets parsed back with Enum.Parse.
		/// </summary>
		struct EnumValue
		{
			public string Name;
			public string Description;

			public EnumValue(string name, string description)
			{
				Name = name;
				Description = description;
			}

			public override string ToString()
			{
				return Description;
			}
		}

		/// <summary>
		/// Wrapper stored in each list view item's Tag, holding the FieldWizardInfo that the
		/// editors and UpdateWizard read and change.
		/// </summary>
		struct FieldInfo
		{
			private FieldWizardInfo field;

			public FieldInfo(FieldWizardInfo fieldInfo)
			{
				field = fieldInfo;
			}

			/// <summary>
			/// Builds a default field from a dotted path: the title is the part after the last dot,
			/// so "Orders.Customer.Name" gets title "Name" and a path without a dot keeps itself as
			/// title; width starts at 100.
			/// </summary>
			public FieldInfo(string name)
			{
				field = new FieldWizardInfo();
				field.DataMember = name;

				int sep = name.LastIndexOf(".");
				if (sep != -1)
					field.Title = name.Substring(sep + 1);
				else
					field.Title = name;
				field.Width = 100F;
			}

			public FieldWizardInfo Field
			{
				get
				{
					return field;
				}
			}

			public override string ToString()
			{
				return Field.DataMember;
			}
		}

		/// <summary>
		/// Section being edited; it is only written to by UpdateWizard.
		/// </summary>
		private DataWizardInfo section;
		/// <summary>
		/// Source of the DataSourceManager; while it is null, FillAllFieldsList leaves the tree and
		/// lists untouched.
		/// </summary>
		private IReportDesignerService rds;
		/// <summary>
		/// Passed on to the data tree when it is rebuilt.
		/// </summary>
		private ScriptLanguage scriptLanguage;

		private IContainer components = null;
		private TableLayoutPanel tableLayoutPanel1;
		private Label dataSourceLabel;
		private Label fieldLayoutLabel;
		private TextBox dataSourceTextBox;
		private Button dataSourceButton;
		private ComboBox fieldLayoutComboBox;
		private Panel panel1;
		private TableLayoutPanel tableLayoutPanel2;
		private ToolStripContainer toolStripContainer1;
		private GroupBox allFieldsGroupBox;
		private ToolStrip toolStrip1;
		private ToolStripButton moveRightButton;
		private ToolStripButton moveLeftButton;
		private ToolStripButton blankButton;
		private ToolStripButton moveUpButton;
		private ToolStripButton moveDownButton;
		private TabControl fieldsTabControl;
		private TabPage visibleFieldsTabPage;
		private TabPage groupsTabPage;
		private TableLayoutPanel tableLayoutPanel3;
		private ListView fieldsListView;
		private Label captionLabel;
		private TextBox captionTextBox;
		private Label widthLabel;
		private TextBox widthTextBox;
		private Label aggregateLabel;
		private ComboBox aggregateComboBox;
		private ColumnHeader fieldName;
		private ColumnHeader caption;
		private ColumnHeader width;
		private ColumnHeader aggregate;
		private ListBox groupsListBox;
		private DataSourceTreeView dataTreeView;
		private LocalizationProvider lp;

		public DataWizardControl()
		{
			InitializeComponent();
			Init();
		}
	
		/// <summary>
		/// Setting this reloads all controls from the new section.
		/// </summary>
		public DataWizardInfo Section
		{
			get
			{
				return section;
			}

			set
			{
				section = value;
				UpdateControls();
			}
		}

		/// <summary>
		/// Setting this also reloads the controls, so the tree can be built once both Section and
		/// Rds are known.
		/// </summary>
		public IReportDesignerService Rds
		{
			get
			{
				return rds;
			}

			set
			{
				rds = value;
				UpdateControls();
			}
		}

		public ScriptLanguage ScriptLanguage
		{
			get
			{
				return scriptLanguage;
			}

			// Custom is rejected with an exception; every other value is accepted.
			set
			{
				if (value == ScriptLanguage.Custom)
					throw GarteTo.Framework.ExceptionBuilder.ArgumentEqual("ScriptLanguage", value);
				scriptLanguage = value;
			}
		}

		private DataWizardControlCollection nestedControls = new DataWizardControlCollection();

		public DataWizardControlCollection NestedControls
		{
			get
			{
				return nestedControls;
			}
		}

		/// <summary>
		/// Reads the text box, so it reflects the user's choice before UpdateWizard is called.
		/// </summary>
		public string DataSource
		{
			get
			{
				return dataSourceTextBox.Text;
			}
		}

		/// <summary>
		/// Raised from the text box handler after the tree and lists have been rebuilt for the new
		/// source.
		/// </summary>
		public event EventHandler DataSourceChanged;

		/// <summary>
		/// Returns the index of the item whose enum Name matches, or -1 when none does; assigning
		/// -1 to SelectedIndex clears the selection.
		/// </summary>
		private int GetItemByName(ComboBox comboBox, string name)
		{
			for (int i = 0; i < comboBox.Items.Count; i++)
			{
				EnumValue enumvalue = (EnumValue)comboBox.Items[i];
				if (enumvalue.Name == name)
					return i;
			}
			return -1;
		}

		private void Init()
		{
			InitEnums();
		}

		/// <summary>
		/// Fills both combo boxes with one entry per enum member, in the order Enum.GetNames
		/// returns them, with the text looked up under Reporting.Enums.
		/// </summary>
		private void InitEnums()
		{
			fieldLayoutComboBox.Items.Clear();
			foreach (string val in Enum.GetNames(typeof(DataLayoutType)))
				fieldLayoutComboBox.Items.Add(new EnumValue(val, GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Enums", val, val)));

			aggregateComboBox.Items.Clear();			
			foreach (string val in Enum.GetNames(typeof(WizardAggregateType)))
				aggregateComboBox.Items.Add(new EnumValue(val, GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Enums", val, val)));
		}

		/// <summary>
		/// Strips the data source prefix and the separator after it for display. For source
		/// "Orders" and field "Orders.Amount", the index is 0 and the cut starts at 0+6+1=7, giving
		/// "Amount". A name without the prefix is returned unchanged, and the length check keeps an
		/// empty source from matching at index 0.
		/// </summary>
		private string GetFieldWithoutDataSource(string fieldName)
		{
			int i = fieldName.IndexOf(dataSourceTextBox.Text);
			if (i != -1 && dataSourceTextBox.Text.Length > 0)
				fieldName = fieldName.Substring(i + dataSourceTextBox.Text.Length + 1);

			return fieldName;
		}

		/// <summary>
		/// A freshly added item has only its name sub-item, so the three other columns are
		/// appended; an item that already has four columns is overwritten in place.
		/// </summary>
		private void UpdateListItem(ListViewItem item, FieldWizardInfo field)
		{
			if (item.SubItems.Count < 4)
			{
				item.SubItems.Add(field.Title);
				item.SubItems.Add(field.Width.ToString());
				item.SubItems.Add(field.AggregateType.ToString());
			}
			else
			{
				item.SubItems[1].Text = field.Title;
				item.SubItems[2].Text = field.Width.ToString();
				item.SubItems[3].Text = field.AggregateType.ToString();
			}			
		}

		/// <summary>
		/// Copies each section field into a new FieldWizardInfo, so edits in the list only reach
		/// the section when UpdateWizard rebuilds its Fields.
		/// </summary>
		private void FillFieldsBySection()
		{
			foreach (FieldWizardInfo field in Section.Fields)
			{
				FieldWizardInfo newField = new FieldWizardInfo();
				newField.DataMember = field.DataMember;
				newField.Title = field.Title;
				newField.Width = field.Width;
				newField.AggregateType = field.AggregateType;

				ListViewItem item = this.fieldsListView.Items.Add(GetFieldWithoutDataSource(newField.DataMember));
				item.Tag = new FieldInfo(newField);
				UpdateListItem(item, newField);	
			}
		}

		/// <summary>
		/// Setting the text box fires its TextChanged handler, which clears the fields list and
		/// groups. That is why the section's fields and groups are filled only after the data
		/// source is set.
		/// </summary>
		private void UpdateControls()
		{
			if (Section != null)
			{
				dataSourceTextBox.Text = Section.DataSource;
				FillAllFieldsList(dataSourceTextBox.Text);
				fieldLayoutComboBox.SelectedIndex = GetItemByName(fieldLayoutComboBox, Section.LayoutType.ToString());

				FillFieldsBySection();

				foreach (GroupWizardInfo group in Section.Groups)
					this.groupsListBox.Items.Add(group.DataMember);
				if (this.groupsListBox.Items.Count > 0)
					this.groupsListBox.SelectedIndex = 0;
			}
		}
		
		/// <summary>
		/// Replaces the section's fields and groups with the list contents in their on-screen
		/// order. A layout item must be selected, because its Name is parsed back into
		/// DataLayoutType.
		/// </summary>
		public void UpdateWizard()
		{
			if (Section != null)
			{
				Section.DataSource = dataSourceTextBox.Text;
				Section.LayoutType = (DataLayoutType)Enum.Parse(typeof(DataLayoutType), ((EnumValue)fieldLayoutComboBox.SelectedItem).Name);
				Section.Fields.Clear();
				foreach (ListViewItem listItem in fieldsListView.Items)
				{
					FieldInfo field = (FieldInfo)listItem.Tag;
					Section.Fields.Add(field.Field);
				}
				Section.Groups.Clear();
				foreach (string groupName in this.groupsListBox.Items)
				{
					GroupWizardInfo group = new GroupWizardInfo();
					group.DataMember = groupName;
					Section.Groups.Add(group);
				}
			}
		}

		/// <summary>
		/// With an Rds present, clears the tree, the chosen fields and the groups, then rebuilds
		/// the tree only for a non-empty source name; an empty name leaves the tree empty.
		/// </summary>
		private void FillAllFieldsList(string dataSourceName)
		{
			if (this.rds != null)
			{
				this.dataTreeView.Nodes.Clear();
				fieldsListView.Items.Clear();
				this.groupsListBox.Items.Clear();
				if (dataSourceName != string.Empty)
				{
					this.dataTreeView.DataSource = dataSourceName;
					this.dataTreeView.Manager = this.rds.DataSourceManager;
					this.dataTreeView.ScriptLanguage = ScriptLanguage;
					this.dataTreeView.BuildTree("", false, false);
				}
			}
			UpdateButtonsState();
		}

		/// <summary>
		/// Adds the tree's selected field with default title and width, shown without its data
		/// source prefix, and selects it so the editors load it.
		/// </summary>
		private void MoveRight()
		{	
			string field = ((ReportDragData)dataTreeView.SelectedNode.Tag).DataField;
			FieldInfo newField = new FieldInfo(field);
			ListViewItem item = this.fieldsListView.Items.Add(GetFieldWithoutDataSource(field));
			item.Tag = newField;
			UpdateListItem(item, newField.Field);
			item.Selected = true;
		}

		/// <summary>
		/// After removing the selected field, selection moves to the item that took its place, or
		/// to the new last item. Example: removing index 2 of three items leaves two, so 2 is not
		/// less than 2 and index 1 is selected.
		/// </summary>
		private void MoveLeft()
		{
			if (this.fieldsListView.Items.Count > 0)
			{
				FieldInfo field = (FieldInfo)this.fieldsListView.SelectedItems[0].Tag;
				int sel = this.fieldsListView.SelectedItems[0].Index;
				this.fieldsListView.Items.Remove(this.fieldsListView.SelectedItems[0]);
				if (sel < this.fieldsListView.Items.Count)
					this.fieldsListView.Items[sel].Selected = true;
				else 
					if (this.fieldsListView.Items.Count > 0)
						this.fieldsListView.Items[this.fieldsListView.Items.Count-1].Selected = true;
			}
		}

		/// <summary>
		/// Relies on UpdateButtonsState having disabled the button for the first item, so sel - 1
		/// is at least 0.
		/// </summary>
		private void MoveUp()
		{
			ListViewItem item = this.fieldsListView.SelectedItems[0];
			int sel = this.fieldsListView.SelectedItems[0].Index;
			this.fieldsListView.Items.RemoveAt(sel);
			this.fieldsListView.Items.Insert(sel - 1, item);
			this.fieldsListView.SelectedItems.Clear();
			item.Selected = true;
		}

		/// <summary>
		/// Relies on the button being disabled for the last item, so sel + 1 stays within the list
		/// after removal.
		/// </summary>
		private void MoveDown()
		{
			ListViewItem item = this.fieldsListView.SelectedItems[0];
			int sel = this.fieldsListView.SelectedItems[0].Index;
			this.fieldsListView.Items.RemoveAt(sel);
			this.fieldsListView.Items.Insert(sel + 1, item);
			this.fieldsListView.SelectedItems.Clear();
			item.Selected = true;
		}

		/// <summary>
		/// A blank entry has empty data member and title and default width, and shows an empty
		/// name.
		/// </summary>
		private void AddBlank()
		{
			FieldInfo newField = new FieldInfo("");
			newField.Field.Title = string.Empty;
			ListViewItem item = this.fieldsListView.Items.Add("");
			item.Tag = newField;
			UpdateListItem(item, newField.Field);
			item.Selected = true;
		}

		/// <summary>
		/// Groups keep the full field path, unlike visible fields, which are shown without the
		/// source prefix.
		/// </summary>
		private void AddGroup()
		{
			string field = ((ReportDragData)dataTreeView.SelectedNode.Tag).DataField;
			this.groupsListBox.Items.Add(field);
			this.groupsListBox.SelectedIndex = this.groupsListBox.Items.Count - 1;
		}

		private void RemoveGroup()
		{
			int sel = this.groupsListBox.SelectedIndex;
			if (sel != -1)
			{
				this.groupsListBox.Items.RemoveAt(sel);
				if (sel < this.groupsListBox.Items.Count)
					this.groupsListBox.SelectedIndex = sel;
				else
					if (this.groupsListBox.Items.Count > 0)
						this.groupsListBox.SelectedIndex = this.groupsListBox.Items.Count - 1;
			}
		}

		private void MoveGroupUp()
		{
			int sel = this.groupsListBox.SelectedIndex;
			if (sel > 0)
			{
				string group = (string)this.groupsListBox.SelectedItem;
				this.groupsListBox.Items.RemoveAt(sel);
				this.groupsListBox.Items.Insert(sel - 1, group);
				this.groupsListBox.SelectedIndex = sel - 1;
			}
		}

		private void MoveGroupDown()
		{
			int sel = this.groupsListBox.SelectedIndex;
			if (sel < this.groupsListBox.Items.Count - 1)
			{
				string group = (string)this.groupsListBox.SelectedItem;
				this.groupsListBox.Items.RemoveAt(sel);
				this.groupsListBox.Items.Insert(sel + 1, group);
				this.groupsListBox.SelectedIndex = sel + 1;
			}
		}

		/// <summary>
		/// Tab 0 is visible fields and any other tab is groups. Move right is disabled when nothing
		/// is selected or when the root node is selected, and the field editors follow the remove
		/// button, so they are active only while a field is selected.
		/// </summary>
		private void UpdateButtonsState()
		{
			blankButton.Enabled = fieldsTabControl.SelectedIndex == 0;
			moveRightButton.Enabled = dataTreeView.SelectedNode != null && dataTreeView.SelectedNode != dataTreeView.Nodes[0];
			if (fieldsTabControl.SelectedIndex == 0)
			{
				moveLeftButton.Enabled = fieldsListView.SelectedItems.Count != 0;
				moveUpButton.Enabled = fieldsListView.SelectedItems.Count != 0 && fieldsListView.SelectedItems[0].Index > 0;
				moveDownButton.Enabled = fieldsListView.SelectedItems.Count != 0 && fieldsListView.SelectedItems[0].Index < fieldsListView.Items.Count - 1;
				captionTextBox.Enabled = moveLeftButton.Enabled;
				widthTextBox.Enabled = moveLeftButton.Enabled;
				aggregateComboBox.Enabled = moveLeftButton.Enabled;
			}
			else
			{
				moveLeftButton.Enabled = groupsListBox.SelectedIndex != -1;
				moveUpButton.Enabled = groupsListBox.SelectedIndex > 0;
				moveDownButton.Enabled = groupsListBox.SelectedIndex < groupsListBox.Items.Count - 1;
			}
		}

		/// <summary>
		/// Opens a picker placed just below the text box and as wide as the box plus button. OK
		/// with "(none)" clears the source, and any other path replaces it, which triggers the
		/// reload through TextChanged.
		/// </summary>
		private void dataSourceButton_Click(object sender, EventArgs e)
		{
			if (Rds != null && Rds.DataSourceManager != null)
			{
				using (DataFieldTreeViewForm form = new DataFieldTreeViewForm())
				{
					form.Location = panel1.PointToScreen(new Point(dataSourceTextBox.Left, dataSourceTextBox.Top + dataSourceTextBox.Height - panel1.Location.Y));
					form.Width = dataSourceTextBox.Width + dataSourceButton.Width;
					form.DataSourceTreeView.Manager = Rds.DataSourceManager;
					form.DataSourceTreeView.BuildTree(dataSourceTextBox.Text, true, false);
					if (form.ShowDialog(this.ParentForm) == DialogResult.OK)
					{
						string path = form.DataSourceTreeView.CurrentPath;
						if (path != "(none)")
							dataSourceTextBox.Text = path;
						else
							dataSourceTextBox.Text = string.Empty;
					}
				}
			}
		}

		private void dataSourceTextBox_TextChanged(object sender, EventArgs e)
		{
			FillAllFieldsList(dataSourceTextBox.Text);
			if (DataSourceChanged != null)
				DataSourceChanged(this, EventArgs.Empty);
		}

		private void captionTextBox_TextChanged(object sender, EventArgs e)
		{
			((FieldInfo)fieldsListView.SelectedItems[0].Tag).Field.Title = captionTextBox.Text;
			if (fieldsListView.SelectedItems.Count > 0)
				fieldsListView.SelectedItems[0].SubItems[1].Text = captionTextBox.Text;
		}

		private void aggregateComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			((FieldInfo)fieldsListView.SelectedItems[0].Tag).Field.AggregateType = (WizardAggregateType)Enum.Parse(typeof(WizardAggregateType), ((EnumValue)aggregateComboBox.SelectedItem).Name);
			if (fieldsListView.SelectedItems.Count > 0)
				fieldsListView.SelectedItems[0].SubItems[3].Text = ((EnumValue)aggregateComboBox.SelectedItem).Description;
		}

		/// <summary>
		/// Loading the editors fires their change handlers, which write the same values back to the
		/// selected field.
		/// </summary>
		private void fieldsListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtonsState();
			if (moveLeftButton.Enabled)
			{
				captionTextBox.Text = ((FieldInfo)fieldsListView.SelectedItems[0].Tag).Field.Title;
				widthTextBox.Text = ((FieldInfo)fieldsListView.SelectedItems[0].Tag).Field.Width.ToString();
				aggregateComboBox.SelectedIndex = GetItemByName(aggregateComboBox, ((FieldInfo)fieldsListView.SelectedItems[0].Tag).Field.AggregateType.ToString());
			}
		}

		private void dataTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			UpdateButtonsState();
		}

		/// <summary>
		/// Text that does not parse leaves the stored width unchanged; empty text sets width 0 and
		/// shows "0".
		/// </summary>
		private void widthTextBox_TextChanged(object sender, EventArgs e)
		{
			FieldInfo field = (FieldInfo)fieldsListView.SelectedItems[0].Tag;
			if (widthTextBox.Text.Length > 0)
			{
				float newWidth;
				if (!float.TryParse(widthTextBox.Text, out newWidth))
					return;
				field.Field.Width = newWidth;
				fieldsListView.SelectedItems[0].SubItems[2].Text = widthTextBox.Text;
			}
			else
			{
				field.Field.Width = 0F;
				fieldsListView.SelectedItems[0].SubItems[2].Text = "0";
			}
		}

		/// <summary>
		/// Only digits and backspace get through, so no decimal point or sign can be typed.
		/// </summary>
		private void widthTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar < '0' || e.KeyChar > '9')
			{
				if (e.KeyChar != '\b')
					e.Handled = true;
			}
		}

		private void dataTreeView_DoubleClick(object sender, EventArgs e)
		{
			if (moveRightButton.Enabled)
			{
				if (fieldsTabControl.SelectedIndex == 0)
					MoveRight();
				else
					AddGroup();
			}
		}

		private void fieldsTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtonsState();
		}

		private void groupsListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtonsState();
		}

		private void groupsListBox_MouseClick(object sender, MouseEventArgs e)
		{
			UpdateButtonsState();
		}

		private void dataTreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
		}

		private void fieldsListView_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TreeNode)))
				e.Effect = DragDropEffects.Copy;
		}

		/// <summary>
		/// The dragged node is not used; the field added is the tree's current selection.
		/// </summary>
		private void fieldsListView_DragDrop(object sender, DragEventArgs e)
		{
			TreeNode node = (TreeNode)e.Data.GetData(typeof(TreeNode));
			MoveRight();
		}

		private void fieldsListView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			fieldsListView.DoDragDrop(e.Item, DragDropEffects.Move);
		}

		private void dataTreeView_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ListViewItem)) || e.Data.GetDataPresent(typeof(string)))
				e.Effect = DragDropEffects.Move;
		}

		/// <summary>
		/// A dragged list view item removes the selected field; anything else, such as the string
		/// dragged from the group list, removes the selected group.
		/// </summary>
		private void dataTreeView_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ListViewItem)))
				MoveLeft();
			else
				RemoveGroup();
		}

		private void groupsListBox_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TreeNode)))
				e.Effect = DragDropEffects.Copy;
		}

		private void groupsListBox_DragDrop(object sender, DragEventArgs e)
		{
			TreeNode node = (TreeNode)e.Data.GetData(typeof(TreeNode));
			AddGroup();
		}

		/// <summary>
		/// Starts a move drag carrying the selected group name, which the tree accepts as string
		/// data.
		/// </summary>
		private void groupsListBox_MouseDown(object sender, MouseEventArgs e)
		{
			UpdateButtonsState();
			if (groupsListBox.SelectedIndex != -1)
				groupsListBox.DoDragDrop(groupsListBox.SelectedItem, DragDropEffects.Move);
		}

		private void moveRightButton_Click(object sender, EventArgs e)
		{
			if (fieldsTabControl.SelectedIndex == 0)
				MoveRight();
			else
				AddGroup();
		}

		private void moveLeftButton_Click(object sender, EventArgs e)
		{
			if (fieldsTabControl.SelectedIndex == 0)
				MoveLeft();
			else
				RemoveGroup();
		}

		private void blankButton_Click(object sender, EventArgs e)
		{
			AddBlank();
		}

		private void moveUpButton_Click(object sender, EventArgs e)
		{
			if (fieldsTabControl.SelectedIndex == 0)
				MoveUp();
			else
				MoveGroupUp();
		}

		private void moveDownButton_Click(object sender, EventArgs e)
		{
			if (fieldsTabControl.SelectedIndex == 0)
				MoveDown();
			else
				MoveGroupDown();
		}

		/// <summary>
		/// Applies the localization bindings registered in InitializeComponent once the control
		/// loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lp.Localize();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the control tree and registers each localized text with lp, along with every
		/// event handler used above.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.dataSourceLabel = new System.Windows.Forms.Label();
			this.fieldLayoutLabel = new System.Windows.Forms.Label();
			this.dataSourceTextBox = new System.Windows.Forms.TextBox();
			this.dataSourceButton = new System.Windows.Forms.Button();
			this.fieldLayoutComboBox = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.allFieldsGroupBox = new System.Windows.Forms.GroupBox();
			this.dataTreeView = new GarteTo.Reporting.DOM.Design.DataSourceTreeView();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.moveRightButton = new System.Windows.Forms.ToolStripButton();
			this.moveLeftButton = new System.Windows.Forms.ToolStripButton();
			this.blankButton = new System.Windows.Forms.ToolStripButton();
			this.moveUpButton = new System.Windows.Forms.ToolStripButton();
			this.moveDownButton = new System.Windows.Forms.ToolStripButton();
			this.fieldsTabControl = new System.Windows.Forms.TabControl();
			this.visibleFieldsTabPage = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.fieldsListView = new System.Windows.Forms.ListView();
			this.fieldName = new System.Windows.Forms.ColumnHeader();
			this.caption = new System.Windows.Forms.ColumnHeader();
			this.width = new System.Windows.Forms.ColumnHeader();
			this.aggregate = new System.Windows.Forms.ColumnHeader();
			this.captionLabel = new System.Windows.Forms.Label();
			this.captionTextBox = new System.Windows.Forms.TextBox();
			this.widthLabel = new System.Windows.Forms.Label();
			this.widthTextBox = new System.Windows.Forms.TextBox();
			this.aggregateComboBox = new System.Windows.Forms.ComboBox();
			this.aggregateLabel = new System.Windows.Forms.Label();
			this.groupsTabPage = new System.Windows.Forms.TabPage();
			this.groupsListBox = new System.Windows.Forms.ListBox();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.RightToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.allFieldsGroupBox.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.fieldsTabControl.SuspendLayout();
			this.visibleFieldsTabPage.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.groupsTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.dataSourceLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.fieldLayoutLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.dataSourceTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.dataSourceButton, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.fieldLayoutComboBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(671, 500);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// dataSourceLabel
			// 
			this.dataSourceLabel.AutoSize = true;
			this.dataSourceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.dataSourceLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "DataSource", "Text", "Data source")}));
			this.dataSourceLabel.Location = new System.Drawing.Point(3, 0);
			this.dataSourceLabel.Name = "dataSourceLabel";
			this.dataSourceLabel.Size = new System.Drawing.Size(65, 29);
			this.dataSourceLabel.TabIndex = 0;
			this.dataSourceLabel.Text = "Data source";
			this.dataSourceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// fieldLayoutLabel
			// 
			this.fieldLayoutLabel.AutoSize = true;
			this.fieldLayoutLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.fieldLayoutLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "FieldLayout", "Text", "Field layout")}));
			this.fieldLayoutLabel.Location = new System.Drawing.Point(3, 29);
			this.fieldLayoutLabel.Name = "fieldLayoutLabel";
			this.fieldLayoutLabel.Size = new System.Drawing.Size(65, 27);
			this.fieldLayoutLabel.TabIndex = 3;
			this.fieldLayoutLabel.Text = "Field layout";
			this.fieldLayoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dataSourceTextBox
			// 
			this.dataSourceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lp.SetLocalization(this.dataSourceTextBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.dataSourceTextBox.Location = new System.Drawing.Point(74, 4);
			this.dataSourceTextBox.Name = "dataSourceTextBox";
			this.dataSourceTextBox.ReadOnly = true;
			this.dataSourceTextBox.Size = new System.Drawing.Size(562, 20);
			this.dataSourceTextBox.TabIndex = 1;
			this.dataSourceTextBox.TextChanged += new System.EventHandler(this.dataSourceTextBox_TextChanged);
			// 
			// dataSourceButton
			// 
			this.dataSourceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dataSourceButton.AutoSize = true;
			this.dataSourceButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lp.SetLocalization(this.dataSourceButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.dataSourceButton.Location = new System.Drawing.Point(642, 3);
			this.dataSourceButton.Name = "dataSourceButton";
			this.dataSourceButton.Size = new System.Drawing.Size(26, 23);
			this.dataSourceButton.TabIndex = 2;
			this.dataSourceButton.Text = "...";
			this.dataSourceButton.UseVisualStyleBackColor = true;
			this.dataSourceButton.Click += new System.EventHandler(this.dataSourceButton_Click);
			// 
			// fieldLayoutComboBox
			// 
			this.fieldLayoutComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.SetColumnSpan(this.fieldLayoutComboBox, 2);
			this.fieldLayoutComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.fieldLayoutComboBox.FormattingEnabled = true;
			this.lp.SetLocalization(this.fieldLayoutComboBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.fieldLayoutComboBox.Location = new System.Drawing.Point(74, 32);
			this.fieldLayoutComboBox.Name = "fieldLayoutComboBox";
			this.fieldLayoutComboBox.Size = new System.Drawing.Size(594, 21);
			this.fieldLayoutComboBox.TabIndex = 4;
			// 
			// panel1
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.panel1, 3);
			this.panel1.Controls.Add(this.tableLayoutPanel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.panel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.panel1.Location = new System.Drawing.Point(3, 59);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(665, 438);
			this.panel1.TabIndex = 5;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.29412F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.70588F));
			this.tableLayoutPanel2.Controls.Add(this.toolStripContainer1, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.fieldsTabControl, 1, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel2, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(665, 438);
			this.tableLayoutPanel2.TabIndex = 0;
			// 
			// toolStripContainer1
			// 
			this.lp.SetLocalization(this.toolStripContainer1.BottomToolStripPanel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStripContainer1.BottomToolStripPanelVisible = false;
			this.toolStripContainer1.ContentPanel.Controls.Add(this.allFieldsGroupBox);
			this.lp.SetLocalization(this.toolStripContainer1.ContentPanel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(204, 432);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.toolStripContainer1.LeftToolStripPanel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStripContainer1.LeftToolStripPanelVisible = false;
			this.lp.SetLocalization(this.toolStripContainer1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStripContainer1.Location = new System.Drawing.Point(3, 3);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.RightToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
			this.toolStripContainer1.RightToolStripPanel.Controls.Add(this.toolStrip1);
			this.lp.SetLocalization(this.toolStripContainer1.RightToolStripPanel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStripContainer1.RightToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStripContainer1.Size = new System.Drawing.Size(228, 432);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = "toolStripContainer1";
			this.lp.SetLocalization(this.toolStripContainer1.TopToolStripPanel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStripContainer1.TopToolStripPanelVisible = false;
			// 
			// allFieldsGroupBox
			// 
			this.allFieldsGroupBox.AutoSize = true;
			this.allFieldsGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.allFieldsGroupBox.Controls.Add(this.dataTreeView);
			this.allFieldsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.allFieldsGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "AllFields", "Text", "All fields")}));
			this.allFieldsGroupBox.Location = new System.Drawing.Point(0, 0);
			this.allFieldsGroupBox.Name = "allFieldsGroupBox";
			this.allFieldsGroupBox.Size = new System.Drawing.Size(204, 432);
			this.allFieldsGroupBox.TabIndex = 0;
			this.allFieldsGroupBox.TabStop = false;
			this.allFieldsGroupBox.Text = "All fields";
			// 
			// dataTreeView
			// 
			this.dataTreeView.AllowDrop = true;
			this.dataTreeView.CurrentControl = null;
			this.dataTreeView.DataSource = null;
			this.dataTreeView.DataSourceTreeType = GarteTo.Reporting.DOM.Design.DataSourceTreeType.ByDataSource;
			this.dataTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataTreeView.HideSelection = false;
			this.lp.SetLocalization(this.dataTreeView, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.dataTreeView.Location = new System.Drawing.Point(3, 16);
			this.dataTreeView.Manager = null;
			this.dataTreeView.Name = "dataTreeView";
			this.dataTreeView.PathSeparator = ".";
			this.dataTreeView.ShowNoneValue = false;
			this.dataTreeView.ShowSpecialFields = true;
			this.dataTreeView.Size = new System.Drawing.Size(198, 413);
			this.dataTreeView.Sorted = true;
			this.dataTreeView.TabIndex = 0;
			this.dataTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataTreeView_DragDrop);
			this.dataTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.dataTreeView_DragOver);
			this.dataTreeView.DoubleClick += new System.EventHandler(this.dataTreeView_DoubleClick);
			this.dataTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.dataTreeView_AfterSelect);
			this.dataTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.dataTreeView_ItemDrag);
			// 
			// toolStrip1
			// 
			this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.moveRightButton,
				this.moveLeftButton,
				this.blankButton,
				this.moveUpButton,
				this.moveDownButton});
			this.lp.SetLocalization(this.toolStrip1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStrip1.Location = new System.Drawing.Point(0, 3);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(24, 117);
			this.toolStrip1.TabIndex = 0;
			// 
			// moveRightButton
			// 
			this.moveRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveRightButton.Image = global::GarteTo.Reporting.Properties.Resources.right;
			this.moveRightButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.moveRightButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "MoveRight", "ToolTipText", "Move right")}));
			this.moveRightButton.Name = "moveRightButton";
			this.moveRightButton.Size = new System.Drawing.Size(22, 20);
			this.moveRightButton.Text = "Move right";
			this.moveRightButton.ToolTipText = "Move right";
			this.moveRightButton.Click += new System.EventHandler(this.moveRightButton_Click);
			// 
			// moveLeftButton
			// 
			this.moveLeftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveLeftButton.Image = global::GarteTo.Reporting.Properties.Resources.left;
			this.moveLeftButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.moveLeftButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "MoveLeft", "ToolTipText", "Move left")}));
			this.moveLeftButton.Name = "moveLeftButton";
			this.moveLeftButton.Size = new System.Drawing.Size(22, 20);
			this.moveLeftButton.Text = "Move left";
			this.moveLeftButton.ToolTipText = "Move left";
			this.moveLeftButton.Click += new System.EventHandler(this.moveLeftButton_Click);
			// 
			// blankButton
			// 
			this.blankButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.blankButton.Image = global::GarteTo.Reporting.Properties.Resources.blank;
			this.blankButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.blankButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.blankButton.Name = "blankButton";
			this.blankButton.Size = new System.Drawing.Size(22, 20);
			this.blankButton.Text = "Add blank";
			this.blankButton.Click += new System.EventHandler(this.blankButton_Click);
			// 
			// moveUpButton
			// 
			this.moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveUpButton.Image = global::GarteTo.Reporting.Properties.Resources.up;
			this.moveUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.moveUpButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "MoveUp", "ToolTipText", "Move up")}));
			this.moveUpButton.Name = "moveUpButton";
			this.moveUpButton.Size = new System.Drawing.Size(22, 20);
			this.moveUpButton.Text = "Move up";
			this.moveUpButton.ToolTipText = "Move up";
			this.moveUpButton.Click += new System.EventHandler(this.moveUpButton_Click);
			// 
			// moveDownButton
			// 
			this.moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveDownButton.Image = global::GarteTo.Reporting.Properties.Resources.down;
			this.moveDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.moveDownButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "MoveDown", "ToolTipText", "Move down")}));
			this.moveDownButton.Name = "moveDownButton";
			this.moveDownButton.Size = new System.Drawing.Size(22, 20);
			this.moveDownButton.Text = "Move down";
			this.moveDownButton.ToolTipText = "Move down";
			this.moveDownButton.Click += new System.EventHandler(this.moveDownButton_Click);
			// 
			// fieldsTabControl
			// 
			this.fieldsTabControl.Controls.Add(this.visibleFieldsTabPage);
			this.fieldsTabControl.Controls.Add(this.groupsTabPage);
			this.fieldsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.fieldsTabControl, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.fieldsTabControl.Location = new System.Drawing.Point(237, 3);
			this.fieldsTabControl.MinimumSize = new System.Drawing.Size(400, 300);
			this.fieldsTabControl.Name = "fieldsTabControl";
			this.fieldsTabControl.SelectedIndex = 0;
			this.fieldsTabControl.Size = new System.Drawing.Size(425, 432);
			this.fieldsTabControl.TabIndex = 0;
			this.fieldsTabControl.SelectedIndexChanged += new System.EventHandler(this.fieldsTabControl_SelectedIndexChanged);
			// 
			// visibleFieldsTabPage
			// 
			this.visibleFieldsTabPage.Controls.Add(this.tableLayoutPanel3);
			this.lp.SetLocalization(this.visibleFieldsTabPage, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "VisibleFields", "Text", "Visible fields"),
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "VisibleFields", "ToolTipText", "Visible fields")}));
			this.visibleFieldsTabPage.Location = new System.Drawing.Point(4, 22);
			this.visibleFieldsTabPage.Name = "visibleFieldsTabPage";
			this.visibleFieldsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.visibleFieldsTabPage.Size = new System.Drawing.Size(417, 406);
			this.visibleFieldsTabPage.TabIndex = 0;
			this.visibleFieldsTabPage.Text = "Visible fields";
			this.visibleFieldsTabPage.ToolTipText = "Visible fields";
			this.visibleFieldsTabPage.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.AutoSize = true;
			this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel3.ColumnCount = 5;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
			this.tableLayoutPanel3.Controls.Add(this.fieldsListView, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.captionLabel, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.captionTextBox, 1, 1);
			this.tableLayoutPanel3.Controls.Add(this.widthLabel, 0, 2);
			this.tableLayoutPanel3.Controls.Add(this.widthTextBox, 1, 2);
			this.tableLayoutPanel3.Controls.Add(this.aggregateComboBox, 4, 2);
			this.tableLayoutPanel3.Controls.Add(this.aggregateLabel, 2, 2);
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel3, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 3;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.Size = new System.Drawing.Size(411, 400);
			this.tableLayoutPanel3.TabIndex = 0;
			// 
			// fieldsListView
			// 
			this.fieldsListView.AllowDrop = true;
			this.fieldsListView.AutoArrange = false;
			this.fieldsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.fieldName,
				this.caption,
				this.width,
				this.aggregate});
			this.tableLayoutPanel3.SetColumnSpan(this.fieldsListView, 5);
			this.fieldsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fieldsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.fieldsListView.HideSelection = false;
			this.fieldsListView.LabelWrap = false;
			this.lp.SetLocalization(this.fieldsListView, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.fieldsListView.Location = new System.Drawing.Point(3, 3);
			this.fieldsListView.MultiSelect = false;
			this.fieldsListView.Name = "fieldsListView";
			this.fieldsListView.Size = new System.Drawing.Size(405, 341);
			this.fieldsListView.TabIndex = 0;
			this.fieldsListView.UseCompatibleStateImageBehavior = false;
			this.fieldsListView.View = System.Windows.Forms.View.Details;
			this.fieldsListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.fieldsListView_DragDrop);
			this.fieldsListView.DragOver += new System.Windows.Forms.DragEventHandler(this.fieldsListView_DragOver);
			this.fieldsListView.SelectedIndexChanged += new System.EventHandler(this.fieldsListView_SelectedIndexChanged);
			this.fieldsListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.fieldsListView_ItemDrag);
			// 
			// fieldName
			// 
			this.lp.SetLocalization(this.fieldName, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "FieldName", "Text", "Field name")}));
			this.fieldName.Text = "Field name";
			this.fieldName.Width = 121;
			// 
			// caption
			// 
			this.lp.SetLocalization(this.caption, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Caption", "Text", "Caption")}));
			this.caption.Text = "Caption";
			this.caption.Width = 80;
			// 
			// width
			// 
			this.lp.SetLocalization(this.width, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Width", "Text", "Width")}));
			this.width.Text = "Width";
			this.width.Width = 50;
			// 
			// aggregate
			// 
			this.lp.SetLocalization(this.aggregate, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Aggregate", "Text", "Aggregate")}));
			this.aggregate.Text = "Aggregate";
			this.aggregate.Width = 139;
			// 
			// captionLabel
			// 
			this.captionLabel.AutoSize = true;
			this.captionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.captionLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Caption", "Text", "Caption")}));
			this.captionLabel.Location = new System.Drawing.Point(3, 347);
			this.captionLabel.Name = "captionLabel";
			this.captionLabel.Size = new System.Drawing.Size(43, 26);
			this.captionLabel.TabIndex = 1;
			this.captionLabel.Text = "Caption";
			this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// captionTextBox
			// 
			this.tableLayoutPanel3.SetColumnSpan(this.captionTextBox, 4);
			this.captionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.captionTextBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.captionTextBox.Location = new System.Drawing.Point(52, 350);
			this.captionTextBox.Name = "captionTextBox";
			this.captionTextBox.Size = new System.Drawing.Size(356, 20);
			this.captionTextBox.TabIndex = 2;
			this.captionTextBox.TextChanged += new System.EventHandler(this.captionTextBox_TextChanged);
			// 
			// widthLabel
			// 
			this.widthLabel.AutoSize = true;
			this.widthLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.widthLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Width", "Text", "Width")}));
			this.widthLabel.Location = new System.Drawing.Point(3, 373);
			this.widthLabel.Name = "widthLabel";
			this.widthLabel.Size = new System.Drawing.Size(43, 27);
			this.widthLabel.TabIndex = 3;
			this.widthLabel.Text = "Width";
			this.widthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// widthTextBox
			// 
			this.widthTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lp.SetLocalization(this.widthTextBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.widthTextBox.Location = new System.Drawing.Point(52, 376);
			this.widthTextBox.Name = "widthTextBox";
			this.widthTextBox.Size = new System.Drawing.Size(84, 20);
			this.widthTextBox.TabIndex = 4;
			this.widthTextBox.TextChanged += new System.EventHandler(this.widthTextBox_TextChanged);
			this.widthTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.widthTextBox_KeyPress);
			// 
			// aggregateComboBox
			// 
			this.aggregateComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.aggregateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.aggregateComboBox.FormattingEnabled = true;
			this.lp.SetLocalization(this.aggregateComboBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.aggregateComboBox.Location = new System.Drawing.Point(204, 376);
			this.aggregateComboBox.Name = "aggregateComboBox";
			this.aggregateComboBox.Size = new System.Drawing.Size(204, 21);
			this.aggregateComboBox.TabIndex = 6;
			this.aggregateComboBox.SelectedIndexChanged += new System.EventHandler(this.aggregateComboBox_SelectedIndexChanged);
			// 
			// aggregateLabel
			// 
			this.aggregateLabel.AutoSize = true;
			this.tableLayoutPanel3.SetColumnSpan(this.aggregateLabel, 2);
			this.aggregateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.aggregateLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Aggregate", "Text", "Aggregate")}));
			this.aggregateLabel.Location = new System.Drawing.Point(142, 373);
			this.aggregateLabel.Name = "aggregateLabel";
			this.aggregateLabel.Size = new System.Drawing.Size(56, 27);
			this.aggregateLabel.TabIndex = 5;
			this.aggregateLabel.Text = "Aggregate";
			this.aggregateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupsTabPage
			// 
			this.groupsTabPage.Controls.Add(this.groupsListBox);
			this.lp.SetLocalization(this.groupsTabPage, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Groups", "Text", "Groups"),
				new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.DataWizardControl", "Groups", "ToolTipText", "Groups")}));
			this.groupsTabPage.Location = new System.Drawing.Point(4, 22);
			this.groupsTabPage.Name = "groupsTabPage";
			this.groupsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.groupsTabPage.Size = new System.Drawing.Size(417, 406);
			this.groupsTabPage.TabIndex = 1;
			this.groupsTabPage.Text = "Groups";
			this.groupsTabPage.ToolTipText = "Groups";
			this.groupsTabPage.UseVisualStyleBackColor = true;
			// 
			// groupsListBox
			// 
			this.groupsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupsListBox.FormattingEnabled = true;
			this.lp.SetLocalization(this.groupsListBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.groupsListBox.Location = new System.Drawing.Point(3, 3);
			this.groupsListBox.Name = "groupsListBox";
			this.groupsListBox.Size = new System.Drawing.Size(411, 394);
			this.groupsListBox.TabIndex = 0;
			this.groupsListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupsListBox_DragDrop);
			this.groupsListBox.SelectedIndexChanged += new System.EventHandler(this.groupsListBox_SelectedIndexChanged);
			this.groupsListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.groupsListBox_MouseDown);
			this.groupsListBox.DragOver += new System.Windows.Forms.DragEventHandler(this.groupsListBox_DragOver);
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// DataWizardControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "DataWizardControl";
			this.Size = new System.Drawing.Size(671, 500);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.PerformLayout();
			this.toolStripContainer1.RightToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.RightToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.allFieldsGroupBox.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.fieldsTabControl.ResumeLayout(false);
			this.visibleFieldsTabPage.ResumeLayout(false);
			this.visibleFieldsTabPage.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.groupsTabPage.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
