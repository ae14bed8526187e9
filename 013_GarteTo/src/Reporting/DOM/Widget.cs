using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Designer;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents gauge report control: an instrument drawn in the box, scaled to its content.
	/// The instrument's element expressions read the control's data source, as a chart's series
	/// do in <see cref="ChartControl"/>.
	/// </summary>
	[ToolboxImage(typeof(GarteTo.Reporting.DOM.Widget))]
	public class Widget : GarteTo.Reporting.DOM.Box
	{
		private Instrument instrument = new Instrument();
		private string dataSource = String.Empty;

		/// <summary>
		/// Gets or sets the instrument displayed in the control.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Widget.Instrument", "Determines the instrument displayed in this control")]
		public Instrument Instrument
		{
			get { return this.instrument; }
			set
			{
				if (value == null)
					throw ExceptionBuilder.ArgumentNull("Instrument");

				instrument = value;
				instrument.Recalculate();
			}
		}

		/// <summary>
		/// Gets or sets the data source whose list the instrument's expressions read.
		/// </summary>
		[Category("Data")]
		[XSerializable]
		[DefaultValue("")]
		[Editor(typeof(GarteTo.Reporting.DOM.Design.DataSourceEditor), typeof(UITypeEditor))]
		[LocalizableDescription("Reporting.Descriptions", "Widget.DataSource", "Determines data source for the instrument.")]
		public string DataSource
		{
			get { return this.dataSource; }
			set { this.dataSource = value; }
		}

		/// <summary>
		/// Render procedure: a copy of the instrument, given the data source's list and
		/// recalculated, goes into the production page.
		/// </summary>
		public override void Render()
		{
			base.Render();

			Widget widget = new Widget();
			widget.Instrument = (Instrument)XSerializationManager.Clone(this.Instrument);
			Engine.CheckCancel();
			if (DataSource != null && DataSource.Length > 0 && Parent != null)
			{
				DataNavigator nav;
				try
				{
					nav = Engine.DataNavigationManager.GetNavigator(DataSource);
				}
				catch (Exception exc)
				{
					Engine.Handle(ReportingExceptionBuilder.CanNotFindDataSourceFor(this, DataSource, exc));
					nav = DataNavigator.CreateRangeNavigator(0);
				}
				widget.Instrument.DataContext = new ChartControl.DataContextAdapter(nav.GetList(), DataSource);
			}
			widget.Instrument.Recalculate();

			PopulateProperties(widget);
			RenderLocation(widget);
			Engine.ProductionPage.Controls.Add(widget);
		}

		/// <summary>
		/// Create blank control
		/// </summary>
		protected override ReportControl CreateBlankControl()
		{
			return new Widget();
		}

		/// <summary>
		/// Paints the instrument into the content rectangle, scaled to fit with its proportions kept.
		/// </summary>
		protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
		{
			base.PaintContent(args, contentRectangle);
			// An empty box (or instrument) has nothing to show.
			float scale = (float)Math.Min(contentRectangle.Width / instrument.Size.X, contentRectangle.Height / instrument.Size.Y);
			if (!(scale > 0) || float.IsInfinity(scale))
				return;
			GraphicsState saveState = args.Graphics.Save();
			try
			{
				args.Graphics.SetClip(contentRectangle);
				args.Graphics.TranslateTransform(contentRectangle.Left, contentRectangle.Top);
				args.Graphics.ScaleTransform(scale, scale);
				this.Instrument.Paint(new GarteTo.Framework.Model.PaintArguments(
					new GDIPlusStream(args.Graphics), VectorRectangle.Empty));
			}
			finally
			{
				args.Graphics.Restore(saveState);
			}
		}

		/// <summary>
		/// Opens the instrument designer on a copy of the instrument; OK replaces it (with undo).
		/// </summary>
		public override void RunPropertyDesigner(IReportDesignerService service)
		{
			using (GarteTo.Instrumentation.Windows.Forms.Design.DesignerForm dlg = Instrument.CreateInstrumentDesignerForm())
			{
				dlg.Instrument = (Instrument)XSerializationManager.Clone(this.Instrument);
				dlg.DataContext = ChartControl.CreateDataContext(this.DataSource, service);
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					if (service != null)
						service.AddCommand(new GarteTo.Reporting.CommandModel.ChangePropertyCommand(
							this, "Instrument", dlg.Instrument, this.Instrument));
					this.Instrument = dlg.Instrument;
				}
			}
		}
	}
}
