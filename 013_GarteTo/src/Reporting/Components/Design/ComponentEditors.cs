using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarteTo.Reporting.Components.Design
{
	/// <summary>
	/// The property-grid editor of a data source collection: a dialog holding the editor control.
	/// </summary>
	public class ObjectPointerCollectionEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || provider == null)
				return value;
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return value;
			using (Form form = new Form())
			{
				ObjectPointerCollectionEditorControl control = new ObjectPointerCollectionEditorControl(context, (ObjectPointerCollection)value);
				control.Reference = (IReferenceService)provider.GetService(typeof(IReferenceService));
				control.Dock = DockStyle.Fill;
				form.Text = "Data Sources";
				form.Size = new Size(500, 400);
				form.Controls.Add(control);
				Button ok = new Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.Dock = DockStyle.Bottom;
				form.Controls.Add(ok);
				if (edSvc.ShowDialog(form) == DialogResult.OK && control.IsObjectPointerCollectionChange)
					return control.Objects;
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}

	/// <summary>
	/// Chooses the template file of a file report slot.
	/// </summary>
	public class FileReportSlotFileNameEditor : FileNameEditor
	{
		protected override void InitializeDialog(OpenFileDialog openFileDialog)
		{
			base.InitializeDialog(openFileDialog);
			openFileDialog.Filter = "Report templates (*.rst)|*.rst|All files (*.*)|*.*";
		}
	}

	/// <summary>
	/// Edits the name of one data source and the component it points at.
	/// </summary>
	internal class EditObjectNameForm : Form
	{
		private ObjectPointer editObject;
		private List<string> usedNames;
		private TextBox nameBox = new TextBox();
		private ComboBox itemBox = new ComboBox();

		public EditObjectNameForm(IReferenceService reference, ObjectPointer editObject)
			: this(reference, editObject, new List<string>())
		{
		}

		public EditObjectNameForm(IReferenceService reference, ObjectPointer editObject, List<string> usedNames)
			: this(editObject, usedNames, reference != null ? reference.GetReferences() : new object[0])
		{
		}

		public EditObjectNameForm(ITypeDescriptorContext context, ObjectPointer editObject)
			: this(context, editObject, new List<string>())
		{
		}

		public EditObjectNameForm(ITypeDescriptorContext context, ObjectPointer editObject, List<string> usedNames)
			: this(editObject, usedNames, GetComponents(context))
		{
		}

		private static object[] GetComponents(ITypeDescriptorContext context)
		{
			if (context == null || context.Container == null)
				return new object[0];
			IComponent[] result = new IComponent[context.Container.Components.Count];
			context.Container.Components.CopyTo(result, 0);
			return result;
		}

		private EditObjectNameForm(ObjectPointer editObject, List<string> usedNames, object[] items)
		{
			this.editObject = editObject;
			this.usedNames = usedNames;
			Text = "Data Source";
			Size = new Size(360, 160);
			nameBox.Text = editObject.Name;
			nameBox.Dock = DockStyle.Top;
			itemBox.DropDownStyle = ComboBoxStyle.DropDownList;
			itemBox.Dock = DockStyle.Top;
			foreach (object item in items)
				itemBox.Items.Add(item);
			if (editObject.Item != null && !itemBox.Items.Contains(editObject.Item))
				itemBox.Items.Add(editObject.Item);
			itemBox.SelectedItem = editObject.Item;
			Button ok = new Button();
			ok.Text = "OK";
			ok.Dock = DockStyle.Bottom;
			ok.Click += delegate
			{
				string name = nameBox.Text.Trim();
				// A name must be new unless it is the object's own.
				if (name.Length == 0 || (name != editObject.Name && this.usedNames.Contains(name)))
					return;
				this.editObject.Name = name;
				this.editObject.Item = itemBox.SelectedItem;
				DialogResult = DialogResult.OK;
			};
			Controls.Add(itemBox);
			Controls.Add(nameBox);
			Controls.Add(ok);
		}

		public ObjectPointer EditObject
		{
			get { return editObject; }
		}
	}
}
