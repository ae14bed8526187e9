using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM.Design
{
    /// <summary>
    /// Drop-down editor that lists the style names of the document's style sheet and of the
    /// sub-report template.
    /// </summary>
    class StyleEditor : UITypeEditor
    {
        // Fields
        private IWindowsFormsEditorService edSvc;
        private string oldValue;

        // Methods
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (((context != null) && (context.Instance != null)) && (provider != null))
            {
                this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (this.edSvc != null)
                {
                    ListBox listBox = new ListBox();
                    IReportDesignerService s = (IReportDesignerService)provider.GetService(typeof(IReportDesignerService));
                    if (((s != null) && (s.Document != null)) && (s.Document.StyleSheet != null))
                    {
                        foreach (Style style in s.Document.StyleSheet.Styles)
                        {
                            // Unnamed styles are skipped. A name found in both sheets is listed
                            // twice.
                            if (style.Name.Length > 0)
                            {
                                listBox.Items.Add(style.Name);
                            }
                        }
                    }

#if REPORT_DESIGNER
                    ReportDesigner reportDesigner = s as ReportDesigner;
                    if (((reportDesigner != null) && (reportDesigner.reportSlot != null))
                        && (reportDesigner.reportSlot.Manager != null) && (reportDesigner.Document != null))
                    {
                        Document subReportDoc = reportDesigner.reportSlot.Manager.GetSubReportTemplate(reportDesigner.Document.MasterReport);
                        if (subReportDoc != null && subReportDoc.StyleSheet != null)
                        {
                            foreach (Style style in subReportDoc.StyleSheet.Styles)
                            {
                                if (style.Name.Length > 0)
                                {
                                    listBox.Items.Add(style.Name);
                                }
                            }
                        }
                    }
#endif

                    if (value != null)
                    {
                        // A value not in the list gives index -1, which leaves nothing selected.
                        listBox.SelectedIndex = listBox.Items.IndexOf(value);
                    }
                    // oldValue is set before DropDownControl, which blocks until the drop-down
                    // closes. Closing without a click therefore returns the original value.
                    listBox.Click += new EventHandler(this.ValueChanged);
                    this.oldValue = value as string;
                    this.edSvc.DropDownControl(listBox);
                }
            }
            return this.oldValue;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) && (context.Instance != null))
            {
                // The drop-down is offered only when there is an instance to edit.
                return UITypeEditorEditStyle.DropDown;
            }            
            return base.GetEditStyle(context);
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            if (this.edSvc != null)
            {
                ListBox listBox = (sender as ListBox);
                // A click that selects nothing still closes the list and keeps the previous value.
                if (listBox.SelectedIndex != -1)
                {
                    this.oldValue = (string)listBox.SelectedItem;
                }
                this.edSvc.CloseDropDown();
            }
        }
    }
}
