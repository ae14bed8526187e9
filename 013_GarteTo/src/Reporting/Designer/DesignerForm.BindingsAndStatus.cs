/*
 * Drives the designer form's binding toolbar and its status bar. The bindings combo holds
 * ListItem<string> entries whose Value is a property name, and the text box beside it shows the
 * script the designer reports for that name on the current selection. Enter or leaving the box
 * writes the typed script back, Escape reloads it, and the editor button opens a modal script
 * editor whose result is written only when it differs. The status bar part wires a page-number
 * drop-down and the designer's metric unit menu, and refreshes localized page, zoom and unit texts
 * from the designer's state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.QWhale;

namespace GarteTo.Reporting.Designer
{
    public partial class DesignerForm : Form, IDesignerTool, ILocalize
    {
        //=============
        // Binding stuff

        private void UpdateBindingScriptView()
        {
            // With no binding chosen the box is cleared, so stale script text never stays visible
            // after the combo loses its selection.
            if (bindingsToolStripComboBox.SelectedItem != null)
            {
                bindingScriptToolStripTextBox.Text =
                    Designer.GetSelectionMergablePropertyBinding(((ListItem<string>)bindingsToolStripComboBox.SelectedItem).Value);
            }
            else
            {
                bindingScriptToolStripTextBox.Text = null;
            }
        }

        /// <summary>
        /// Returns a non-empty name only when exactly one object is selected and its type carries a
        /// DefaultBindingPropertyAttribute with a name, e.g. Name "Text" gives "Text"; a
        /// multi-selection, no attribute or a null/empty name all give "".
        /// </summary>
        private string GetSelectedObjectDefaultBindingName()
        {
            string defaultBindingName = "";

            if (Designer.Selection.IsSingle)
            {
                DefaultBindingPropertyAttribute attr =
                    TypeDescriptor.GetAttributes(Designer.Selection.SelectedObject)[typeof(DefaultBindingPropertyAttribute)]
                    as DefaultBindingPropertyAttribute;

                if (attr != null && !String.IsNullOrEmpty(attr.Name))
                {
                    defaultBindingName = attr.Name;
                }
            }

            return defaultBindingName;
        }

        /// <summary>
        /// Selects the item when the combo contains it, but the result only says whether the combo
        /// has any selection afterwards, so it is also true when the item is missing and another
        /// entry was already selected.
        /// </summary>
        private bool TrySelectBinding(object item)
        {
            if (item != null)
            {
                int index = bindingsToolStripComboBox.Items.IndexOf(item);

                if (index >= 0)
                {
                    bindingsToolStripComboBox.SelectedIndex = index;
                }

                return bindingsToolStripComboBox.SelectedIndex >= 0;
            }

            return false;
        }

        /// <summary>
        /// Returns the edited text only when the dialog closes with OK; on cancel the script passed
        /// in comes back unchanged, which is what lets the caller skip writing when nothing
        /// changed.
        /// </summary>
        private string ShowScriptEditor(string bindingName, string script)
        {
            IReportDesignerService reportDesignerService = this.Designer;
            using (ScriptEditorForm seForm = new ScriptEditorForm(
                reportDesignerService))
            {
                seForm.ScriptText = script;

                if (reportDesignerService.ReportControl != null)
                {
                    // The title names the owning report control when there is one, falling back to
                    // the document, e.g. "Header1.Visible".
                    seForm.Title = reportDesignerService.ReportControl.Name + "." + bindingName;
                }
                else
                {
                    seForm.Title = reportDesignerService.Document.Name + "." + bindingName;
                }

                // The editor parses the text as an expression against this document, matching how
                // binding scripts are evaluated rather than full script files.
                ScriptParser scriptParser = new ScriptParser(reportDesignerService.Document, ScriptParserType.Expression);
                seForm.Parser = scriptParser.CreateParser();
                if (seForm.ShowDialog() == DialogResult.OK)
                {
                    script = seForm.ScriptText;
                }
            }

            return script;
        }

        /// <summary>
        /// Enter commits and Escape throws away typing by reloading the stored script; every other
        /// key falls through to normal text-box handling.
        /// </summary>
        private void bindingScriptToolStripTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                SetScript();
            }
            else if (e.KeyData == Keys.Escape)
            {
                UpdateBindingScriptView();
            }
        }

        /// <summary>
        /// Committing on leave means a script typed and then abandoned by clicking elsewhere is
        /// still stored; after Enter this writes the same text a second time.
        /// </summary>
        private void bindingScriptToolStripTextBox_Leave(object sender, EventArgs e)
        {
            SetScript();
        }

        /// <summary>
        /// Without a selected binding there is no property to write to, so the typed text is
        /// dropped and replaced on the next view refresh.
        /// </summary>
        private void SetScript()
        {
            if (bindingsToolStripComboBox.SelectedItem != null)
            {
                Designer.SetSelectionPropertyBinding(((ListItem<string>)bindingsToolStripComboBox.SelectedItem).Value, bindingScriptToolStripTextBox.Text);
            }
        }

        private void bindingsToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateBindingScriptView();
        }

        /// <summary>
        /// Assumes a binding is selected, since the item is cast and dereferenced without a null
        /// check.
        /// </summary>
        private void showScriptEditorToolStripButton_Click(object sender, EventArgs e)
        {
            ListItem<string> item = (ListItem<string>)bindingsToolStripComboBox.SelectedItem;
            string bindingName = item.Value;

            string oldScript = bindingScriptToolStripTextBox.Text;
            string script = ShowScriptEditor(bindingName, oldScript);

            // Only a changed result reaches the designer, so cancelling or confirming identical
            // text produces no binding write.
            if (script != oldScript)
            {
                Designer.SetSelectionPropertyBinding(bindingName, script);
            }
        }

        private static bool ignoreObsoleteWarning = false;
        private static bool againShow = true;

        //===============
        // Status stuff

        private void InitStatusBar() 
        {
            // The drop-down shows pages 1-based while the designer counts from 0: with PageNumber
            // 0 and 5 pages it opens at 1 of 5, and entering 3 sets PageNumber to 2. Without a
            // document the maximum and value both fall back to 1.
            ToolStripDropDownFormControl<GarteTo.Reporting.View.PageNumberControl> pnControl =
                new ToolStripDropDownFormControl<GarteTo.Reporting.View.PageNumberControl>();
            pnControl.InitControl += delegate(object sender,
                ToolStripDropDownFormControl<GarteTo.Reporting.View.PageNumberControl>.ControlEventArgs e)
            {
                e.Control.Maximum = Designer.Document != null ? Designer.Document.Pages.Count : 1;
                e.Control.PageNumber = Designer.Document != null ? Designer.PageNumber + 1 : 1;
            };
            pnControl.EnterControl += delegate(object sender,
                ToolStripDropDownFormControl<GarteTo.Reporting.View.PageNumberControl>.ControlEventArgs e)
            {
                Designer.PageNumber = e.Control.PageNumber - 1;
            };
            this.pageNumberStatusToolStripDropDownButton.DropDown = pnControl;
            // Adding the drop-downs to the form's component container ties their disposal to the
            // form's.
            this.components.Add(pnControl);

            // Metric unit menu
            this.unitStatusToolStripDropDownButton.DropDown = this.Designer.MetricUnitMenu;
            this.components.Add(this.Designer.MetricUnitMenu);
        }

        /// <summary>
        /// Takes a percentage, so 150 becomes a scale of 1.5; the view and tool states are
        /// refreshed right after so they reflect the new zoom.
        /// </summary>
        private void SetNewZoom(int zoom)
        {
            Designer.Zoom = new GarteTo.Reporting.View.Zoom(zoom / 100.0);
            Designer.UpdateView();
            Designer.UpdateTools();
        }

        /// <summary>
        /// Each text comes from the current language with an English fallback pattern; the zoom is
        /// shown as a rounded percentage, e.g. scale 0.756 shows "Zoom: 76%". With no document
        /// every label is blank and the strip is disabled so its drop-downs cannot act on a missing
        /// document.
        /// </summary>
        private void UpdateStatus()
        {
            bool isDocumentNull = Designer.Document == null;

            pageNumberStatusToolStripDropDownButton.Text = isDocumentNull ? "" :
                Language.CurrentLanguage.GetString("Reporting.CommonStrings",
                "PageNumPattern", "Page {0} of {1}",
                new object[] { (Designer.PageNumber + 1).ToString(), 
                    Designer.Document.Pages.Count.ToString() });
            zoomStatusToolStripStatusLabel.Text = isDocumentNull ? "" :
                Language.CurrentLanguage.GetString("Reporting.CommonStrings",
                "ZoomPattern", "Zoom: {0}%",
                new object[] { Math.Round(Designer.Zoom.Scale * 100).ToString() });
            unitStatusToolStripDropDownButton.Text = isDocumentNull ? "" :
                Language.CurrentLanguage.GetString("Reporting.CommonStrings",
                "UnitsPattern", "Units = {0}",
                new object[] { Designer.Document.MetricUnit.ToString() });

            statusStrip.Enabled = !isDocumentNull;
        }
        private void DesignerForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses on the form go to the designer's hot-key manager so shortcuts work
            // regardless of which child control has focus.
            Designer.hotKeyManager.HandleKeyDown(e.KeyData, true);
        }

        #region ILocalize Members

        /// <summary>
        /// Re-applies localized strings and then rebuilds the insert menu and tool so their texts
        /// follow the new language too.
        /// </summary>
        public void Localize()
        {
            this.lp.Localize();
            this.PrepareInsertMenuAndTool();
        }

        #endregion
    }
}
