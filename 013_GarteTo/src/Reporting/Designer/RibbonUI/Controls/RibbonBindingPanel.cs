/*
 * A strip-shaped designer tool that shows and edits the name of the single selected report element
 * and the binding script of one of its bindable properties. Setting Designer registers the panel
 * in that designer's Tools. UpdateTool refreshes the name box, the binding list and the script
 * text when the selection or the document changes. Name edits are validated and committed on
 * Enter, while script edits are committed on Enter, on leaving the box, or through a script editor
 * dialog. The panel's height decides whether the script box is multi-line.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.Controls {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using ComponentFactory.Krypton.Toolkit;

	using GarteTo.Reporting.DOM;
	using GarteTo.Framework.Localization;
	using GarteTo.Reporting.DOM.Design;
	using GarteTo.Framework.Windows.Forms;

	internal class RibbonBindingPanel : UserControl, IDesignerTool {
		private ReportDesigner designer;
		private System.ComponentModel.IContainer components;
		private KryptonPanel _panel;
		private TableLayoutPanel _tableLayoutPanel;
		private KryptonLabel _lObjectName;
		private KryptonTextBox _tbObjectName;
		private KryptonLabel _lBinding;
		private KryptonComboBox _cbBinding;
		private KryptonButton _bScriptEditor;
		private KryptonTextBox _tbBindingScript;
		private LocalizationProvider lp;

		public RibbonBindingPanel() {
			this.InitializeComponent();
			this.lp.Localize();
		}

		[
		Browsable(true),
		DefaultValue(null),
		]
		public virtual ReportDesigner Designer {
			get { return this.designer; }
			set {
				// Moving to another designer first removes the panel from the old designer's
				// Tools, so the panel stays registered with at most one designer; assigning the
				// same designer does nothing.
				if (!ReferenceEquals(value, this.designer)) {
					if (this.designer != null)
						this.designer.Tools.Remove(this);

					this.designer = value;

					if (this.designer != null)
						this.designer.Tools.Add(this);
				}
			}
		}

		private void RibbonBindingPanel_SizeChanged(object sender, EventArgs e) {
			// The panel is 26 pixels high by default, so the script box turns multi-line and fills
			// its cell only when the panel is made taller than 30.
			this._tbBindingScript.Multiline = this.Size.Height > 30;
			if (this._tbBindingScript.Multiline)
				this._tbBindingScript.Dock = DockStyle.Fill;
			else
				this._tbBindingScript.Dock = DockStyle.Top;
		}

		#region IDesignerTool Members

		public void Localize() {
			this.lp.Localize();
		}

		private void UpdateNameView() {
			// The name controls are enabled only for a single selection; otherwise the box is
			// emptied.
			this._lObjectName.Enabled = this._tbObjectName.Enabled = this.Designer.Selection.IsSingle;
			this._tbObjectName.Text = this.Designer.Selection.IsSingle ? this.Designer.Selection.Single.Name : "";
		}

		private void SetNewName() {
			string newName = this._tbObjectName.Text.Trim();
			// The name is trimmed first. An empty or invalid name, or one already in use, shows an
			// error and changes nothing. The view is refreshed in every case, so a rejected name
			// is replaced by the element's current name.
			if (newName.Length == 0 || !this.Designer.CheckName(newName)) {
				string text = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "ElementNameIsNotValid", "The value for element's name is not valid.");
				MessageBox.Show(text, this.ParentForm != null ? this.ParentForm.Text : "DesignerForm", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} else if (!this.Designer.CheckExistName(newName)) {
				string text = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "ElemnetNameAlreadyExist", "This element name already exists.");
				MessageBox.Show(text, this.ParentForm != null ? this.ParentForm.Text : "DesignerForm", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} else if (this.Designer.Selection.IsSingle)
				this.Designer.SetSelectionPropertyValue("Name", typeof(string), newName);
			this.UpdateNameView();
		}

		private void _tbObjectName_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyData == Keys.Enter) {
				e.Handled = true;
				this.SetNewName();
			}
		}

		private void _tbObjectName_Leave(object sender, EventArgs e) {
			this.UpdateNameView();
		}

		private void UpdatePropertyBinding() {
			// With exactly two selected objects where the first is a Page, the page is dropped
			// from the selection before the binding names are read.
			if (this.Designer.Selection.Selection.Count == 2 && this.Designer.Selection.Selection[0] is Page)
				this.Designer.Selection.Selection.RemoveAt(0);

			string[] bindingNames = this.Designer.GetSelectionPropertyBindingNames();
			// The binding controls are enabled only for a template document that has binding
			// names; otherwise the list and the script stay empty.
			bool bnamesIsNotNull = this.Designer.Document != null && this.Designer.Document.IsTemplate && bindingNames != null;
			this._cbBinding.Items.Clear();
			this._tbBindingScript.Text = "";
			this._cbBinding.Enabled = bnamesIsNotNull;
			this._tbBindingScript.Enabled = bnamesIsNotNull;
			this._bScriptEditor.Enabled = bnamesIsNotNull;
			this._lBinding.Enabled = bnamesIsNotNull;

			if (bnamesIsNotNull) {
				bool localize = Language.LocalizeProperties;
				string defaultName = this.GetSelectedObjectDefaultBindingName();
				object selectedItem = null;
				foreach (string bindingName in bindingNames) {
					string displayName = localize ? Language.CurrentLanguage.GetString("Common.Properties", bindingName, bindingName) : bindingName;
					object item = new ListItem<string>(bindingName, displayName);
					this._cbBinding.Items.Add(item);
					if (bindingName == defaultName)
						selectedItem = item;
				}
				// The list is sorted, so the default binding is found by item rather than by
				// position; when there is no default, or it is not among the names, the first item
				// is selected.
				if (!this.TrySelectBinding(selectedItem))
					this.TrySelectBinding(this._cbBinding.Items[0]);
			}
		}

		private void UpdateBindingScriptView() {
			if (this._cbBinding.SelectedItem != null)
				this._tbBindingScript.Text = this.Designer.GetSelectionMergablePropertyBinding(((ListItem<string>)this._cbBinding.SelectedItem).Value);
			else
				this._tbBindingScript.Text = null;
		}

		private bool TrySelectBinding(object item) {
			if (item != null) {
				int index = this._cbBinding.Items.IndexOf(item);
				if (index >= 0)
					this._cbBinding.SelectedIndex = index;
				// Returns whether any item is selected after the attempt.
				return this._cbBinding.SelectedIndex >= 0;
			}
			return false;
		}

		private string GetSelectedObjectDefaultBindingName() {
			string name = "";
			if (this.Designer.Selection.IsSingle) {
				// The default comes from DefaultBindingPropertyAttribute on the selected object;
				// with no attribute, or an empty name, the empty string is returned.
				DefaultBindingPropertyAttribute attr = TypeDescriptor.GetAttributes(this.Designer.Selection.SelectedObject)[typeof(DefaultBindingPropertyAttribute)] as DefaultBindingPropertyAttribute;
				if (attr != null)
					if (!string.IsNullOrEmpty(attr.Name))
						name = attr.Name;
			}
			return name;
		}

		private void SetScript() {
			this.Designer.SetSelectionPropertyBinding(((ListItem<string>)this._cbBinding.SelectedItem).Value, this._tbBindingScript.Text);
		}

		private string ShowScriptEditor(string bindingName, string script) {
			IReportDesignerService service = this.Designer;
			using (ScriptEditorForm scriptForm = new ScriptEditorForm(service)) {
				scriptForm.ScriptText = script;
				// The title is the report control's name or, with none, the document's name,
				// followed by the binding name, e.g. "Text1.Value".
				if (service.ReportControl != null)
					scriptForm.Title = service.ReportControl.Name + "." + bindingName;
				else
					scriptForm.Title = service.Document.Name + "." + bindingName;
				ScriptParser scriptParser = new ScriptParser(service.Document, ScriptParserType.Expression);
				scriptForm.Parser = scriptParser.CreateParser();
				// A cancelled dialog returns the script unchanged.
				if (scriptForm.ShowDialog() == DialogResult.OK)
					script = scriptForm.ScriptText;
			}
			return script;
		}

		private void _bScriptEditor_Click(object sender, EventArgs e) {
			ListItem<string> selectedItem = (ListItem<string>)this._cbBinding.SelectedItem;
			string bindingName = selectedItem.Value;
			string script = this._tbBindingScript.Text;
			string newScript = this.ShowScriptEditor(bindingName, script);

			// The binding is written only when the editor returned a different script, and the
			// text box is then reloaded from the designer.
			if (newScript != script) {
				this.Designer.SetSelectionPropertyBinding(bindingName, newScript);
				this.UpdateBindingScriptView();
				this.Designer.Focus();
			}
		}

		private void _tbBindingScript_Leave(object sender, EventArgs e) {
			this.SetScript();
		}

		private void _cbBinding_SelectedIndexChanged(object sender, EventArgs e) {
			this.UpdateBindingScriptView();
		}

		private void _tbBindingScript_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyData == Keys.Enter) {
				e.Handled = true;
				// SuppressKeyPress keeps Enter from reaching the text box, so a multi-line box
				// does not get a new line.
				e.SuppressKeyPress = true;
				this.SetScript();
				this.Designer.Focus();
			}
		}

		private void UpdateView() {
			// The binding list must be rebuilt before the script view reads its selected item.
			this.UpdateNameView();
			this.UpdatePropertyBinding();
			this.UpdateBindingScriptView();
		}

		public void UpdateTool(DesignerToolArgs arg) {
			if (arg.SelectionChange || arg.DocumentChanged)
				this.UpdateView();
		}

		public void SetStatusText(string text) {
		}

		#endregion


		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out one row of six columns: name label, 150-pixel name box, binding label,
		/// 150-pixel sorted binding list, script editor button and a script box taking the
		/// remaining width. Every label and input starts disabled.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this._panel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._lObjectName = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._tbObjectName = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			this._lBinding = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this._cbBinding = new ComponentFactory.Krypton.Toolkit.KryptonComboBox();
			this._bScriptEditor = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this._tbBindingScript = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._panel)).BeginInit();
			this._panel.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._cbBinding)).BeginInit();
			this.SuspendLayout();
			// 
			// _panel
			// 
			this._panel.Controls.Add(this._tableLayoutPanel);
			this._panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this._panel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this._panel.Location = new System.Drawing.Point(0, 0);
			this._panel.Name = "_panel";
			this._panel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.GridHeaderColumnList;
			this._panel.Size = new System.Drawing.Size(881, 26);
			this._panel.TabIndex = 0;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel.ColumnCount = 6;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.Controls.Add(this._lObjectName, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._tbObjectName, 1, 0);
			this._tableLayoutPanel.Controls.Add(this._lBinding, 2, 0);
			this._tableLayoutPanel.Controls.Add(this._cbBinding, 3, 0);
			this._tableLayoutPanel.Controls.Add(this._bScriptEditor, 4, 0);
			this._tableLayoutPanel.Controls.Add(this._tbBindingScript, 5, 0);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this._tableLayoutPanel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this._tableLayoutPanel.RowCount = 1;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._tableLayoutPanel.Size = new System.Drawing.Size(881, 26);
			this._tableLayoutPanel.TabIndex = 0;
			// 
			// _lObjectName
			// 
			this._lObjectName.Dock = System.Windows.Forms.DockStyle.Top;
			this._lObjectName.Enabled = false;
			this.lp.SetLocalization(this._lObjectName, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerForm", "Name", "Text", "Name")}));
			this._lObjectName.Location = new System.Drawing.Point(1, 3);
			this._lObjectName.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
			this._lObjectName.Name = "_lObjectName";
			this._lObjectName.Size = new System.Drawing.Size(40, 19);
			this._lObjectName.TabIndex = 0;
			this._lObjectName.Values.Text = "Name";
			// 
			// _tbObjectName
			// 
			this._tbObjectName.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tbObjectName.Enabled = false;
			this.lp.SetLocalization(this._tbObjectName, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this._tbObjectName.Location = new System.Drawing.Point(41, 3);
			this._tbObjectName.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this._tbObjectName.Name = "_tbObjectName";
			this._tbObjectName.Size = new System.Drawing.Size(150, 20);
			this._tbObjectName.TabIndex = 1;
			this._tbObjectName.WordWrap = false;
			this._tbObjectName.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbObjectName_KeyDown);
			this._tbObjectName.Leave += new System.EventHandler(this._tbObjectName_Leave);
			// 
			// _lBinding
			// 
			this._lBinding.Dock = System.Windows.Forms.DockStyle.Top;
			this._lBinding.Enabled = false;
			this.lp.SetLocalization(this._lBinding, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerForm", "Binding", "Text", "Binding")}));
			this._lBinding.Location = new System.Drawing.Point(197, 4);
			this._lBinding.Margin = new System.Windows.Forms.Padding(6, 2, 0, 0);
			this._lBinding.Name = "_lBinding";
			this._lBinding.Size = new System.Drawing.Size(48, 19);
			this._lBinding.TabIndex = 2;
			this._lBinding.Values.Text = "Binding";
			// 
			// _cbBinding
			// 
			this._cbBinding.Dock = System.Windows.Forms.DockStyle.Fill;
			this._cbBinding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbBinding.DropDownWidth = 150;
			this._cbBinding.Enabled = false;
			this.lp.SetLocalization(this._cbBinding, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this._cbBinding.Location = new System.Drawing.Point(245, 3);
			this._cbBinding.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this._cbBinding.Name = "_cbBinding";
			this._cbBinding.Size = new System.Drawing.Size(150, 21);
			this._cbBinding.Sorted = true;
			this._cbBinding.TabIndex = 3;
			this._cbBinding.SelectedIndexChanged += new System.EventHandler(this._cbBinding_SelectedIndexChanged);
			// 
			// _bScriptEditor
			// 
			this._bScriptEditor.AutoSize = true;
			this._bScriptEditor.Enabled = false;
			this.lp.SetLocalization(this._bScriptEditor, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this._bScriptEditor.Location = new System.Drawing.Point(401, 2);
			this._bScriptEditor.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
			this._bScriptEditor.Name = "_bScriptEditor";
			this._bScriptEditor.Size = new System.Drawing.Size(22, 22);
			this._bScriptEditor.TabIndex = 4;
			this._bScriptEditor.Values.Image = RibbonResources.BindingScriptEditor16;
			this._bScriptEditor.Values.Text = "";
			this._bScriptEditor.Click += new System.EventHandler(this._bScriptEditor_Click);
			// 
			// _tbBindingScript
			// 
			this._tbBindingScript.Dock = System.Windows.Forms.DockStyle.Top;
			this._tbBindingScript.Enabled = false;
			this.lp.SetLocalization(this._tbBindingScript, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this._tbBindingScript.Location = new System.Drawing.Point(426, 3);
			this._tbBindingScript.Margin = new System.Windows.Forms.Padding(0, 1, 1, 2);
			this._tbBindingScript.Name = "_tbBindingScript";
			this._tbBindingScript.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this._tbBindingScript.Size = new System.Drawing.Size(454, 20);
			this._tbBindingScript.TabIndex = 5;
			this._tbBindingScript.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbBindingScript_KeyDown);
			this._tbBindingScript.Leave += new System.EventHandler(this._tbBindingScript_Leave);
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// RibbonBindingPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._panel);
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.MinimumSize = new System.Drawing.Size(0, 26);
			this.Name = "RibbonBindingPanel";
			this.Size = new System.Drawing.Size(881, 26);
			this.SizeChanged += new System.EventHandler(this.RibbonBindingPanel_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this._panel)).EndInit();
			this._panel.ResumeLayout(false);
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._cbBinding)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
