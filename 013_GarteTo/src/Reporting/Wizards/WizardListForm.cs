/*
 * Dialog for choosing a report wizard. The first tab lists each registered wizard type by
 * localized name. The second lists the .rsw files in a folder whose path is kept in the registry.
 * A button also loads a wizard from any file. The caller reads Wizard after the dialog closes: a
 * wizard loaded through the button wins, otherwise the selection on the active tab decides, and a
 * blank wizard is the fallback. Files without a version attribute on their root element are
 * converted in memory before deserialization.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GarteTo.Framework;
using System.Xml;
using System.Data;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.Wizards
{
	internal class WizardListForm : Form
	{
		/// <summary>
		/// Pairs the display name with the wizard type; ToString supplies the text the ListBox
		/// shows.
		/// </summary>
		private struct WizardItem
		{
			public string Name;
			public Type WizardType;

			public WizardItem(string name, Type wizardType)
			{
				this.Name = name;
				this.WizardType = wizardType;
			}

			public override string ToString()
			{
				return this.Name;
			}
		}

		/// <summary>
		/// Set only by loadButton_Click; when non-null the Wizard getter returns it and ignores
		/// both tabs.
		/// </summary>
		private WizardBase wizard;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button loadFromFileButton;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage wizardsTabPage;
		private System.Windows.Forms.ListBox wizardsListBox;
		private System.Windows.Forms.TabPage filesTabPage;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.TextBox locationTextBox;
		private System.Windows.Forms.Label locationLabel;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.ListBox filesListBox;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private GarteTo.Framework.Localization.LocalizationProvider lp;
		/// <summary>
		/// Registry subpath under which the WizardLocationFolder value is read and written.
		/// </summary>
		private string path = "Report Sharp-Shooter\\Settings";

		public WizardListForm()
		{
			InitializeComponent();
			this.Init();
		}

		/// <summary>
		/// Each read with a selection creates a new wizard or reloads the file; with folder C:\W
		/// and "Sales" selected on the second tab it loads C:\W\Sales.rsw, returning whatever
		/// LoadWizard gives.
		/// </summary>
		public WizardBase Wizard
		{
			get
			{
				if (this.wizard != null)
					return this.wizard;
				else if (this.tabControl.SelectedIndex == 0)
				{
					if (this.wizardsListBox.SelectedItem != null)
					{
						Type t = ((WizardItem)this.wizardsListBox.SelectedItem).WizardType;
						WizardBase res = WizardBase.CreateWizard(t);
						return res;
					}
				}
				else
				{
					if (this.filesListBox.SelectedIndex != -1)
						return LoadWizard(this.locationTextBox.Text + "\\" + (string)this.filesListBox.SelectedItem + ".rsw");
				}
				return new BlankReportWizard();
			}
		}

		private void Init()
		{
			Language language = Language.CurrentLanguage;
			foreach (Type wizardType in WizardBase.WizardTypes)
			{
				string wizardName = WizardNameAttribute.GetWizardName(wizardType);
				this.wizardsListBox.Items.Add(new WizardItem(language.GetString("Reporting.Wizards", wizardName, wizardName),
					wizardType));
			}

			// Preselecting the first wizard lets OK return a real wizard without any click.
			if (this.wizardsListBox.Items.Count > 0)
				this.wizardsListBox.SelectedIndex = 0;

			InitLocationFolder();
			LoadWizardList();
		}

		private void InitLocationFolder()
		{
			try
			{
				// Assigning Text fires locationTextBox_TextChanged, which writes the value back
				// and refreshes the file list; any failure leaves the location empty.
				this.locationTextBox.Text = (string)RegistryAccessor.GetValue(string.Format("{0}\\{1}", this.path, "WizardLocationFolder"));
			}
			catch
			{
			}
		}

		private void LoadWizardList()
		{
			try
			{
				// An empty location leaves the file list as it was instead of clearing it.
				if (this.locationTextBox.Text != null && this.locationTextBox.Text.Length > 0)
				{
					DirectoryInfo dir = new DirectoryInfo(this.locationTextBox.Text);
					this.filesListBox.Items.Clear();

					if (dir.Exists)
					{
						FileInfo[] fileInfos = dir.GetFiles("*.rsw");
						foreach (FileInfo fi in fileInfos)
							this.filesListBox.Items.Add(System.IO.Path.GetFileNameWithoutExtension(fi.Name));
					}
				}
			}
			catch
			{
			}
		}

		private WizardBase LoadWizard(string fileName)
		{
			try
			{
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					Stream stream = fs;
					XmlReader reader = new XmlTextReader(fs) { XmlResolver = null };

					// Advances to the root element so its version attribute can be checked.
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
							break;
					}

					string ver = reader.GetAttribute("version");

					// The reader has consumed part of the stream, so it is rewound for the
					// conversion or the deserializer to start at the beginning.
					fs.Position = 0;
					// A missing or empty version marks the old format; the converted copy goes to
					// a memory stream and the file on disk is left unchanged.
					if (ver == null || ver.Length == 0)
					{
						MemoryStream ms = new MemoryStream();
						DocumentConverter.Convert(fs, ms);
						ms.Position = 0;

						stream = ms;
						System.Windows.Forms.MessageBox.Show("The wizard has been converted to Report Sharp-Shooter 2.x format!",
							"Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}

					return (WizardBase)XSerializationManager.Read(stream);
				}
			}
			catch (Exception e)
			{
				// Load errors are reported in a message box and the method returns null.
				System.Windows.Forms.MessageBox.Show(e.Message, "Report Sharp-Shooter", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return null;
		}

		private void wizardsListBox_DoubleClick(object sender, EventArgs e)
		{
			if (this.wizardsListBox.SelectedIndex != -1)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			this.folderBrowserDialog.SelectedPath = this.locationTextBox.Text;
			if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				this.locationTextBox.Text = this.folderBrowserDialog.SelectedPath;
				this.LoadWizardList();
			}
		}

		private void filesListBox_DoubleClick(object sender, EventArgs e)
		{
			if (this.filesListBox.SelectedIndex != -1)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Persists every location change to the registry, ignoring registry errors, then reloads
		/// the list.
		/// </summary>
		private void locationTextBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				RegistryAccessor.SetValue(string.Format("{0}\\{1}", this.path, "WizardLocationFolder"), this.locationTextBox.Text);
			}
			catch
			{
			}
			this.LoadWizardList();
		}

		private void loadButton_Click(object sender, EventArgs e)
		{
			if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The dialog closes with OK even when loading fails; wizard stays null and the
				// getter falls back to the tabs.
				this.wizard = LoadWizard(this.openFileDialog.FileName);
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void WizardListForm_Load(object sender, EventArgs e)
		{
			this.lp.Localize();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardListForm));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.loadFromFileButton = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.wizardsTabPage = new System.Windows.Forms.TabPage();
			this.wizardsListBox = new System.Windows.Forms.ListBox();
			this.filesTabPage = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.locationTextBox = new System.Windows.Forms.TextBox();
			this.locationLabel = new System.Windows.Forms.Label();
			this.browseButton = new System.Windows.Forms.Button();
			this.filesListBox = new System.Windows.Forms.ListBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.wizardsTabPage.SuspendLayout();
			this.filesTabPage.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.okButton, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.cancelButton, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.loadFromFileButton, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.tabControl, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(506, 215);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.lp.SetLocalization(this.okButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "OK", "Text", "OK")}));
			this.okButton.Location = new System.Drawing.Point(347, 186);
			this.okButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 6);
			this.okButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.AutoSize = true;
			this.cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.lp.SetLocalization(this.cancelButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Cancel", "Text", "Cancel")}));
			this.cancelButton.Location = new System.Drawing.Point(428, 186);
			this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.cancelButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// loadFromFileButton
			// 
			this.loadFromFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.loadFromFileButton.AutoSize = true;
			this.loadFromFileButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lp.SetLocalization(this.loadFromFileButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.WizardListForm", "LoadFromFile", "Text", "Load from file")}));
			this.loadFromFileButton.Location = new System.Drawing.Point(255, 186);
			this.loadFromFileButton.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
			this.loadFromFileButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.loadFromFileButton.Name = "loadFromFileButton";
			this.loadFromFileButton.Size = new System.Drawing.Size(80, 23);
			this.loadFromFileButton.TabIndex = 3;
			this.loadFromFileButton.Text = "Load from file";
			this.loadFromFileButton.UseVisualStyleBackColor = true;
			this.loadFromFileButton.Click += new System.EventHandler(this.loadButton_Click);
			// 
			// tabControl
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.tabControl, 3);
			this.tabControl.Controls.Add(this.wizardsTabPage);
			this.tabControl.Controls.Add(this.filesTabPage);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tabControl, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tabControl.Location = new System.Drawing.Point(3, 3);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(500, 177);
			this.tabControl.TabIndex = 0;
			// 
			// wizardsTabPage
			// 
			this.wizardsTabPage.Controls.Add(this.wizardsListBox);
			this.lp.SetLocalization(this.wizardsTabPage, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.WizardListForm", "New", "Text", "New")}));
			this.wizardsTabPage.Location = new System.Drawing.Point(4, 22);
			this.wizardsTabPage.Name = "wizardsTabPage";
			this.wizardsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.wizardsTabPage.Size = new System.Drawing.Size(492, 151);
			this.wizardsTabPage.TabIndex = 0;
			this.wizardsTabPage.Text = "New";
			this.wizardsTabPage.UseVisualStyleBackColor = true;
			// 
			// wizardsListBox
			// 
			this.wizardsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardsListBox.FormattingEnabled = true;
			this.lp.SetLocalization(this.wizardsListBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.wizardsListBox.Location = new System.Drawing.Point(3, 3);
			this.wizardsListBox.Name = "wizardsListBox";
			this.wizardsListBox.Size = new System.Drawing.Size(486, 134);
			this.wizardsListBox.TabIndex = 0;
			this.wizardsListBox.DoubleClick += new System.EventHandler(this.wizardsListBox_DoubleClick);
			// 
			// filesTabPage
			// 
			this.filesTabPage.Controls.Add(this.tableLayoutPanel2);
			this.lp.SetLocalization(this.filesTabPage, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.WizardListForm", "Saved", "Text", "Saved")}));
			this.filesTabPage.Location = new System.Drawing.Point(4, 22);
			this.filesTabPage.Name = "filesTabPage";
			this.filesTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.filesTabPage.Size = new System.Drawing.Size(492, 151);
			this.filesTabPage.TabIndex = 1;
			this.filesTabPage.Text = "Saved";
			this.filesTabPage.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.Controls.Add(this.locationTextBox, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.locationLabel, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.browseButton, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.filesListBox, 0, 1);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel2, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(486, 145);
			this.tableLayoutPanel2.TabIndex = 0;
			// 
			// locationTextBox
			// 
			this.locationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lp.SetLocalization(this.locationTextBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.locationTextBox.Location = new System.Drawing.Point(57, 4);
			this.locationTextBox.Name = "locationTextBox";
			this.locationTextBox.ReadOnly = true;
			this.locationTextBox.Size = new System.Drawing.Size(368, 20);
			this.locationTextBox.TabIndex = 1;
			this.locationTextBox.TextChanged += new System.EventHandler(this.locationTextBox_TextChanged);
			// 
			// locationLabel
			// 
			this.locationLabel.AutoSize = true;
			this.locationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.locationLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.WizardListForm", "Location", "Text", "Location")}));
			this.locationLabel.Location = new System.Drawing.Point(3, 0);
			this.locationLabel.Name = "locationLabel";
			this.locationLabel.Size = new System.Drawing.Size(48, 29);
			this.locationLabel.TabIndex = 0;
			this.locationLabel.Text = "Location";
			this.locationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// browseButton
			// 
			this.browseButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.browseButton.AutoSize = true;
			this.browseButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lp.SetLocalization(this.browseButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.WizardListForm", "Browse", "Text", "Browse")}));
			this.browseButton.Location = new System.Drawing.Point(431, 3);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(52, 23);
			this.browseButton.TabIndex = 2;
			this.browseButton.Text = "Browse";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// filesListBox
			// 
			this.tableLayoutPanel2.SetColumnSpan(this.filesListBox, 3);
			this.filesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filesListBox.FormattingEnabled = true;
			this.lp.SetLocalization(this.filesListBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.filesListBox.Location = new System.Drawing.Point(3, 32);
			this.filesListBox.Name = "filesListBox";
			this.filesListBox.Size = new System.Drawing.Size(480, 108);
			this.filesListBox.TabIndex = 3;
			this.filesListBox.DoubleClick += new System.EventHandler(this.filesListBox_DoubleClick);
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "*.wiz";
			this.openFileDialog.Filter = "Wizard files(*.rsw)|*.rsw|Xml files(*.xml)|*.xml|All files(*.*)|*.*";
			this.lp.SetLocalization(this.openFileDialog, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.WizardListForm", "OpenWizardFile", "Title", "Open Wizard file")}));
			this.openFileDialog.Title = "Open Wizard file";
			// 
			// folderBrowserDialog
			// 
			this.lp.SetLocalization(this.folderBrowserDialog, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// WizardListForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(506, 215);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Wizards.WizardListForm", "WizardsGallery", "Text", "Wizards Gallery")}));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 199);
			this.Name = "WizardListForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wizards Gallery";
			this.Load += new System.EventHandler(this.WizardListForm_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.wizardsTabPage.ResumeLayout(false);
			this.filesTabPage.ResumeLayout(false);
			this.filesTabPage.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
