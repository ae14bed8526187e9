/*
 * Shows a drop-down tree of data sources in the property grid and returns the path the user picks
 * as the new property value. EditValue stores the editor service and the incoming value in fields,
 * then blocks in DropDownControl. The double-click and key handlers overwrite oldValue and close
 * the drop-down, and EditValue then returns oldValue.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// Provides editor that allows to choose values that are available for DataBinding
	/// </summary>
	public class DataSourceEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc;
		/// <summary>
		/// Holds the incoming value while the drop-down is open, so if it closes without a pick the
		/// original value comes back unchanged.
		/// </summary>
		private string oldValue = null;

		public override object EditValue(ITypeDescriptorContext context, 
			IServiceProvider provider, 
			object value)
		{
			// If the context, instance, provider or any required service is missing, the value
			// passes through untouched.
			object result = value;
			//get the component (current report)
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider
					.GetService(typeof(IWindowsFormsEditorService));

			IReportDesignerService reportService = (IReportDesignerService)
					provider.GetService(typeof(IReportDesignerService));

				if (edSvc!=null && reportService!=null && reportService.DataSourceManager != null)
				{
					DataSourceTreeView treeView = new DataSourceTreeView();

					oldValue = (String)value;

					// The tree reads from a manager built from the designer's DataSourceManager
					// together with its Document.
					treeView.Manager = new CompositeDataSourceManager(reportService.DataSourceManager,
						reportService.Document);
					
					treeView.BuildTree(oldValue, true, false);

					//Make the treeView pretty
					treeView.Height = 300;
					treeView.Width = 400;
					treeView.DoubleClick += new System.EventHandler(DoubleClick);
					treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(KeyDown);

					//show editor
					edSvc.DropDownControl(treeView);
					// DropDownControl returns only after CloseDropDown, so oldValue now holds
					// whatever a handler stored.
					result = oldValue;
				}
			}
			return result;
		}

		/// <summary>
		/// Gives the Editor a edit style of DropDown and therefore
		/// a visible droprown in the PropertyGrid
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
		}


		#region Event handlers

		private void DoubleClick(object sender, System.EventArgs e) 
		{
			if (edSvc != null) 
			{
				DataSourceTreeView treeView = sender as DataSourceTreeView;
				// Picking "(none)" gives an empty string, which clears the binding; any other node
				// gives its full tree path.
				if (treeView.CurrentPath!="(none)")
					oldValue = treeView.SelectedNode.FullPath;
				else
					oldValue = string.Empty;
				edSvc.CloseDropDown();	// fires an event that closes the dialog box
			}
		}

		private void KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				DataSourceTreeView treeView = sender as DataSourceTreeView;
				if (treeView.CurrentPath!="(none)")
					oldValue = treeView.SelectedNode.FullPath;
				else
					oldValue = string.Empty;
				edSvc.CloseDropDown();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape) 
			{
				edSvc.CloseDropDown();
			}
		}
		#endregion
}
}
