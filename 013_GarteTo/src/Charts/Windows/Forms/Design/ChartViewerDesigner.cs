using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;
using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Framework.Serialization;


namespace GarteTo.Charts.Windows.Forms.Design
{
	/// <summary>
	/// Designer for the ChartViewer.
	/// </summary>
	internal class ChartViewerDesigner : ControlDesigner
	{
		/// <summary>
		/// Object that provides access to the component being designed.
		/// </summary>
		public ChartViewer Component
		{
			get { return (base.Component as ChartViewer); }
		}
		/// <summary>
		/// Gets the collection of lists containing the design-time action items for the control to which the System.Windows.Forms.Design.ControlDesigner is associated.
		/// </summary>
		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once on first request and cached for the life of the designer.
				if (actionLists == null)
				{
					actionLists = new System.ComponentModel.Design.DesignerActionListCollection();

					actionLists.Add(new RunDesignerActionList(this));
					actionLists.Add(new PropertiesShowDesignerActionList(this));
				}
				return actionLists;
			}
		}
		/// <summary>
		/// Handles the double-click action by showing the editor form.
		/// </summary>
		public override void DoDefaultAction()
		{
			ExecuteDesigner();
		}
		/// <summary>
		/// Executes the designer.
		/// </summary>
		protected virtual void ExecuteDesigner()
		{
			// Create designer form
			using (DesignerForm editor = Chart.CreateChartDesignerForm())
			{
				editor.WindowState = FormWindowState.Maximized;

				// Sets some ChartViewer properties
				ChartViewer viewer = Component;

				// Instrument initialization
				GarteTo.Instrumentation.Model.Instrument instr = null;
				// Chart instrument is initialised
				string xml = viewer.ChartStream;
				// An empty stream means no chart has been saved yet, so a new Chart is created
				// instead of reading XML.
				if (xml.Length > 0)
				{
					instr = (GarteTo.Instrumentation.Model.Instrument)XSerializationManager.Read(
						new System.IO.StringReader(xml)
						);
				}
				else
				{
					instr = new Chart();
					instr.Name = "Chart";
				}

				// Pass settings to form
				editor.DataContext = viewer;
				editor.Instrument = instr;
				// The editor lays out the chart at the size of the chart area on the form.
				editor.WidgetSize = (GarteTo.Framework.Drawing.Vector)viewer.ChartRectangle.Size;
				// Both the form and the instrument are bound to the viewer, so the editor works
				// against the viewer's data sources.
				instr.DataContext = viewer;

				// If OK is pressed then chart is updated
				if (editor.ShowDialog() == DialogResult.OK)
				{
					// The viewer is changed only when the dialog closes with OK. Cancelling leaves
					// the stored chart as it was.
					viewer.Chart = editor.Instrument as Chart;

					// Marks control as modified
					PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(viewer);
					PropertyDescriptor pd = pdc.Find("Chart", false);
					// Tells the designer host that Chart changed, so the form is marked modified
					// and the new chart is serialized. Old and new values are the same object
					// because the change has already been applied.
					RaiseComponentChanged(pd, viewer.Chart, viewer.Chart);
				}
			}
		}

		/// <summary>
		/// Draws a hint for running the designer on the ChartViewer.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintAdornments(PaintEventArgs e)
		{
			base.OnPaintAdornments(e);
			ChartViewer viewer = Component;
			if (viewer != null)
			{
				using (StringFormat stringFormat = new StringFormat())
				{
					// Far alignment on both axes puts the bottom-right corner of the text at the
					// given point.
					stringFormat.LineAlignment = StringAlignment.Far;
					stringFormat.Alignment = StringAlignment.Far;
					using (Font font = new Font("Times", 8))
					{
						// The point is the bottom-right corner of the display area raised by the
						// toolbar height, so the hint sits just above the toolbar.
						e.Graphics.DrawString("Double click to run designer.",
							font,
							Brushes.Blue,
							(float)viewer.DisplayRectangle.Right,
							(float)(viewer.DisplayRectangle.Bottom - viewer.ToolBar.Height),
							stringFormat);
					}
				}
			}
		}
		/// <summary>
		/// Gets a read-only collection that contains references to the components of the control to which the template belongs.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				ChartViewer viewer = base.Component as ChartViewer;
				if (viewer != null)
				{
					// The data sources are reported as belonging to the viewer, so designer
					// operations such as copy and delete carry them along.
					return viewer.DataSources;
				}
				return base.AssociatedComponents;
			}
		}

		DesignerActionListCollection actionLists = null;
		private class RunDesignerActionList : System.ComponentModel.Design.DesignerActionList
		{
			public RunDesignerActionList(ChartViewerDesigner owner) : base(owner.Component)
			{
				this.owner = owner;
			}
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new System.ComponentModel.Design.DesignerActionItemCollection();
				DesignerActionMethodItem actionItem = new DesignerActionMethodItem(this, "RunDesigner", "Run Designer");
				actionItem.RelatedComponent = owner.Component as IComponent;
				items.Add(actionItem);
				return items;
			}
			public void RunDesigner()
			{
				owner.ExecuteDesigner();
			}

			ChartViewerDesigner owner = null;
		}
		private class PropertiesShowDesignerActionList : System.ComponentModel.Design.DesignerActionList
		{
			public PropertiesShowDesignerActionList(ChartViewerDesigner owner) : base(owner.Component)
			{
				this.owner = owner;
			}
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new System.ComponentModel.Design.DesignerActionItemCollection();
				DesignerActionPropertyItem actionItem = new DesignerActionPropertyItem("ToolBarVisible", "Show tool bar");
				items.Add(actionItem);
				actionItem.RelatedComponent = owner.Component as IComponent;
				return items;
			}
			public bool ToolBarVisible
			{
				get { return owner.Component.ToolBarVisible; }
				set
				{
					// Going through the PropertyDescriptor rather than assigning directly lets the
					// designer host see the change, so it is recorded and serialized.
					PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(ChartViewer))["ToolBarVisible"];
					property.SetValue(owner.Component, value);
				}
			}

			ChartViewerDesigner owner = null;
		}
	}
	/// <summary>
	/// Designer for the DashboardViewer.
	/// </summary>
	class DashboardDesigner : ChartViewerDesigner
	{
		/// <summary>
		/// Executes the designer.
		/// </summary>
		protected override void ExecuteDesigner()
		{
			// Create designer form
			DashboardViewer viewer = Component as DashboardViewer;
			using (DesignerForm editor = DashboardViewer.CreateDashboardDesignerForm())
			{
				editor.WindowState = FormWindowState.Maximized;

				// Instrument initialization
				GarteTo.Instrumentation.Model.Instrument instr = null;
				// Chart instrument is initialised
				string xml = viewer.ChartStream;
				if (xml.Length > 0)
				{
					instr = (GarteTo.Instrumentation.Model.Instrument)XSerializationManager.Read(
						new System.IO.StringReader(xml)
						);
				}
				else
				{
					instr = new Chart();
					instr.Name = "Instrumnet";
				}

				// Pass settings to form
				editor.DataContext = viewer;
				editor.Instrument = instr;
				// Unlike the chart designer, the whole control size is used as the widget size.
				editor.WidgetSize = (GarteTo.Framework.Drawing.Vector)viewer.Size;
				instr.DataContext = viewer;

				// If OK is pressed then chart is updated
				if (editor.ShowDialog() == DialogResult.OK)
				{
					viewer.Chart = editor.Instrument as Chart;

					// Marks control as modified
					PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(viewer);
					PropertyDescriptor pd = pdc.Find("Chart", false);
					RaiseComponentChanged(pd, viewer.Chart, viewer.Chart);
				}
			}
		}
	}
}
