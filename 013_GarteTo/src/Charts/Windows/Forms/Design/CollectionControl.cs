/*
 * Edits an ordered list of objects in a list box, with a side tool bar of up, down, add and remove
 * buttons. Callers load items through CollectionItems, set ElementType so Add can create items,
 * and read the edited list back as a fresh copy. Each button handler changes the list box and then
 * calls UpdateState. UpdateState enables the buttons to match the selection and raises
 * SelectedItemChange; selection changes in the list box also reach it. Handlers assume their
 * button was enabled, so a valid selection exists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Framework.Localization;

namespace GarteTo.Charts.Windows.Forms.Design
{
	internal class CollectionControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.ToolBarButton upToolBarButton;
		private System.Windows.Forms.ToolBarButton downToolBarButton;
		private System.Windows.Forms.ToolBarButton addToolBarButton;
		private System.Windows.Forms.ToolBarButton delToolBarButton;
		private System.Windows.Forms.ToolBarButton separator;
		private System.Windows.Forms.ListBox itemsListBox;
		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;
		private GarteTo.Framework.Localization.LocalizationProvider localizationProvider1;
		private ToolBar toolBar;

		/// <summary>
		/// This is the backing delegate for SelectedItemChange; UpdateState invokes it with null
		/// event data.
		/// </summary>
		private EventHandler selectedItemChange;
		/// <summary>
		/// Raised when selected item changed.
		/// </summary>
		public event EventHandler SelectedItemChange
		{
			add
			{
				selectedItemChange += value;
			}
			remove
			{
				selectedItemChange -= value;
			}
		}

		/// <summary>
		/// Gets or sets the objects of collection .
		/// </summary>
		public IList CollectionItems
		{
			get
			{
				// The getter returns a copy, so changing the returned list leaves the list box
				// untouched; assign CollectionItems to push changes back.
				ArrayList items = new ArrayList();
				for (int i = 0; i < itemsListBox.Items.Count; i++)
				{
					items.Add(itemsListBox.Items[i]);
				}
				return items;
			}
			set
			{
				itemsListBox.Items.Clear();
				for (int i = 0; i < value.Count; i++)
				{
					itemsListBox.Items.Add(value[i]);
				}

				// For an empty list, -1 is passed, which the SelectedIndex setter ignores, so
				// nothing stays selected.
				SelectedIndex = itemsListBox.Items.Count > 0 ? 0 : -1;
			}
		}
		/// <summary>
		/// Gets or sets the current item of collection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedItem
		{
			get
			{
				return itemsListBox.SelectedItem;
			}
			set
			{
				itemsListBox.SelectedItem = value;
			}
		}

		/// <summary>
		/// Gets or sets the index of current item.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get
			{
				return itemsListBox.SelectedIndex;
			}
			set
			{
				// Out-of-range values, including -1, are ignored rather than clearing the
				// selection. The current index is skipped so SelectedIndexChanged is not raised
				// again.
				if (itemsListBox.Items.Count > value && value >= 0 && itemsListBox.SelectedIndex != value)
				{
					itemsListBox.SelectedIndex = value;
				}
			}
		}

		/// <summary>
		/// This must be set to a type with a public parameterless constructor before the add button
		/// is used, because OnAddButtonClick creates items through Activator.CreateInstance.
		/// </summary>
		private Type elementType;
		/// <summary>
		/// Gets or sets type of collection items.
		/// </summary>
		public Type ElementType
		{
			get
			{
				return elementType;
			}
			set
			{
				elementType = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionControl"/> class.
		/// </summary>
		public CollectionControl()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectionControl));
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.itemsListBox = new System.Windows.Forms.ListBox();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.upToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.downToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.separator = new System.Windows.Forms.ToolBarButton();
			this.addToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.delToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.localizationProvider1 = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			this.groupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.itemsListBox,
																					this.toolBar});
			this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.localizationProvider1.SetLocalization(this.groupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(111, 143);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			// 
			// itemsListBox
			// 
			this.itemsListBox.AllowDrop = true;
			this.itemsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.localizationProvider1.SetLocalization(this.itemsListBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.itemsListBox.Location = new System.Drawing.Point(3, 16);
			this.itemsListBox.Name = "itemsListBox";
			this.itemsListBox.Size = new System.Drawing.Size(81, 121);
			this.itemsListBox.TabIndex = 2;
			this.itemsListBox.SelectedIndexChanged += new System.EventHandler(this.ItemsListBoxSelectedIndexChanged);
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.upToolBarButton,
																					   this.downToolBarButton,
																					   this.separator,
																					   this.addToolBarButton,
																					   this.delToolBarButton});
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageList;
			this.localizationProvider1.SetLocalization(this.toolBar, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolBar.Location = new System.Drawing.Point(84, 16);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(24, 124);
			this.toolBar.TabIndex = 1;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBarButtonClick);
			// 
			// upToolBarButton
			// 
			this.upToolBarButton.ImageIndex = 0;
			this.localizationProvider1.SetLocalization(this.upToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.Design.CollectionControl", "UpButtonToolTipText", "ToolTipText", "Up")}));
			this.upToolBarButton.Name = "upToolBarButton";
			this.upToolBarButton.ToolTipText = "Up";
			// 
			// downToolBarButton
			// 
			this.downToolBarButton.ImageIndex = 1;
			this.localizationProvider1.SetLocalization(this.downToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.Design.CollectionControl", "DownButtonToolTipText", "ToolTipText", "Down")}));
			this.downToolBarButton.Name = "downToolBarButton";
			// 
			// separator
			// 
			this.localizationProvider1.SetLocalization(this.separator, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.separator.Name = "separator";
			this.separator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// addToolBarButton
			// 
			this.addToolBarButton.ImageIndex = 2;
			this.localizationProvider1.SetLocalization(this.addToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.Design.CollectionControl", "AddButtonToolTipText", "ToolTipText", "Add")}));
			this.addToolBarButton.Name = "addToolBarButton";
			// 
			// delToolBarButton
			// 
			this.delToolBarButton.ImageIndex = 3;
			this.localizationProvider1.SetLocalization(this.delToolBarButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Charts.Windows.Forms.Design.CollectionControl", "RemoveButtonToolTipText", "ToolTipText", "Remove")}));
			this.delToolBarButton.Name = "delToolBarButton";
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.localizationProvider1.SetLocalization(this.imageList, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.imageList.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			this.imageList.Images.SetKeyName(4, "");
			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.Controls.Add(this.groupBox);
			this.localizationProvider1.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.localizationProvider1, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.Name = "CollectionControl";
			this.Size = new System.Drawing.Size(111, 143);
			this.groupBox.ResumeLayout(false);
			this.groupBox.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Updates state of buttons.
		/// </summary>
		public void UpdateState()
		{
			delToolBarButton.Enabled = SelectedItem != null;
			// Up needs an item above the selection and down needs one below. With 3 items and
			// index 2 selected, up is enabled and down is not, since 2 < 2 is false.
			upToolBarButton.Enabled = itemsListBox.SelectedIndex > 0;
			downToolBarButton.Enabled = (itemsListBox.SelectedIndex >= 0) && (itemsListBox.SelectedIndex < itemsListBox.Items.Count - 1);

			// The event is raised with null EventArgs, so handlers must not read the argument.
			if (selectedItemChange != null) selectedItemChange(this, null);
		}
		/// <summary>
		/// Moves the selected item one position up.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected void OnUpButtonClick(EventArgs e)
		{
			// Precondition: the index is above 0, which UpdateState ensures by enabling the up
			// button only then.
			int selIndex = itemsListBox.SelectedIndex;
			object selItem = itemsListBox.Items[selIndex];
			itemsListBox.Items.RemoveAt(selIndex);
			itemsListBox.Items.Insert(selIndex - 1, selItem);
			// Removal changes the selection, so the moved object is reselected at its new
			// position.
			itemsListBox.SelectedItem = selItem;
			UpdateState();
		}

		/// <summary>
		/// Moves the selected item one position down.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected void OnDownButtonClick(EventArgs e)
		{
			int selIndex = itemsListBox.SelectedIndex;
			object selItem = itemsListBox.Items[selIndex];
			itemsListBox.Items.RemoveAt(selIndex);
			// The count here is already one lower. With 4 items and index 2 selected, removal
			// leaves 3, 3 < 3 fails, and the item is appended at index 3.
			if (selIndex + 1 < itemsListBox.Items.Count)
				itemsListBox.Items.Insert(selIndex + 1, selItem);
			else
				itemsListBox.Items.Add(selItem);
			itemsListBox.SelectedItem = selItem;
			UpdateState();
		}

		/// <summary>
		/// Adds a new item of the element type and selects it.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected void OnAddButtonClick(EventArgs e)
		{
			// elementType must be set; the item is created with its parameterless constructor.
			object newItem = Activator.CreateInstance(elementType);
			itemsListBox.Items.Add(newItem);
			// Selecting the new last item raises SelectedIndexChanged, which already calls
			// UpdateState, so the call below runs it a second time.
			itemsListBox.SelectedIndex = itemsListBox.Items.Count - 1;
			UpdateState();
		}

		/// <summary>
		/// Removes the selected item.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected void OnRemoveButtonClick(EventArgs e)
		{
			int selIndex = itemsListBox.SelectedIndex;
			// The selection stays at the same position if an item follows, else it moves to the
			// new last item. With 3 items and index 2 removed, 2 remain and index 1 is selected;
			// removing the only item sets -1.
			itemsListBox.Items.RemoveAt(selIndex);
			if (selIndex < itemsListBox.Items.Count)
				itemsListBox.SelectedIndex = selIndex;
			else
				itemsListBox.SelectedIndex = selIndex - 1;
			UpdateState();
		}
		/// <summary>
		/// Handles the <see cref="ToolBar.ButtonClick"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ToolBar.ButtonClick"/> event.</param>
		protected virtual void ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Buttons are matched by reference; the separator and any other button fall through
			// with no action.
			if (e.Button == upToolBarButton)
			{
				OnUpButtonClick(null);
				return;
			}
			if (e.Button == downToolBarButton)
			{
				OnDownButtonClick(null);
				return;
			}
			if (e.Button == addToolBarButton)
			{
				OnAddButtonClick(null);
				return;
			}
			if (e.Button == delToolBarButton)
				OnRemoveButtonClick(null);
		}
		/// <summary>
		/// Updates buttons state.
		/// </summary>
		public void Initialize()
		{
			// The tool bar is enabled here so that the button states are set by UpdateState.
			toolBar.Enabled = true;
			UpdateState();
		}
		/// <summary>
		/// Handles the <see cref="ListBox.SelectedIndexChanged"/> event of the <see cref="ListBox"/> object.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ListBox.SelectedIndexChanged"/> event.</param>
		protected void ItemsListBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateState();
		}
		/// <summary>
		/// Updates the selected item in list.
		/// </summary>
		public void UpdateSelectedItem()
		{
			// Writing the same object back at its index makes the list box refresh that entry's
			// text after the item was edited elsewhere.
			int index = itemsListBox.SelectedIndex;
			if (index >= 0)
				itemsListBox.Items[index] = itemsListBox.Items[index];
		}
		/// <summary>
		/// Raises the <see cref="UserControl.Load"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			// Localization runs after base.OnLoad, so the tool tip bindings from
			// InitializeComponent are applied once Load subscribers have run.
			base.OnLoad(e);
			localizationProvider1.Localize();
		}

	}
}
