using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarteTo.Framework.Localization.Design
{
	/// <summary>
	/// Edits the localization bindings of a component in the bindings dialog.
	/// </summary>
	internal class LocalizationBindingCollectionEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			LocalizationBindCollection collection = value as LocalizationBindCollection;
			IWindowsFormsEditorService edSvc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if(collection == null || edSvc == null || context == null)
				return value;
			using(LocalizationBindingCollectionEditorForm form = new LocalizationBindingCollectionEditorForm(collection, context.Instance))
			{
				if(edSvc.ShowDialog(form) == DialogResult.OK)
					context.OnComponentChanged();
			}
			return value;
		}
	}

	/// <summary>
	/// Picks the localization key of a provider in the key dialog.
	/// </summary>
	internal class LocalizationKeyEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService edSvc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if(edSvc == null)
				return value;
			using(LocalizationKeyEditorForm form = new LocalizationKeyEditorForm())
			{
				form.Key = value as string;
				if(edSvc.ShowDialog(form) == DialogResult.OK)
					return form.Key;
			}
			return value;
		}
	}

	/// <summary>
	/// Edits the strings of one section of a localization file in a grid of name and text.
	/// </summary>
	internal class LocalizationFileDesignerForm : Form
	{
		private LocalizationFile file;
		private ComboBox sectionComboBox = new ComboBox();
		private DataGridView grid = new DataGridView();

		private LocalizationFileDesignerForm(LocalizationFile file, string section)
		{
			this.file = file;
			Text = "Localization file";
			ClientSize = new Size(480, 360);
			sectionComboBox.Dock = DockStyle.Top;
			foreach(string name in file.GetSectionIdentifiers())
				sectionComboBox.Items.Add(name);
			sectionComboBox.Text = section;
			sectionComboBox.TextChanged += delegate { LoadStrings(); };
			grid.Dock = DockStyle.Fill;
			grid.Columns.Add("Name", "Name");
			grid.Columns.Add("Text", "Text");
			Controls.Add(grid);
			Controls.Add(sectionComboBox);
			Controls.Add(GarteTo.Framework.Drawing.Design.FillEditorForm.CreateButtons(this));
			LoadStrings();
		}

		private string loadedSection;

		private void LoadStrings()
		{
			SaveStrings();
			grid.Rows.Clear();
			loadedSection = sectionComboBox.Text;
			foreach(string name in file.GetStringIdentifiers(loadedSection))
				grid.Rows.Add(name, file.GetString(loadedSection, name, ""));
		}

		private void SaveStrings()
		{
			if(string.IsNullOrEmpty(loadedSection))
				return;
			foreach(DataGridViewRow row in grid.Rows)
			{
				string name = row.Cells[0].Value as string;
				if(!string.IsNullOrEmpty(name))
					file.SetString(loadedSection, name, (row.Cells[1].Value as string) ?? "");
			}
		}

		public static DialogResult ShowDialog(LocalizationFile file, ref string section)
		{
			if(file == null)
				return DialogResult.Cancel;
			using(LocalizationFileDesignerForm form = new LocalizationFileDesignerForm(file, section))
			{
				DialogResult result = form.ShowDialog();
				if(result == DialogResult.OK)
				{
					form.SaveStrings();
					section = form.sectionComboBox.Text;
				}
				return result;
			}
		}
	}
}
