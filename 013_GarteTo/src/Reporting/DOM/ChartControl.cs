/*
 * Report box that hosts a chart. At design time it paints its own chart into the content rectangle
 * and opens a chart designer dialog. At render time it clones the chart, binds the clone to the
 * named data source, makes its chart areas static and adds a new control carrying the clone to the
 * production page. Data reaches the chart through DataContextAdapter, which exposes one list under
 * the data source name. The render path builds it from the engine's navigator and the designer
 * dialog builds it from the designer's data sources. Rendering never binds or freezes the design
 * chart itself, only the clone.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Charts;

using GarteTo.Reporting.Data;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Licensing;

using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents chart report control.
	/// </summary>
	[ToolboxImage(typeof(GarteTo.Reporting.DOM.ChartControl))]
	public class ChartControl : GarteTo.Reporting.DOM.Box
	{
		/// <summary>
		/// Starts as an empty chart and the setter rejects null, so this field is never null.
		/// </summary>
		private Chart chart = new Chart();
		/// <summary>
		/// Name of the data source to bind. An empty name makes SetDataContext bind nothing and
		/// CreateDataContext return null.
		/// </summary>
		private string dataSource = String.Empty;

		#region Public properties

		/// <summary>
		/// Gets or sets the chart displayed in the control.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "ChartControl.Chart", "Determines the chart displayed in this control")]
		[Editor(typeof(GarteTo.Reporting.DOM.Design.ChartEditor), typeof(UITypeEditor))]
		public Chart Chart
		{
			get { return this.chart; }
			set 
			{ 
				// Rejecting null lets PaintContent and Render use the chart without checks. The
				// new chart is recalculated at once so it is ready to paint.
				if (value == null)
					throw ExceptionBuilder.ArgumentNull("Chart");

				chart = value;
				chart.Recalculate();
			}
		}

		/// <summary>
		/// Gets or sets the data source connected with the chart control.
		/// </summary>
		/// <remarks>
		/// <para>
		/// You should specify the DataSource property to provide data for the chart
		/// control.
		/// </para>
		/// </remarks>
		[Category("Data")]
		[XSerializable]
		[DefaultValue("")]
		[Editor(typeof(GarteTo.Reporting.DOM.Design.DataSourceEditor), typeof(UITypeEditor))]
		[LocalizableDescription("Reporting.Descriptions", "ChartControl.DataSource", "Determines data source for the chart.")]
		public string DataSource
		{
			get { return this.dataSource; }
			set { this.dataSource = value; }
		}

		#endregion

		#region static

		/// <summary>
		/// Walks the composite tree depth first and calls MakeStatic on every ChartArea at any
		/// depth. A null composite is ignored. Render applies this to the cloned chart only.
		/// </summary>
		private void SetStaticInstrument(Composite composite)
		{
			if (composite != null)
				foreach (Element element in composite.Elements)
				{
					ChartArea area = element as ChartArea;
					if(area != null)
						area.MakeStatic();

					Composite subComp = element as Composite;
					if (subComp != null)
						SetStaticInstrument(subComp);
				}
		}

		#endregion

		#region Compiling

		/// <summary>
		/// Set binded data to chart control in final document
		/// </summary>
		private void SetDataContext(Chart chart)
		{
			// Binding happens only when the data source name is non-empty and the control has a
			// parent.
			if (DataSource!=null && DataSource.Length > 0 &&
				Parent != null)
			{
				DataNavigator nav;
				try
				{
					// If the lookup throws or yields a NullNavigator, CanNotFindDataSource reports
					// it to the engine. Rendering then goes on with the navigator it returns
					// instead of failing.
					nav = Engine.DataNavigationManager.GetNavigator(DataSource);
				}
				catch (Exception exc)
				{
					nav = this.CanNotFindDataSource(exc);
				}
				if (nav is NullNavigator)
					nav = this.CanNotFindDataSource(null);

				System.Collections.IList list = nav.GetList();

				if (chart != null)
				{
					try
					{
						// The chart sees the navigator's list under the DataSource name, which is
						// the name DataContextAdapter.GetDataList matches on. An exception while
						// assigning is caught and rendering continues.
						chart.DataContext = new DataContextAdapter(list, DataSource);
					}
					catch (Exception e)
					{
						string s = e.Message;
					}
				}
			}
		}
		/// <summary>
		/// Reports the missing data source through Engine.Handle, passing any exception as the
		/// cause. It returns a range navigator created with 0 so the caller still has a list to
		/// bind.
		/// </summary>
		private DataNavigator CanNotFindDataSource(Exception exc)
		{
			Engine.Handle(ReportingExceptionBuilder.CanNotFindDataSourceFor(this, this.DataSource, exc));
			return DataNavigator.CreateRangeNavigator(0);
		}

		/// <summary>
		/// Render procedure
		/// </summary>
		public override void Render()
		{
			base.Render();
			
			// The output is a fresh ChartControl whose chart is an XSerialization clone of this
			// one, so binding and MakeStatic touch only the copy. Cancellation is checked after
			// cloning and before binding. The clone is recalculated after binding and freezing so
			// it reflects the bound data. Only then are properties and location copied and the
			// control added to the page.
			ChartControl chartControl = new ChartControl();
			chartControl.Chart = (Chart)XSerializationManager.Clone(this.Chart);
			Engine.CheckCancel ();
			SetDataContext(chartControl.Chart);
			SetStaticInstrument(chartControl.Chart);

			chartControl.Chart.Recalculate();
			
			PopulateProperties (chartControl);
			RenderLocation(chartControl);
			Engine.ProductionPage.Controls.Add(chartControl);
		}

		#endregion

		/// <summary>
		/// Create blank control
		/// </summary>
		/// <returns>Blank control</returns>
		protected override ReportControl CreateBlankControl()
		{
			return new ChartControl();
		}

		/// <summary>
		/// Paint content procedure
		/// </summary>
		/// <param name="args">Painting arguments</param>
		/// <param name="contentRectangle">Rectangle area to content</param>
		protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
		{
			// The graphics state is saved so the finally block undoes the clip and translation
			// below, even if the chart paint throws.
			base.PaintContent(args, contentRectangle);
			GraphicsState saveState = args.Graphics.Save();

			try
			{
				// Clipping and translating to the content rectangle lets the chart draw from its
				// own origin. The chart's size is reset to the rectangle on every paint, so
				// resizing the box resizes the chart.
				args.Graphics.SetClip(contentRectangle);
				args.Graphics.TranslateTransform(contentRectangle.Left, contentRectangle.Top);
				chart.Size = contentRectangle.Size;

				GarteTo.Framework.Model.PaintArguments paintArgs =
					new GarteTo.Framework.Model.PaintArguments(
					new GDIPlusStream(args.Graphics),
					contentRectangle
					);
				this.Chart.Paint(paintArgs);

				// paint the demo string
				if (ReportLicenseProvider.IsExpress)
				{
					// When IsExpress is set, a half-transparent magenta "Express version" text is
					// drawn centred over DisplayRectangle. The brush and format are disposed in
					// the finally block.
					System.Drawing.StringFormat sf = null;
					System.Drawing.SolidBrush sb = null;
 
					try
					{
						sf = new System.Drawing.StringFormat();
						sb = new SolidBrush(Color.FromArgb (128, Color.Magenta));

						sf.Alignment = StringAlignment.Center;
						sf.LineAlignment = StringAlignment.Center;

						// the demo text
						string text = "Express version";

						// draw demo text
						args.Graphics.DrawString(
							text,
							new System.Drawing.Font ("Arial", 25),
							sb, 
							DisplayRectangle,
							sf);
 
					}
					finally
					{
						if (sb != null)
							sb.Dispose();

						if (sf != null)
							sf.Dispose();
					}
				}				
			}
			finally
			{
				args.Graphics.Restore(saveState);
			}
		}

		#region Design

		/// <summary>
		/// Implements running of property designer by command
		/// </summary>
		/// <param name="service">Report designer service</param>
		public override void RunPropertyDesigner(IReportDesignerService service)
		{
			// The dialog edits a clone, so cancelling leaves this.Chart untouched. The data
			// context gives the designer the list behind DataSource, or null when none is set.
			using(GarteTo.Instrumentation.Windows.Forms.Design.DesignerForm dlg = Chart.CreateChartDesignerForm())
			{
				Chart chart = null;
				if (this.Chart != null)
					chart = (Chart)XSerializationManager.Clone(this.Chart);

				dlg.Instrument = chart;
				dlg.DataContext = ChartControl.CreateDataContext(this.DataSource, service);
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// The undo command is built before the assignment, so it records the old chart
					// as the previous value. The assignment then goes through the setter, which
					// recalculates the new chart.
					if (service != null)
						service.AddCommand(new GarteTo.Reporting.CommandModel.ChangePropertyCommand (
							this,
							"Chart",
							dlg.Instrument,
							this.Chart)
							);

					this.Chart = (Chart)dlg.Instrument;
				}
			}
		}

		#endregion

		/// <summary>
		/// Create Data context
		/// </summary>
		/// <param name="dataSourceName">Designate data source</param>
		/// <param name="service">Report designer service</param>
		/// <returns>Data Context</returns>
		internal static IDataContext CreateDataContext(string dataSourceName, IReportDesignerService service)
		{
			// Returns null for an empty name. Otherwise the document's own data sources are
			// searched first and the designer's DataSourceManager second. The service's Document
			// is read directly, so a service is expected whenever the name is non-empty. If no
			// navigator or no list results, the result stays null.
			IDataContext dataContext = null;
			if (dataSourceName != String.Empty)
			{
				DataNavigator dn = null;
				object dataSourse = null;
				if (service.Document != null)
					dataSourse = service.Document.DataSources[dataSourceName];

				if (dataSourse == null && service.DataSourceManager != null)
					dataSourse = service.DataSourceManager.GetDataSource(dataSourceName);

				dn = DataNavigator.CreateNavigator(dataSourse);

				object list = null;
				if (dn != null)
					list = dn.GetList();

				if (list!=null)
				{
					dataContext = new DataContextAdapter(list, dataSourceName);
				}
			}
			return dataContext;
		}

		#region private class DataContextAdapter
		/// <summary>
		/// IDataContext adapter.
		/// </summary>
		internal class DataContextAdapter: IDataContext
		{
			#region private fields
			/// <summary>
			/// dataSource field
			/// </summary>
			private object dataSource;

			/// <summary>
			/// name field
			/// </summary>
			private string name = String.Empty;
			#endregion

			#region public DataContext implementation

			/// <summary>
			/// Exposes exactly one list under one name. GetDataList returns the list only when the
			/// name matches exactly and case-sensitively, and null otherwise. GetDataListNames
			/// returns that single name.
			/// </summary>
			public DataContextAdapter(object dataSource, string name)
			{
				this.dataSource = dataSource;
				this.name = name;
			}

			/// <summary>
			/// Get list object by name
			/// </summary>
			/// <param name="name">Object name</param>
			/// <returns>List of objects</returns>
			public object GetDataList (string name)
			{
				object list = null;
				if (name == this.name)
					list = this.dataSource;

				return list;
			}

			/// <summary>
			/// Get data source list
			/// </summary>
			/// <returns>Array of names</returns>
			public string[] GetDataListNames ()
			{
				return new string[] { this.name };
			}

			#endregion

		}
		#endregion
	}
}
