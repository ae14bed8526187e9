/*
 * Edits a pivot table's DataCubeLayout in a modal form by round-tripping it through text. The
 * current layout is serialized to a string with XSerializationManager and handed to
 * LayoutEditorForm. On OK, the form's text is deserialized into a new layout object. When the
 * edited instance is a PivotTable, the form also gets its nested fields, and, if the designer
 * service is present, its data source name and a navigator over it. In every other path the
 * original value is returned unchanged.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM.Olap;

namespace GarteTo.Reporting.DOM.Olap.Design
{
    class LayoutEditor : UITypeEditor
    {
        /// <summary>
        /// Stored on the editor so that ShowDialog uses the designer's own dialog host.
        /// </summary>
        IWindowsFormsEditorService edSvc = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(
                    typeof(IWindowsFormsEditorService));
                IReportDesignerService rds = (IReportDesignerService)provider.GetService(typeof(IReportDesignerService));

                // A null layout cannot be serialized, so it skips the form entirely and is
                // returned as is.
                if (edSvc != null && value != null)
                {
                    DataCubeLayout layout = (DataCubeLayout)value;
                    // The using block disposes the form after the dialog closes, on both OK and
                    // Cancel.
                    using (LayoutEditorForm form = new LayoutEditorForm(rds,provider))
                    {
                        StringBuilder sb = new StringBuilder();
                        // The form never receives the live layout object, only this text copy.
                        // Cancelling therefore leaves the original untouched.
                        XSerializationManager.Write(layout,new StringWriter(sb));
                        PivotTable pivotTable = context.Instance as PivotTable;
                        if (pivotTable != null)
                            form.NestedFields = pivotTable.NestedFields;
                        if (rds != null && pivotTable != null)
                        {
                            // Starts from a navigator over a null source, so the form still gets a
                            // navigator when the designer has no DataSourceManager.
                            DataNavigator dataNavigator = DataNavigator.CreateNavigator(null);
                            if (rds.DataSourceManager != null)
                            {
                                dataNavigator = DataNavigator.CreateNavigator(rds.DataSourceManager.GetDataSource(pivotTable.DataSource));
                            }
                            form.DataNavigator = dataNavigator;
                            form.DataSource = pivotTable.DataSource;
                        }
                        form.DataCubeSettings = sb.ToString();
                        if (edSvc.ShowDialog(form) == DialogResult.OK)
                        {
                            // Replaces the local reference with a newly deserialized object, so
                            // the property receives a different instance after OK.
                            layout = (DataCubeLayout)XSerializationManager.Read(new StringReader(form.DataCubeSettings));
                        }
                        

                    }
                    // Returns either the original layout, after Cancel, or the rebuilt one, after
                    // OK.
                    return layout;
                }
            }
            return value;
        }

        /// <summary>
        /// The modal style lets the property grid show an ellipsis button that opens the form.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }
    }
}
