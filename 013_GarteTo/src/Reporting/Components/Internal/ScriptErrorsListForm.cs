/*
 * A modal dialog that lists script compilation errors. Create constructs it on the owner's UI
 * thread through Invoke. ShowException fills the list box from a ScriptException's compiler
 * errors, formatting each through a localized pattern, then shows the dialog over the owner. Texts
 * are localized on load through the LocalizationProvider, and Ctrl+Enter closes the dialog with
 * OK.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using GarteTo.Framework.Localization;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Components.Internal
{
    internal class ScriptErrorsListForm : Form
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button okButton;
        private ListBox errorListBox;
        private LocalizationProvider lp;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptErrorsListForm));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.okButton = new Button();
            this.errorListBox = new ListBox();
            this.lp = new LocalizationProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.okButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.errorListBox, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(473, 290);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.okButton.AutoSize = true;
            this.okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.okButton.DialogResult = DialogResult.OK;
            this.lp.SetLocalization(this.okButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Common.Dialogs", "OK", "Text", "OK")}));
            this.okButton.Location = new Point(395, 261);
            this.okButton.Margin = new Padding(6, 3, 3, 6);
            this.okButton.MinimumSize = new Size(75, 22);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // errorListBox
            // 
            this.errorListBox.Dock = DockStyle.Fill;
            this.errorListBox.FormattingEnabled = true;
            this.errorListBox.HorizontalScrollbar = true;
            this.lp.SetLocalization(this.errorListBox, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.errorListBox.Location = new Point(3, 3);
            this.errorListBox.Name = "errorListBox";
            this.errorListBox.Size = new Size(467, 251);
            this.errorListBox.TabIndex = 1;
            // 
            // lp
            // 
            this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            // 
            // ScriptErrorsListForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(473, 290);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.KeyPreview = true;
            this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Reporting.Components.Internal.ScriptsErrorrsListForm", "ScriptsErrorsList", "Text", "Scripts errors list")}));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScriptErrorsListForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Scripts errors list";
            this.KeyDown += new KeyEventHandler(this.ScriptErrorsListForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public ScriptErrorsListForm()
        {
            InitializeComponent();
        }

        public ListBox ErrorListBox
        {
            get { return errorListBox; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Localize runs after the base load, so it replaces the design-time texts such as "OK"
            // and "Scripts errors list" with strings for the current language.
            lp.Localize();
        }

        public void ShowException(ScriptException e, Form owner)
        {
            // When called off the owner's thread, the whole call is re-sent through owner.Invoke
            // so the list box and ShowDialog are touched only on that thread; the return stops the
            // work from also running on the calling thread.
            if (owner != null && owner.InvokeRequired)
            {
                owner.Invoke((MethodInvoker)(() => ShowException(e, owner)));
                return;
            }
            // BeginUpdate and EndUpdate suppress repainting while the items are replaced.
            ErrorListBox.BeginUpdate();
            ErrorListBox.Items.Clear();
            foreach (System.CodeDom.Compiler.CompilerError error in e.CompilerResults.Errors)
            {
                // ErrorInfo supplies the member name, line, column and text for each
                // CompilerError; these fill the placeholders {0} to {3} of the pattern, whose
                // default is used if no localized string is found.
                GarteTo.Reporting.Rendering.ScriptGenerator.ErrorInfo errorInfo = new GarteTo.Reporting.Rendering.ScriptGenerator.ErrorInfo(error);
                ErrorListBox.Items.Add(Language.CurrentLanguage.GetString("Reporting.CommonStrings", "ErrorPattern", "{0} line: {1} column: {2} {3}", new object[] 
                                                                    {
                                                                        errorInfo.MemberName, 
                                                                        errorInfo.Line, 
                                                                        errorInfo.Column,
                                                                        errorInfo.ErrorText
                                                                    }));
            }
            ErrorListBox.EndUpdate();

			// ShowDialog is also routed through owner.Invoke, so the call blocks until the dialog
			// closes; with no owner the dialog opens without a parent.
			if (owner != null)
			{
				owner.Invoke((MethodInvoker)(() =>
														 ShowDialog(owner)));
			}
			else
			{
				ShowDialog(owner);
			}
        }

        /// <summary>
        /// Control.Invoke needs a concrete delegate type, so the lambda below is cast to this one.
        /// </summary>
        private delegate ScriptErrorsListForm CreateScriptErrorsListFormInvoker();
        private static CreateScriptErrorsListFormInvoker createInvoker;

        public static ScriptErrorsListForm Create(Form owner)
        {
			if (owner != null)
			{
				// Invoke returns the lambda's result as object, hence the cast; the form is
				// constructed on the thread that owns the owner.
				return (ScriptErrorsListForm)owner.Invoke((CreateScriptErrorsListFormInvoker)(() =>
												   new ScriptErrorsListForm()));
			}
            return new ScriptErrorsListForm();
        }

		private void ScriptErrorsListForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so this handler receives keys even while
			// the list box has focus; setting DialogResult closes the modal dialog.
			if (e.KeyData == (Keys.Enter | Keys.Control))
			{			
				DialogResult = DialogResult.OK;
			}
		}
	}
}
