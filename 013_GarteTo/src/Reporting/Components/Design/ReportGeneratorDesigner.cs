namespace GarteTo.Reporting.Components.Design {
	using System;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using GarteTo.Reporting.Rendering;

	/// <summary>
	/// Designer for ReportGenerator component.
	/// </summary>
	class ReportGeneratorDesigner : ComponentDesigner {

		/// <summary>
		/// Returns the verbs that will be placed on the component's context menu
		/// </summary>
		public override DesignerVerbCollection Verbs {
			get {
				// A new verb collection is built on every read.
				DesignerVerb[] verbs = new DesignerVerb[] {
					new DesignerVerb("Run Designer", new EventHandler(RunDesigner))						
				};
				return new DesignerVerbCollection(verbs) ;
			}
		}

		/// <summary>
		/// Invokes report template designer.
		/// </summary>
		public override void DoDefaultAction() {
			// Double-clicking the component opens the template designer, the same as the verb.
			ExecuteDesigner();
		}

		private void RunDesigner(object sender, EventArgs e) {
			ExecuteDesigner();
		}

		[Conditional("Release")]
		void ShowNagScreen() {
		}

		private void ExecuteDesigner() {

			ReportGenerator generator = Component as ReportGenerator;

			// The form is disposed when the block ends, after its document has been read back.
#if REPORT_DESIGNER
			using (GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm form = GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm.CreateUnlicenseDesignerForm()) {
                form.Designer.DataSourceManager = new CompositeDataSourceManager(generator.DataSources, generator.Template);
                form.Designer.SubReportsResolver = generator;
                form.Designer.AttachDocument(string.Empty, generator.Template);
                ShowNagScreen();
			    form.WindowState = FormWindowState.Maximized;
			    form.ShowDialog();
                // The template is taken back after the dialog closes, whichever way it was closed.
                generator.Template = form.Designer.Document;
                System.ComponentModel.PropertyDescriptorCollection pdc =
				    System.ComponentModel.TypeDescriptor.GetProperties(this);

                PropertyDescriptor pd = pdc.Find("Template", false);
                // This tells the design host that Template changed so it can mark the component
                // modified. The same object is passed as both the old and new value.
                RaiseComponentChanged(pd, generator.Template, generator.Template);
            }
#endif
		}
	}
}
