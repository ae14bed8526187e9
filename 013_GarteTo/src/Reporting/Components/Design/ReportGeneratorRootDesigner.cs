namespace GarteTo.Reporting.Components.Design
{
    using GarteTo.Reporting.DOM;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.Layout;

    /// <summary>
    /// Designer for report root document
    /// </summary>
    internal class ReportGeneratorRootDesigner : ComponentDocumentDesigner
    {
        
        /// <summary>
        /// Collection of designer verbs
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // A new verb collection is built on every read.
                DesignerVerb[] verbs = new DesignerVerb[]
                {
                    new DesignerVerb("Run Designer", new EventHandler(RunDesigner))
                };
                return new DesignerVerbCollection(verbs);
            }
        }

        /// <summary>
        /// Default action (double-click on report component)
        /// </summary>
        public override void DoDefaultAction()
        {
            ExecuteDesigner();
        }

        private void RunDesigner(object sender, EventArgs e)
        {
            ExecuteDesigner();
        }

        /// <summary>
        /// Calls to this method are compiled only when the Release symbol is defined and are
        /// removed otherwise.
        /// </summary>
        [Conditional("Release")]
        private void ShowNagScreen()
        {
        }
        
        private void ExecuteDesigner()
        {
            // The component must be a ReportGenerator, otherwise reportGenerator is null and the
            // next member access throws.
            ReportGenerator reportGenerator = this.Component as ReportGenerator;

#if REPORT_DESIGNER
            using (GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm designerForm = 
                GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm.CreateUnlicenseDesignerForm())
            {
                designerForm.Designer.DataSourceManager = new GarteTo.Reporting.Rendering.CompositeDataSourceManager(reportGenerator.DataSources, reportGenerator.Template);
                designerForm.Designer.SubReportsResolver = reportGenerator;
                designerForm.Designer.AttachDocument(string.Empty, reportGenerator.Template);

                ShowNagScreen(); 
                
                designerForm.WindowState = FormWindowState.Maximized;

                // Blocks until the designer closes. Template is copied back however the form was
                // closed.
                designerForm.ShowDialog(); 

                reportGenerator.Template = designerForm.Designer.Document;
                
                // Raising ComponentChanged for Template lets the host's change service record the
                // edit. Old and new values are the same object here because Template was already
                // overwritten.
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this);
                PropertyDescriptor property = properties.Find("Template", false);

                this.RaiseComponentChanged(property, reportGenerator.Template, reportGenerator.Template);
            }
#endif
        }
    }
}
