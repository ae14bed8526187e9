/*
 * Provides a Windows Forms chart viewer that adds a dashboard designer dialog.
 * CreateDashboardDesignerForm configures a DesignerForm with toolbar categories, file filter,
 * captions, wizard and About handler. RunDesigner builds one and loads it with the current chart
 * or a new one. It then shows the form modally and takes the edited chart back only when the user
 * confirms.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Charts.Windows.Forms.Design;
using GarteTo.Framework.Windows.Forms.Design;
using System.IO;

namespace GarteTo.Charts.Windows.Forms
{
	[ToolboxItem(true)]
	[Designer(typeof(GarteTo.Charts.Windows.Forms.Design.DashboardDesigner), typeof(System.ComponentModel.Design.IDesigner))]
	[LicenseOption("Dashboard.Win")]
	[ToolboxImage(typeof(DashboardViewer))]
	[LicenseProvider(typeof(DashboardLicenseProvider))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DashboardViewer : ChartViewer
	{
		#region Constructor
		public DashboardViewer() : base(typeof(DashboardViewer))
		{
		}
		#endregion

		/// <summary>
		/// Attached to the designer's AboutFormShow event; the About dialog is disposed once it
		/// closes.
		/// </summary>
		private static void ShowAboutForm(object sender, EventArgs args)
		{
			using (GarteTo.Charts.Windows.Forms.Design.AboutForm form = new GarteTo.Charts.Windows.Forms.Design.AboutForm())
			{
				form.ShowDialog();
			}
		}

		#region Designer
		public static DesignerForm CreateDashboardDesignerForm()
		{
			DesignerForm designer = new DesignerForm();

			designer.NewElementType = typeof (Chart);
			designer.DefaultExtention = "cmk";

			// Keyed by category Type, so chart categories already supplied by the control types
			// are not added twice; the first loop uses Hashtable.Add, which throws if two control
			// types share a Type.
			Hashtable addedCategories = new Hashtable();
			foreach(GarteTo.Instrumentation.Model.Element.CategoryType control in GarteTo.Instrumentation.Model.Element.ControlTypes)
			{
				designer.ToolBarElements.Add(control);
				addedCategories.Add(control.Type, control.Type);
			}
			
			GarteTo.Instrumentation.Model.Element.CategoryType [] categories = GarteTo.Charts.Chart.GetCategoryTypes();
			foreach(GarteTo.Instrumentation.Model.Element.CategoryType category in categories)
			{
				if(!addedCategories.ContainsKey(category.Type))
				{
					addedCategories.Add(category.Type, category.Type);
					designer.ToolBarElements.Add(category);
				}
			}

			designer.DefaultInstrumentName = "Chart";

			designer.DialogFilter = Language.CurrentLanguage.GetString("Charts.Chart", "ChartModelKitFileFilter", "Chart ModelKit (*.cmk)|*.cmk| All files (*.*)|*.*");
            designer.ShowExpressionsPropertyGrid = true;
			designer.ShowTestToolButton = true;
			designer.Caption = Language.CurrentLanguage.GetString("Charts.Chart", "ChartModelKitDesigner", "Chart ModelKit designer");
			designer.AboutFormShow += new EventHandler(ShowAboutForm);
			designer.WizardType = typeof (GarteTo.Charts.Windows.Forms.Design.WizardForm);
			designer.RegistryPath = "Chart ModelKit\\DashBoard";
			designer.Icon = new Icon(typeof(Chart), "ChartDesigner.ico");

			return designer;
		}

		public override void RunDesigner()
		{
			using (DesignerForm designer = CreateDashboardDesignerForm())
			{
				// The designer edits a chart deserialized from ChartStream rather than the Chart
				// object itself, and Chart is reassigned only on OK.
				if (Chart != null)
				{
					Chart newChart = null;
					using (System.IO.StringReader reader = new System.IO.StringReader(ChartStream))
					{
						newChart = (Chart)XSerializationManager.Read(reader);
					}
					designer.Instrument = newChart;
					newChart.DataContext = this;
				}
				else
				{
					designer.Instrument = new Chart();
				}
	            designer.DataContext = this;
				try
				{
					if (designer.ShowDialog() == DialogResult.OK)
					{
                        // The as cast yields null if the designer holds something other than a
                        // Chart, and that null is assigned.
                        Chart = designer.Instrument as Chart;
					}
				}
				catch (Exception error)
				{
					// Errors from the dialog or the assignment are shown in a message box and not
					// rethrown; the using block still disposes the designer.
					MessageBox.Show(error.Message);
				}
			}
		}
		#endregion
	}
}
