/*
 * Modal dialog that edits one entry under the Localization key of RegistryAccessor: a key name
 * picked or typed in the combo box, and a path, typically an XML file chosen with the browse
 * button. Loading fills the combo box with existing keys, and changing the key text pulls its
 * stored path into the text box. Closing with OK validates both fields and writes the path under
 * the key.
 */
using System;

using System.Drawing;


using System.ComponentModel;

using System.Windows.Forms;

using GarteTo.Framework;

using GarteTo.Framework.Utilities;



namespace GarteTo.Framework.Localization.Design

{
	internal class LocalizationKeyEditorForm : System.Windows.Forms.Form

	{

		private System.Windows.Forms.Button okButton;

		private System.Windows.Forms.Button cancelButton;

		private System.Windows.Forms.Label label2;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.ComboBox keysComboBox;

		private System.Windows.Forms.Button showFileDialogButton;

		private System.Windows.Forms.TextBox pathTextBox;

		private System.Windows.Forms.OpenFileDialog openFileDialog;

		private readonly string path = "Localization";



		/// <summary>

		/// Required designer variable.

		/// </summary>

		private System.ComponentModel.Container components = null;



		public LocalizationKeyEditorForm()

		{

			//

			// Required for Windows Form Designer support

			//

			InitializeComponent();



		}



		/// <summary>

		/// Clean up any resources being used.

		/// </summary>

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

			this.keysComboBox = new System.Windows.Forms.ComboBox();

			this.okButton = new System.Windows.Forms.Button();

			this.cancelButton = new System.Windows.Forms.Button();

			this.showFileDialogButton = new System.Windows.Forms.Button();

			this.pathTextBox = new System.Windows.Forms.TextBox();

			this.label2 = new System.Windows.Forms.Label();

			this.label1 = new System.Windows.Forms.Label();

			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();

			this.SuspendLayout();

			// 

			// keysComboBox

			// 

			this.keysComboBox.Location = new System.Drawing.Point(8, 24);

			this.keysComboBox.Name = "keysComboBox";

			this.keysComboBox.Size = new System.Drawing.Size(304, 21);

			this.keysComboBox.Sorted = true;

			this.keysComboBox.TabIndex = 0;

			this.keysComboBox.TextChanged += new System.EventHandler(this.keysComboBox_TextChanged);

			// 

			// okButton

			// 

			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;

			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

			this.okButton.Location = new System.Drawing.Point(156, 117);

			this.okButton.Name = "okButton";

			this.okButton.Size = new System.Drawing.Size(75, 23);

			this.okButton.TabIndex = 3;

			this.okButton.Text = "OK";

			// 

			// cancelButton

			// 

			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;

			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;

			this.cancelButton.Location = new System.Drawing.Point(237, 117);

			this.cancelButton.Name = "cancelButton";

			this.cancelButton.Size = new System.Drawing.Size(75, 23);

			this.cancelButton.TabIndex = 4;

			this.cancelButton.Text = "Cancel";

			// 

			// showFileDialogButton

			// 

			this.showFileDialogButton.Location = new System.Drawing.Point(320, 72);

			this.showFileDialogButton.Name = "showFileDialogButton";

			this.showFileDialogButton.Size = new System.Drawing.Size(24, 24);

			this.showFileDialogButton.TabIndex = 2;

			this.showFileDialogButton.Text = "...";

			this.showFileDialogButton.Click += new System.EventHandler(this.showFileDialogButton_Click);

			// 

			// pathTextBox

			// 

			this.pathTextBox.Location = new System.Drawing.Point(8, 72);

			this.pathTextBox.Name = "pathTextBox";

			this.pathTextBox.Size = new System.Drawing.Size(304, 20);

			this.pathTextBox.TabIndex = 1;

			// 

			// label2

			// 

			this.label2.Location = new System.Drawing.Point(8, 56);

			this.label2.Name = "label2";

			this.label2.Size = new System.Drawing.Size(100, 16);

			this.label2.TabIndex = 7;

			this.label2.Text = "Path";

			// 

			// label1

			// 

			this.label1.Location = new System.Drawing.Point(8, 8);

			this.label1.Name = "label1";

			this.label1.Size = new System.Drawing.Size(100, 16);

			this.label1.TabIndex = 8;

			this.label1.Text = "Key";

			// 

			// openFileDialog

			// 

			this.openFileDialog.Filter = "Xml file|*.xml|All files|*.*";

			// 

			// LocalizationKeyEditorForm

			// 

			this.AcceptButton = this.okButton;

			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);

			this.CancelButton = this.cancelButton;

			this.ClientSize = new System.Drawing.Size(362, 152);

			this.Controls.Add(this.label1);

			this.Controls.Add(this.label2);

			this.Controls.Add(this.pathTextBox);

			this.Controls.Add(this.showFileDialogButton);

			this.Controls.Add(this.cancelButton);

			this.Controls.Add(this.okButton);

			this.Controls.Add(this.keysComboBox);

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;

			this.MaximizeBox = false;

			this.MinimizeBox = false;

			this.Name = "LocalizationKeyEditorForm";

			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

			this.Text = "Localization Key Editor";

			this.Load += new System.EventHandler(this.LocalizationKeyEditorForm_Load);

			this.Closed += new System.EventHandler(this.LocalizationKeyEditorForm_Closed);

			this.Closing += new System.ComponentModel.CancelEventHandler(this.LocalizationKeyEditorForm_Closing);

			this.ResumeLayout(false);

			this.PerformLayout();

		}

		#endregion



		private void showFileDialogButton_Click(object sender, System.EventArgs e)

		{

			if (openFileDialog.ShowDialog(this) == DialogResult.OK) 

			{

				pathTextBox.Text = openFileDialog.FileName;

			}

		}



		private void LocalizationKeyEditorForm_Load(object sender, System.EventArgs e)

		{

			keysComboBox.Items.Clear();

			string[] keys = RegistryAccessor.GetKeys(path);

			foreach (string key in keys)

			{

				keysComboBox.Items.Add(key);

			}



		}



		private void keysComboBox_TextChanged(object sender, System.EventArgs e)

		{

			// The value name is path and key joined by a backslash, e.g. Localization\Default for
			// the key Default.
			pathTextBox.Text = (string)RegistryAccessor.GetValue(string.Format(@"{0}\{1}",path, keysComboBox.Text));

		}



		public string Key 

		{ 

			get { return keysComboBox.Text; }

			// Setting Key to a different text raises TextChanged on the combo box, so the path
			// text box is refilled from the value stored for that key.
			set { keysComboBox.Text = value; }

		}



		private void LocalizationKeyEditorForm_Closed(object sender, System.EventArgs e)

		{

			if (DialogResult == DialogResult.OK) 

			{

				// This write repeats the one made in the Closing handler for the same key and
				// path.
				RegistryAccessor.SetValue(string.Format(@"{0}\{1}",path, keysComboBox.Text), pathTextBox.Text);

			}

		}



		private void LocalizationKeyEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)

		{

			if (DialogResult == DialogResult.OK)

			{

				// The close is cancelled first and allowed again only once both fields are
				// non-blank and the value is written, so an invalid OK leaves the dialog open.
				e.Cancel = true;

				if (keysComboBox.Text.Trim().Length == 0 || pathTextBox.Text.Trim().Length == 0)

				{

					MessageBox.Show("Value can not be empty", "Localization key editor", MessageBoxButtons.OK, MessageBoxIcon.Error);

					return;

				}

				RegistryAccessor.SetValue(string.Format(@"{0}\{1}",path, keysComboBox.Text), pathTextBox.Text);

				e.Cancel = false;

			}

		}

	}

}
