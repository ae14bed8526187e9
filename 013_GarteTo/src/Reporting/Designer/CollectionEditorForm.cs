using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// Edits a list of items (e.g. a subreport's parameters) on a copy: SetList takes copies of the
	/// items (clones where the item can be cloned), Add makes a new item of the list's item type,
	/// Remove drops the selected one, and the property grid edits it. GetList returns the edited
	/// copy; the caller puts it in place on OK.
	/// </summary>
	internal class CollectionEditorForm : Form
	{
		private ReportDesigner designer;
		private ArrayList items = new ArrayList();
		private Type itemType = typeof(object);
		private ListBox listBox = new ListBox();
		private PropertyGrid grid = new PropertyGrid();

		public CollectionEditorForm(ReportDesigner designer)
		{
			this.designer = designer;
			Text = "Collection Editor";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(520, 360);
			listBox.SetBounds(8, 8, 200, 280);
			listBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
			listBox.SelectedIndexChanged += delegate { grid.SelectedObject = listBox.SelectedItem; };
			grid.SetBounds(216, 8, 296, 312);
			grid.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			grid.ToolbarVisible = false;
			grid.PropertyValueChanged += delegate { RefreshList(listBox.SelectedIndex); };
			Button add = new Button();
			add.Text = "Add";
			add.SetBounds(8, 295, 96, 25);
			add.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			add.Click += delegate
			{
				items.Add(Activator.CreateInstance(itemType));
				RefreshList(items.Count - 1);
			};
			Button remove = new Button();
			remove.Text = "Remove";
			remove.SetBounds(112, 295, 96, 25);
			remove.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			remove.Click += delegate
			{
				int index = listBox.SelectedIndex;
				if (index >= 0)
				{
					items.RemoveAt(index);
					RefreshList(Math.Min(index, items.Count - 1));
				}
			};
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(356, 328, 75, 25);
			ok.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(437, 328, 75, 25);
			cancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			Controls.AddRange(new Control[] { listBox, grid, add, remove, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The item type is the type of the list's int indexer (object for a plain list).
		/// </summary>
		public void SetList(IList list)
		{
			PropertyInfo indexer = list.GetType().GetProperty("Item", new Type[] { typeof(int) });
			if (indexer != null)
				itemType = indexer.PropertyType;
			items.Clear();
			foreach (object item in list)
				items.Add(item is ICloneable ? ((ICloneable)item).Clone() : item);
			RefreshList(items.Count > 0 ? 0 : -1);
		}

		public IList GetList()
		{
			return items;
		}

		private void RefreshList(int selected)
		{
			listBox.BeginUpdate();
			listBox.Items.Clear();
			foreach (object item in items)
				listBox.Items.Add(item);
			listBox.EndUpdate();
			listBox.SelectedIndex = selected;
			if (selected < 0)
				grid.SelectedObject = null;
		}

		protected override void OnLoad(EventArgs e)
		{
			// The designer's form owns the dialog, so it stays above it.
			if (Owner == null && designer != null)
				Owner = designer.FindForm();
			base.OnLoad(e);
		}
	}
}
