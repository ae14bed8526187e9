#define Release

using System;
using System.Diagnostics;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using GarteTo.Reporting.DOM;
#if REPORT_DESIGNER
using GarteTo.Reporting.Designer.RibbonUI;
#endif
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Components.Design
{

    internal class ReportSlotEditor : UITypeEditor
    {

        #region UITypeEditor Members

        /// <summary>
        /// Modal only when the grid edits a real instance; otherwise the base style applies.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }

        /// <summary>
        /// Opens the designer on the slot's loaded document. The incoming value comes back
        /// unchanged when context, instance or provider is null, or when the instance is not a
        /// ReportSlot.
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.Instance == null || provider == null)
                return value;
            ReportSlot slot = context.Instance as ReportSlot;
            if (slot == null)
                return value;
            // Slots that cannot save are rejected with an exception before anything is loaded.
            if (!slot.SupportsSaving)
                throw ReportingExceptionBuilder.SlotCanNotSaveDocument(slot.GetType().Name);
            Document document = slot.LoadReport();
#if REPORT_DESIGNER
            using (RibbonDesignerForm form = RibbonDesignerForm.CreateUnlicenseDesignerForm())
            {
                if (slot.manager != null)
                    form.Designer.DataSourceManager = new CompositeDataSourceManager(slot.Manager.DataSources, document);
                form.Designer.SubReportsResolver = slot.Manager;
                form.Designer.DataSourceResolver = slot.Manager;
                form.Designer.AttachDocument(slot, document);
                ShowNagScreen();
                form.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                form.ShowDialog();
                // Raised after the dialog closes whatever its result, so the edit is always
                // reported as a change.
                context.OnComponentChanged();
                return document;
            }
#else
            return value;
#endif
        }

        [Conditional("Release")]
        private void ShowNagScreen()
        {
        }
        #endregion
            
    }
}
