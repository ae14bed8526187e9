/*
 * Lets a user edit a named collection of object pointers shown in a list box, where each list item
 * is one ObjectPointer. Add, Edit and Delete change those items through EditObjectNameForm dialogs
 * or a Yes/No prompt. The collection is copied into the list when it is set and rebuilt from the
 * list each time it is read, so the list box holds the live state. Each add attempt, each edit
 * dialog and each delete attempt sets the change flag, which raises ValueChanged. The Edit and
 * Delete buttons are enabled or disabled to follow the current selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Components.Design
{
    internal partial class ObjectPointerCollectionEditorControl : UserControl
    {
        private IDesignerHost host;
        private IReferenceService reference;
        private ITypeDescriptorContext context;
        /// <summary>
        /// Set true after each add attempt, edit dialog or delete attempt; the property setter, not
        /// this field, raises ValueChanged.
        /// </summary>
        private bool isObjectPointerCollectionChange = false;
        public ObjectPointerCollectionEditorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null collection is replaced by an empty one built from two empty arrays, so the list
        /// starts filled or empty but never stale. UpdateControls then turns Edit and Delete off,
        /// since no item is selected yet.
        /// </summary>
        public ObjectPointerCollectionEditorControl(ITypeDescriptorContext context, ObjectPointerCollection objects) : this()
        {
            this.context = context;
            if (objects != null)
                UpdateObjects(objects);
            else
                UpdateObjects(new ObjectPointerCollection(new String[] {}, new object[]{}));
            UpdateControls();
        }

        public IDesignerHost Host
        {
            set
            {
                if (host != value)
                    host = value;
            }
        }

        /// <summary>
        /// When non-null, the add and edit dialogs are built from this service instead of from the
        /// context passed to the constructor.
        /// </summary>
        public IReferenceService Reference
        {
            get { return reference; }
            set
            {
                if (reference != value)
                    reference = value;
            }
        }


        /// <summary>
        /// Reading builds a new collection from the list items, so adding to the returned object
        /// does not touch the list. Assigning replaces the list items and raises ValueChanged;
        /// assigning null also raises it but leaves the list as it was.
        /// </summary>
        public ObjectPointerCollection Objects
        {
            get { return ReturnObjects(); }
            set
            {
                UpdateObjects(value);
                OnValueChanged(new EventArgs());
            }
        }

        public bool IsObjectPointerCollectionChange
        {
            get { return isObjectPointerCollectionChange; }
            // Setting true raises ValueChanged before the field is stored, so a handler that reads
            // this property still sees the previous value. Setting false raises nothing.
            set
            {
                if (value)
                    OnValueChanged(new EventArgs());
                isObjectPointerCollectionChange = value;
            }
        }

        public event EventHandler ValueChanged;
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// Copies the items in list order, so the collection's order follows the list. Every item
        /// must be an ObjectPointer or the cast throws.
        /// </summary>
        private ObjectPointerCollection ReturnObjects()
        {
            ObjectPointerCollection coll = new ObjectPointerCollection(new String[] { }, new object[] { });
            for (int i = 0; i < nameListBox.Items.Count; i++)
            {
                ObjectPointer pointer = (ObjectPointer)nameListBox.Items[i];
                coll.Add(pointer.Name, pointer.Item);
            }
            return coll;
        }

        /// <summary>
        /// Each key is looked up through the indexer and wrapped in a new ObjectPointer before it
        /// goes into the list.
        /// </summary>
        private void UpdateObjects(ObjectPointerCollection obj)
        {
            if (obj != null)
            {
                nameListBox.Items.Clear();
                	foreach (string key in obj.Keys)
                        nameListBox.Items.Add(new ObjectPointer(key, obj[key]));
            }
        }

        private void UpdateControls()
        {
            // Delete also needs a selection, so with an empty list or no selected item both
            // buttons are off.
            editButton.Enabled = nameListBox.SelectedIndex != -1;
            deleteButton.Enabled = nameListBox.Items.Count > 0 && editButton.Enabled;
        }

        private void AddName()
        {
            // A new entry starts as "New_Name" with no item. Unlike an edit, the add dialog also
            // receives the existing names from CreateList.
            ObjectPointer dataBindingField = new ObjectPointer("New_Name", null);
            if (reference != null)
            {
                using (EditObjectNameForm form = new EditObjectNameForm(reference, dataBindingField, CreateList()))
                    AddName(form);
            }
            else
            {
                using (EditObjectNameForm form = new EditObjectNameForm(context, dataBindingField, CreateList()))
                    AddName(form);
            }
        }

        private void AddName(EditObjectNameForm form)
        {
            // Only OK adds the pointer and selects it; the change flag is set even when the dialog
            // is cancelled.
            if (form.ShowDialog() == DialogResult.OK)
            {
                nameListBox.Items.Add(form.EditObject);
                nameListBox.Update();
                nameListBox.SelectedIndex = nameListBox.Items.IndexOf(form.EditObject);
            }
            IsObjectPointerCollectionChange = true;
        }

        private void EditName()
        {
            // With no selection no dialog opens and the change flag stays unset.
            if (nameListBox.SelectedIndex != -1)
            {
                ObjectPointer dataBindingField = (ObjectPointer)nameListBox.SelectedItem;
                if (reference != null)
                {
                    using (EditObjectNameForm form = new EditObjectNameForm(reference, dataBindingField))
                        EditName(form);
                }
                else
                {
                    using (EditObjectNameForm form = new EditObjectNameForm(context, dataBindingField))
                        EditName(form);
                }
            }
        }

        private List<string> CreateList()
        {
            List<String> result = new List<string>();
            for (int i = 0; i < nameListBox.Items.Count; ++i)
                result.Add(((ObjectPointer)nameListBox.Items[i]).Name);
            return result;
        }

        private void EditName(EditObjectNameForm form)
        {
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Replaces the selected item with the dialog's object; Refresh redraws the row
                // text.
                nameListBox.Items[nameListBox.SelectedIndex] = form.EditObject;
                nameListBox.Refresh();
            }
            IsObjectPointerCollectionChange = true;
        }

        private void DeleteName()
        {
            // After removal the same index stays selected, or the new last item if the last one
            // was removed. With 3 items, deleting index 2 selects index 1, and deleting index 0
            // selects the former second item, now at index 0.
            int index = nameListBox.SelectedIndex;
            if (index != -1)
            {
                nameListBox.Items.RemoveAt(index);
                if (index < nameListBox.Items.Count)
                    nameListBox.SelectedIndex = index;
                else if (nameListBox.Items.Count > 0)
                    nameListBox.SelectedIndex = nameListBox.Items.Count - 1;
            }
            // Set even when nothing was selected and nothing was removed.
            IsObjectPointerCollectionChange = true;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            AddName();
            UpdateControls();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            String message = Language.CurrentLanguage.GetString("Reporting.Components.Design.ObjectPointerCollectionEditorForm",
                "DeleteDataSource",
                "Delete data source?");
            // Deletion and the button update run only on Yes; No leaves the list and the change
            // flag untouched.
            if (MessageBox.Show(message, "Report Sharp-Shooter",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DeleteName();
                UpdateControls();
            }

        }

        private void editButton_Click(object sender, EventArgs e)
        {
            EditName();
        }

        private void nameListBox_DoubleClick(object sender, EventArgs e)
        {
            EditName();
        }

        private void nameListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void ObjectPointerCollectionEditorForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lp.Localize();
            // Buttons are synced with the selection again once the control has loaded and
            // localized.
            UpdateControls();
        }
   }
}
