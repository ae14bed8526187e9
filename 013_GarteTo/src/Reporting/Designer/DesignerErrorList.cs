/*
 * Designer tool window that lists the script compiler's errors and warnings on two tabs and lets
 * the user jump from an error to the script that caused it. UpdateTool rebuilds both lists from
 * the designer's CompilerResults. It keeps ErrorInfo objects in ArrayLists whose order matches the
 * list box rows, so a double click can map the selected row back to its ErrorInfo. EditScript
 * resolves the error's object and dotted property path by reflection through PropertyAccesor and
 * opens the script text in a ScriptEditorForm at the error position. It then writes the edited
 * text back and reports the change to the designer service. Double clicks on warnings do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Licensing;
using GarteTo.Reporting.DOM.Design;
using static GarteTo.Reporting.Rendering.ScriptGenerator;
using TextBox = System.Windows.Forms.TextBox;

namespace GarteTo.Reporting.Designer
{
    /// <summary>
    /// Represents the error list window.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(DesignerErrorList))]
    public class DesignerErrorList : DesignerToolControl
    {
        #region Fields

        /// <summary>
        /// Results read from the designer by the last UpdateErrorList call.
        /// </summary>
        System.CodeDom.Compiler.CompilerResults compilerResults;

        /// <summary>
        /// Kept in the same order as the rows of errorListBox and warningListBox, so a list box's
        /// selected index indexes these lists directly. They are cleared and refilled together with
        /// the list boxes.
        /// </summary>
        ArrayList errors = new ArrayList();
        ArrayList warnings = new ArrayList();

        /// <summary>
        /// Applies localized texts to the controls when Localize runs in OnLoad.
        /// </summary>
        GarteTo.Framework.Localization.LocalizationProvider lp;
        private System.ComponentModel.IContainer components;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DesignerErrorList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            errorListGroupBox = new System.Windows.Forms.GroupBox();
            tabControl1 = new System.Windows.Forms.TabControl();
            errorsPage = new System.Windows.Forms.TabPage();
            errorListBox = new System.Windows.Forms.ListBox();
            warningPage = new System.Windows.Forms.TabPage();
            warningListBox = new System.Windows.Forms.ListBox();
            lp = new GarteTo.Framework.Localization.LocalizationProvider(components);
            errorListGroupBox.SuspendLayout();
            tabControl1.SuspendLayout();
            errorsPage.SuspendLayout();
            warningPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorListGroupBox
            // 
            errorListGroupBox.AutoSize = true;
            errorListGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            errorListGroupBox.Controls.Add(tabControl1);
            errorListGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            lp.SetLocalization(errorListGroupBox, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerErrorList", "ErrorList", "Text", "Error List")}));
            errorListGroupBox.Location = new System.Drawing.Point(0, 0);
            errorListGroupBox.Name = "errorListGroupBox";
            errorListGroupBox.Size = new System.Drawing.Size(785, 180);
            errorListGroupBox.TabIndex = 0;
            errorListGroupBox.TabStop = false;
            errorListGroupBox.Text = "Error List";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(errorsPage);
            tabControl1.Controls.Add(warningPage);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            lp.SetLocalization(tabControl1, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerErrorList", "Error", "Text", "Error")}));
            tabControl1.Location = new System.Drawing.Point(3, 16);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(779, 161);
            tabControl1.TabIndex = 1;
            tabControl1.Text = "Error";
            // 
            // errorsPage
            // 
            errorsPage.Controls.Add(errorListBox);
            lp.SetLocalization(errorsPage, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerErrorList", "Error", "Text", "Error"),
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerErrorList", "Error", "ToolTipText", "Error")}));
            errorsPage.Location = new System.Drawing.Point(4, 22);
            errorsPage.Name = "errorsPage";
            errorsPage.Padding = new System.Windows.Forms.Padding(3);
            errorsPage.Size = new System.Drawing.Size(771, 135);
            errorsPage.TabIndex = 0;
            errorsPage.Text = "Error";
            errorsPage.ToolTipText = "Error";
            errorsPage.UseVisualStyleBackColor = true;
            // 
            // errorListBox
            // 
            errorListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            errorListBox.HorizontalScrollbar = true;
            errorListBox.IntegralHeight = false;
            lp.SetLocalization(errorListBox, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            errorListBox.Location = new System.Drawing.Point(3, 3);
            errorListBox.Name = "errorListBox";
            errorListBox.Size = new System.Drawing.Size(765, 129);
            errorListBox.TabIndex = 0;
            errorListBox.DoubleClick += new System.EventHandler(errorListBox_DoubleClick);
            // 
            // warningPage
            // 
            warningPage.Controls.Add(warningListBox);
            lp.SetLocalization(warningPage, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerErrorList", "Warning", "Text", "Warning"),
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerErrorList", "Warning", "ToolTipText", "Warning")}));
            warningPage.Location = new System.Drawing.Point(4, 22);
            warningPage.Name = "warningPage";
            warningPage.Padding = new System.Windows.Forms.Padding(3);
            warningPage.Size = new System.Drawing.Size(771, 135);
            warningPage.TabIndex = 1;
            warningPage.Text = "Warning";
            warningPage.ToolTipText = "Warning";
            warningPage.UseVisualStyleBackColor = true;
            // 
            // warningListBox
            // 
            warningListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            warningListBox.FormattingEnabled = true;
            warningListBox.HorizontalScrollbar = true;
            warningListBox.IntegralHeight = false;
            lp.SetLocalization(warningListBox, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            warningListBox.Location = new System.Drawing.Point(3, 3);
            warningListBox.Name = "warningListBox";
            warningListBox.Size = new System.Drawing.Size(765, 129);
            warningListBox.TabIndex = 2;
            warningListBox.DoubleClick += new System.EventHandler(warningListBox_DoubleClick);
            // 
            // lp
            // 
            lp.SetLocalization(lp, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            // 
            // DesignerErrorList
            // 
            this.Controls.Add(errorListGroupBox);
            lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.Name = "DesignerErrorList";
            this.Size = new System.Drawing.Size(785, 180);
            errorListGroupBox.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            errorsPage.ResumeLayout(false);
            warningPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Process designer events

        /// <summary>
        /// Updates the data in the error list window.
        /// </summary>
        public override void UpdateTool(DesignerToolArgs e)
        {
            // Init clears only the error rows. A full rebuild of both tabs happens only when
            // UpdateErrorList is requested.
            if (e.Init)
            {
                this.errorListBox.Items.Clear();
            }
            if (e.UpdateErrorList)
            {
                UpdateErrorList();
            }
        }

        /// <summary>
        /// Updates the error list in the error list window.
        /// </summary>
        void UpdateErrorList()
        {
            // Both list boxes and both ArrayLists are cleared together so row indexes stay
            // aligned. BeginUpdate and EndUpdate bracket the refill so each box repaints once.
            compilerResults = this.Designer.CompilerResults;

            errorListBox.BeginUpdate();
            warningListBox.BeginUpdate();

            errorListBox.Items.Clear();
            warningListBox.Items.Clear();

            errors.Clear();
            warnings.Clear();
            
            if (this.Designer.CompilerResults != null)
            {
                foreach (System.CodeDom.Compiler.CompilerError compilerError in compilerResults.Errors)
                {
                    ErrorInfo err = new ErrorInfo(compilerError);
                    // Warnings and errors go to separate tabs but share the localized
                    // ErrorPattern, which shows member name, line, column and message.
                    if (compilerError.IsWarning)
                    {
                        warnings.Add(err);

                        warningListBox.Items.Add(
                            Language.CurrentLanguage.GetString(
                            "Reporting.CommonStrings",
                            "ErrorPattern", 
                            "{0} line: {1} column: {2} {3}",
                            new object[] {err.MemberName, err.Line, err.Column, err.ErrorText }));
                    }
                    else
                    {
                        errors.Add(err);
                        errorListBox.Items.Add(
                            Language.CurrentLanguage.GetString(
                            "Reporting.CommonStrings",
                            "ErrorPattern", "{0} line: {1} column: {2} {3}", 
                            new object[] {err.MemberName, err.Line, err.Column, err.ErrorText }));

                    }
                }
            }

            errorListBox.EndUpdate();
            warningListBox.EndUpdate();
        }

        #endregion

        #region Script error handling

        int GetPosition(TextBox tb, ErrorInfo err)
        {
            int lineIndex = Math.Min(err.Line - 1, tb.Lines.Length - 1);
            int position = 0;
            for (int i = 0; i < lineIndex; i++)
            {
                position += tb.Lines[i].Length + 2;
            }
            return position + err.Column;
        }

        /// <summary>
        /// Reflection handle for one property, or one indexer, on one object. GetValue and SetValue
        /// pass the stored index arguments, which stay empty for plain properties. Instances are
        /// made only through CreateAccesor.
        /// </summary>
        class PropertyAccesor
        {
            object obj;
            System.Reflection.PropertyInfo pi;
            object[] indexes = new object[] { };

            PropertyAccesor() { }

            public static PropertyAccesor CreateAccesor(GarteTo.Reporting.DOM.Document doc, ErrorInfo err)
            {
                // Errors without a defined source have no property to reach.
                if (!err.DefineSource) return null;

                GarteTo.Reporting.DOM.ReportComponent comp = null;
                if (doc.Name == err.ObjectName) comp = doc;
                else comp = doc.ControlByName(err.ObjectName);

                PropertyAccesor prev = null;
                object o = comp;
                // The start is the document when ObjectName matches its name, otherwise the named
                // control. Each dot-separated segment is resolved on the previous value, and the
                // last accessor is returned, so SetValue writes the final property. Example:
                // "Bindings['Text'].Expression" reads Bindings, indexes it with "Text", then reads
                // Expression. Any unresolved segment makes the whole result null.
                string[] pns = err.PropertyName.Split('.');
                for (int j = 0; j < pns.Length; j++)
                {
                    PropertyAccesor acc = CreateOneAccesor(o, pns[j]);
                    if (acc == null) return acc;
                    o = acc.GetValue();
                    prev = acc;
                }

                return prev;
            }

            private static PropertyAccesor CreateOneAccesor(object obj, string property)
            {
                if (obj == null) return null;

                PropertyAccesor acc = new PropertyAccesor();
                acc.obj = obj;
                string name = GetName(property);
                acc.pi = obj.GetType().GetProperty(name);

                // If the named property is missing, the read throws and the empty catch turns that
                // into a null result. A failing indexer lookup or index parse ends the same way.
                try
                {
                    object val = acc.GetValue();
                    object[] indexes = GetIndex(property);

                    if (indexes != null)
                    {
                        // For a segment like "Items[2]", the accessor is retargeted from the Items
                        // property to the Item indexer on its value. The indexer is chosen by the
                        // index's runtime type, int or string.
                        acc.obj = val;
                        acc.pi = val.GetType().GetProperty("Item", new Type[] { indexes[0].GetType() });
                        acc.indexes = indexes;
                    }

                    // This second read checks that the indexer works with the given index before
                    // the accessor is returned.
                    acc.GetValue();
                    return acc;
                }
                catch { }

                return null;
            }

            private static string GetName(string pn)
            {
                // Keeps the text before the first '[', so "Items[2]" gives "Items". A segment
                // without brackets is returned unchanged.
                int i = pn.IndexOf('[');
                if (i < 0) return pn;
                return pn.Substring(0, i);
            }

            private static object[] GetIndex(string pn)
            {
                // Only the first bracketed part counts. A value starting with a quote becomes a
                // string with its first and last characters removed, so ['Total'] gives "Total".
                // Anything else must parse as an int, and a parse failure throws back to
                // CreateOneAccesor. Empty brackets "[]" give no index.
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\[(.*?)\]");
                System.Text.RegularExpressions.Match m = r.Match(pn);

                if (m != null && m.Value.Length > 2)
                {
                    string val = m.Value.Substring(1, m.Value.Length - 2);
                    if (val[0] == '\'') return new object[] { val.Substring(1, val.Length - 2) };
                    return new object[] { int.Parse(val) };
                }

                return null;
            }

            public object GetValue()
            {
                return pi.GetValue(obj, indexes);
            }

            public void SetValue(object value)
            {
                pi.SetValue(obj, value, indexes);
            }
        }

        /// <summary>
        /// Edits script.
        /// </summary>
        /// <returns>True if script is edited successful.</returns>
        bool EditScript(ErrorInfo err)
        {
            bool hasChanges = false;
            // Only errors whose property path resolves can be edited. Otherwise nothing opens and
            // false is returned.
            PropertyAccesor acc = PropertyAccesor.CreateAccesor(this.Designer.Document, err);

            if (acc != null)
            {
                using (ScriptEditorForm scriptForm = new ScriptEditorForm(this.Designer))
                {
                    scriptForm.Title = err.ObjectName + "." + err.PropertyName;
                    // The current text is kept as prev so the change notification can report both
                    // old and new values.
                    string prev = acc.GetValue() as string;

                    scriptForm.ScriptText = prev;
                    ScriptParserType type;
                    // The parser kind follows the property name. CommonScript is a class body,
                    // names without "Script" are expressions, and other script properties are
                    // method bodies.
                    if (err.PropertyName == "CommonScript")
                        type = ScriptParserType.ClassBody;
                    else if (err.PropertyName.IndexOf("Script") == -1)
                        type = ScriptParserType.Expression;
                    else
                        type = ScriptParserType.MethodBody;
                    ScriptParser sp = new ScriptParser(this.Designer.Document, type);
                    scriptForm.Parser = sp.CreateParser();
                    scriptForm.Position = new Point(err.Column-1, err.Line-1);
                    if (scriptForm.ShowDialog(ParentForm) == DialogResult.OK)
                    {
                        GarteTo.Reporting.DOM.ReportControl activeControl =
                            this.Designer.Document.ControlByName(err.ObjectName);

                        IReportDesignerService service = this.Designer as IReportDesignerService;

                        // The text is written back before the service is notified. Expression
                        // properties on a control are reported as binding changes. Script
                        // properties, and anything on the document, are reported as property
                        // changes.
                        acc.SetValue(scriptForm.ScriptText);

                        // command
                        if (service != null)
                        {
                            if (activeControl != null && err.PropertyName.IndexOf("Script") == -1)
                                service.ObjectBindingChanged(activeControl, err.PropertyName, prev, scriptForm.ScriptText);
                            else
                                service.ObjectPropertyChanged(activeControl == null ? (object)this.Designer.Document : (object)activeControl, err.PropertyName, prev, scriptForm.ScriptText);
                        }

                        hasChanges = true;

                        // After an edit, the first data binding of the control whose expression is
                        // blank is removed, at most one per edit.
                        if (activeControl != null)
                        {
                            GarteTo.Reporting.DOM.ReportDataBinding dataBinding = null;
                            foreach (GarteTo.Reporting.DOM.ReportDataBinding db in activeControl.DataBindings)
                            {
                                if (db.Expression.Trim().Length == 0)
                                {
                                    dataBinding = db;
                                    break;
                                }
                            }
                            if (dataBinding != null) activeControl.DataBindings.Remove(dataBinding);
                        }
                    }
                }
                // True only when the dialog was confirmed and the new text written.
                return hasChanges;
            }

            return hasChanges;
        }

        /// <summary>
        /// Handles the DoubleClick event for the child controls.
        /// </summary>
        private void errorListBox_DoubleClick(object sender, System.EventArgs e)
        {
            // The selected row index is also the index into errors, because both were filled in
            // the same order.
            if (this.errorListBox.SelectedIndex != -1)
            {
                ErrorInfo err = (ErrorInfo)this.errors[this.errorListBox.SelectedIndex];
                // Errors from an external template can't be edited here, so only a notice naming
                // the template is shown.
                if (err.TemplateName.Length > 0)
                {
                    string message = Language.CurrentLanguage.GetString("Reporting.Designer", "ExternalDocumentErrorPattern", "External error in '{0}' template", err.TemplateName);
                    MessageBox.Show(message, "Script error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (!err.DefineSource)
                {
                    string message = Language.CurrentLanguage.GetString("Reporting.Designer", "CanNotFindFailedScript", "Can not find failed script");
                    MessageBox.Show(message, "Script error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    this.EditScript(err);
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles the DoubleClick event for the child controls.
        /// </summary>
        private void warningListBox_DoubleClick(object sender, System.EventArgs e)
        {
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the caption of the group box.
        /// </summary>
        [
        DefaultValue("Error List")
        ]
        public string Caption
        {
            get 
            {
                return errorListGroupBox.Text;
            }
            set 
            {
                errorListGroupBox.Text = value;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Handles the Load event.
        /// </summary>
		protected override void OnLoad(System.EventArgs e) 
		{ 
			base.OnLoad (e);
	            
			try
			{
				// Localization failures are shown in a message box instead of stopping the load.
				lp.Localize();
			}
			catch(LocalizationException ex)
			{
				MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion 

        #region Fields

        /// <summary>
        /// Child controls created in InitializeComponent. errorListBox and warningListBox are
        /// filled by UpdateErrorList and must stay row-aligned with errors and warnings.
        /// </summary>
        private System.Windows.Forms.GroupBox errorListGroupBox;
        private System.Windows.Forms.ListBox errorListBox;
        private TabControl tabControl1;
        private TabPage errorsPage;
        private TabPage warningPage;
        private ListBox warningListBox;
        
        #endregion

    }
}
