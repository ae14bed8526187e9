/*
 * Dialog that lets a user choose which writable string properties of an object are bound to
 * localization strings, and pick the section and string for each. Each candidate property is
 * wrapped in a LocalizationBindPresent item in a checked list. The panel of section, string and
 * value controls edits the selected item, and RefreshBind copies those controls back into the item
 * held in oldBind before the selection moves. On OK, Closing rejects any checked item that lacks a
 * section or string name. Closed then rebuilds the collection from the checked items and
 * re-localizes with the default language.
 */
using System;
using System.Collections.Specialized;


namespace GarteTo.Framework.Localization.Design
{
	/// <summary>
	/// Dialog for editing the localization bindings of an object's string properties.
	/// </summary>
	internal class LocalizationBindingCollectionEditorForm : System.Windows.Forms.Form
	{
		#region private class LocalizationBindPresent
		/// <summary>
		/// Editable working copy of one binding, shown in the list by its property name. CreateBind
		/// turns it back into a LocalizationBind.
		/// </summary>
		private class LocalizationBindPresent
		{
			public LocalizationBindPresent(LocalizationBind localisationBind)
			{
				this.PropertyName = localisationBind.ProperyName;
				this.SectionName = localisationBind.SectionName;
				this.StringName = localisationBind.StringName;
				this.DefaultValue = localisationBind.DefaultValue;
			}

			/// <summary>
			/// Used for properties that are not yet bound. The section starts as the current
			/// section, and the string name stays empty until the user picks one.
			/// </summary>
			public LocalizationBindPresent(string propertyName,string sectionName)
			{
				this.PropertyName = propertyName;
				this.sectionName = sectionName;
			}

			private string propertyName = "";
			private string sectionName = "";
			private string stringName = "";
			private string defaultValue = "";

			private LocalizationBindPresent()
			{
			}
			public string PropertyName
			{
				get {return propertyName;}
				set {propertyName = value;}
				
			}
			public string SectionName
			{
				get {return sectionName;}
				set {sectionName = value;}
			}
			public string StringName
			{
				get {return stringName;}
				set {stringName = value;}
			}
			public string DefaultValue
			{
				get {return defaultValue;}
				set {defaultValue = value;}
			}
			/// <summary>
			/// The section, string name and default value are whatever RefreshBind last copied from
			/// the panel.
			/// </summary>
			public LocalizationBind CreateBind()
			{
				return new LocalizationBind(this.SectionName,stringName,this.PropertyName,this.DefaultValue);
			}

			public override string ToString()
			{
				return this.PropertyName;
			}
		}
		#endregion
		#region contructor
		/// <summary>
		/// The collection is changed only when the dialog closes with OK. Cancel leaves it
		/// untouched.
		/// </summary>
		public LocalizationBindingCollectionEditorForm(LocalizationBindCollection collection,object instance)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.instance = instance;
			this.collection = collection;
		}
		#endregion
		#region dispose code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.CheckedListBox propertiesListBox;
		private System.Windows.Forms.Button editLocalizationFileButton;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox valueTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox stringComboBox;
		private System.Windows.Forms.ComboBox sectionComboBox;

		private System.ComponentModel.Container components = null;
		private object instance;
		private LocalizationBindCollection collection;
		/// <summary>
		/// The item whose values the panel currently shows. RefreshBind writes the panel back into
		/// it, and SelectChange replaces it.
		/// </summary>
		private LocalizationBindPresent oldBind = null;
		/// <summary>
		/// Last section picked in the section combo box. New unbound items start with it as their
		/// section name.
		/// </summary>
		private string currentSection = "";
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.propertiesListBox = new System.Windows.Forms.CheckedListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.editLocalizationFileButton = new System.Windows.Forms.Button();
			this.panel = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.valueTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.stringComboBox = new System.Windows.Forms.ComboBox();
			this.sectionComboBox = new System.Windows.Forms.ComboBox();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// propertiesListBox
			// 
			this.propertiesListBox.HorizontalScrollbar = true;
			this.propertiesListBox.Location = new System.Drawing.Point(8, 8);
			this.propertiesListBox.Name = "propertiesListBox";
			this.propertiesListBox.Size = new System.Drawing.Size(216, 169);
			this.propertiesListBox.Sorted = true;
			this.propertiesListBox.TabIndex = 0;
			this.propertiesListBox.SelectedIndexChanged += new System.EventHandler(this.propertiesListBox_SelectedIndexChanged);
			this.propertiesListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.propertiesListBox_ItemCheck);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(416, 200);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(72, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(496, 200);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(72, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			// 
			// editLocalizationFileButton
			// 
			this.editLocalizationFileButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.editLocalizationFileButton.Location = new System.Drawing.Point(440, 160);
			this.editLocalizationFileButton.Name = "editLocalizationFileButton";
			this.editLocalizationFileButton.Size = new System.Drawing.Size(128, 23);
			this.editLocalizationFileButton.TabIndex = 2;
			this.editLocalizationFileButton.Text = "Edit localization file";
			this.editLocalizationFileButton.Click += new System.EventHandler(this.editLocalizationFileButton_Click);
			// 
			// panel
			// 
			this.panel.Controls.Add(this.label3);
			this.panel.Controls.Add(this.valueTextBox);
			this.panel.Controls.Add(this.label2);
			this.panel.Controls.Add(this.label1);
			this.panel.Controls.Add(this.stringComboBox);
			this.panel.Controls.Add(this.sectionComboBox);
			this.panel.Enabled = false;
			this.panel.Location = new System.Drawing.Point(232, 8);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(344, 144);
			this.panel.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(0, 104);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Deffault value";
			// 
			// valueTextBox
			// 
			this.valueTextBox.Location = new System.Drawing.Point(0, 120);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.ReadOnly = true;
			this.valueTextBox.Size = new System.Drawing.Size(336, 20);
			this.valueTextBox.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(0, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "String";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Section";
			// 
			// stringComboBox
			// 
			this.stringComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.stringComboBox.Location = new System.Drawing.Point(0, 72);
			this.stringComboBox.Name = "stringComboBox";
			this.stringComboBox.Size = new System.Drawing.Size(336, 21);
			this.stringComboBox.Sorted = true;
			this.stringComboBox.TabIndex = 3;
			this.stringComboBox.SelectedIndexChanged += new System.EventHandler(this.stringComboBox_SelectedIndexChanged);
			// 
			// sectionComboBox
			// 
			this.sectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sectionComboBox.Location = new System.Drawing.Point(0, 24);
			this.sectionComboBox.Name = "sectionComboBox";
			this.sectionComboBox.Size = new System.Drawing.Size(336, 21);
			this.sectionComboBox.Sorted = true;
			this.sectionComboBox.TabIndex = 1;
			this.sectionComboBox.SelectedIndexChanged += new System.EventHandler(this.sectionComboBox_SelectedIndexChanged);
			// 
			// LocalizationBindingCollectionEditorForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(578, 232);
			this.Controls.Add(this.panel);
			this.Controls.Add(this.editLocalizationFileButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.propertiesListBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LocalizationBindingCollectionEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Localization Bindings Editor";
			this.Load += new System.EventHandler(this.LocalizationBindingCollectionEditorForm_Load);
			this.Closed += new System.EventHandler(this.LocalizationBindingCollectionEditorForm_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.LocalizationBindingCollectionEditorForm_Closing);
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region properties
		public string CurrentSection
		{
			get { return currentSection; }
			set { currentSection = value;}
		}

		public LocalizationBindCollection Collection
		{
			get {return collection;}
		}
		#endregion
		#region init lists
		/// <summary>
		/// Lists only string properties that are writable and not design-time only. Properties
		/// already in the collection are added checked and keep their stored binding.
		/// </summary>
		private void LoadPropertyList()
		{
			propertiesListBox.Items.Clear();
			System.ComponentModel.PropertyDescriptorCollection props = System.ComponentModel.TypeDescriptor.GetProperties(instance,true);
			foreach(System.ComponentModel.PropertyDescriptor prop in props)
			{
				if((prop.PropertyType == typeof(string)) && ! prop.IsReadOnly && ! prop.DesignTimeOnly)
				{

					LocalizationBind bind = Collection.GetBindByPropertyName(prop.Name);
					if(bind == null)
					{
						propertiesListBox.Items.Add(new LocalizationBindPresent(prop.Name,CurrentSection));
					}
					else
					{
						int index = propertiesListBox.Items.Add(new LocalizationBindPresent(bind));
						propertiesListBox.SetItemChecked(index,true);
					}

				}
			}
			SelectChange();
		}

		private void LoadSectionName()
		{
			sectionComboBox.Items.Clear();
			StringCollection sections =  collection.Provider.LocalizationFile.GetSectionIdentifiers();
			for(int i = 0;i< sections.Count; i++)
			{
				sectionComboBox.Items.Add(sections[i]);
			}
		}

		/// <summary>
		/// If the section is unknown and the lookup returns null, the string list is simply left
		/// empty.
		/// </summary>
		private void LoadStringName(string sectionName)
		{
			stringComboBox.Items.Clear();
			StringCollection strings = collection.Provider.LocalizationFile.GetStringIdentifiers(sectionName);
			if(strings != null)
			{
				for(int i = 0;i< strings.Count; i++)
				{
					stringComboBox.Items.Add(strings[i]);
				}
			}
		}

		/// <summary>
		/// Returns an empty string when nothing is selected, which the Closing check treats as a
		/// missing name.
		/// </summary>
		private string GetText(System.Windows.Forms.ComboBox cb)
		{
			string res = "";
			if(cb.SelectedIndex >=0)
				res = cb.SelectedItem as string;
			return res;
		}

		private void RefreshBind()
		{
			if(oldBind != null)
			{
				oldBind.SectionName = GetText(sectionComboBox);
				oldBind.StringName = GetText(stringComboBox);
				oldBind.DefaultValue = valueTextBox.Text;
			}
		}
		#endregion

		/// <summary>
		/// Resets the panel, then shows the section, string and current value of the selected item,
		/// if any. The panel can be edited only for checked items.
		/// </summary>
		private void SelectChange()
		{
			int index = propertiesListBox.SelectedIndex;
			panel.Enabled = false;
			sectionComboBox.Text = "";
			stringComboBox.Text = "";
			valueTextBox.Text = "";
			LocalizationBindPresent present = null;
			if(index >=0)
			{
				panel.Enabled = propertiesListBox.GetItemChecked(index);
				present = (LocalizationBindPresent)propertiesListBox.SelectedItem;
				// The section must be set first, because changing it raises
				// sectionComboBox_SelectedIndexChanged, which reloads the string list. IndexOf
				// returns -1 for a name not in the list, which clears the selection.
				sectionComboBox.SelectedIndex = sectionComboBox.Items.IndexOf(present.SectionName);
				stringComboBox.SelectedIndex = stringComboBox.Items.IndexOf(present.StringName);
				valueTextBox.Text = Collection.Provider.LocalizationFile.GetString(present.SectionName,present.StringName,"");
			}
			oldBind = present;
		}

		private void propertiesListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The old item must take the panel values before SelectChange overwrites the panel
			// with the new selection.
			RefreshBind();
			SelectChange();
		}

		private void InitColection()
		{
			// Clearing first means unchecked properties lose their binding; only checked items are
			// added back.
			collection.Clear();
			foreach(LocalizationBindPresent present in this.propertiesListBox.CheckedItems)
			{
				collection.Add(present.CreateBind());
			}
		}

		private void LocalizationBindingCollectionEditorForm_Closed(object sender, System.EventArgs e)
		{
			if(DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				InitColection();
				Collection.Provider.Localize(Language.DefaultLanguage);
			}
		}

		private void propertiesListBox_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// NewValue is used because the checked state has not yet changed when ItemCheck fires.
			panel.Enabled = (e.NewValue == System.Windows.Forms.CheckState.Checked);
		}

		private void editLocalizationFileButton_Click(object sender, System.EventArgs e)
		{
			string sectionName = "";
			if(sectionComboBox.SelectedIndex >=0)
				sectionName = sectionComboBox.Items[sectionComboBox.SelectedIndex].ToString();
				
			if(LocalizationFileDesignerForm.ShowDialog(collection.Provider.LocalizationFile,ref sectionName) == System.Windows.Forms.DialogResult.OK)
			{
				// Saves the panel into the current item before the lists are reloaded, because
				// reloading clears the combo boxes.
				RefreshBind();
				// The edited localization file is written to disk immediately, whether or not the
				// dialog later closes with OK.
				collection.Provider.LocalizationFile.Write(collection.Provider.Path);
				LoadSectionName();
				LoadStringName(GetText(sectionComboBox));
				SelectChange();
			}
		}

		private void LocalizationBindingCollectionEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				RefreshBind();
				// Checking stops at the first checked item that lacks a section or string name.
				// That item is selected and the close is cancelled so the user can correct it.
				foreach(LocalizationBindPresent present in this.propertiesListBox.CheckedItems)
				{
					if((present.SectionName == "") || (present.StringName == ""))
					{
						System.Windows.Forms.MessageBox.Show("Incorrect section name or string name","Localization bingings editor",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
						this.propertiesListBox.SelectedItem = present;
						e.Cancel = true;
						break;
					}
				}
				
			}
		}

		private void sectionComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(sectionComboBox.SelectedIndex >=0)
				this.currentSection = sectionComboBox.Items[sectionComboBox.SelectedIndex].ToString();
			LoadStringName(this.GetText(sectionComboBox));
			// LoadStringName has just cleared the string list, so no string is selected and this
			// lookup uses an empty string name.
			valueTextBox.Text = Collection.Provider.LocalizationFile.GetString(GetText(sectionComboBox),GetText(stringComboBox),"");
		}

		private void stringComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			valueTextBox.Text = Collection.Provider.LocalizationFile.GetString(GetText(sectionComboBox),GetText(stringComboBox),"");
		}

		private void LocalizationBindingCollectionEditorForm_Load(object sender, System.EventArgs e)
		{
			LoadPropertyList();
			LoadSectionName();
		}
	}
}
