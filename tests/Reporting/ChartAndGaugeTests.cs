using System;
using System.Drawing;
using System.IO;
using System.Linq;
using GarteTo.Charts;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Pdf;
using Xunit;

namespace Tests.Reporting
{
	/// <summary>
	/// The chart and gauge report controls on the sales report's page header, rendered over the
	/// orders: a bar chart of the amounts by customer and a gauge whose slider reads the amount.
	/// </summary>
	[Collection("gdiplus")]
	public class ChartAndGaugeTests
	{
		private static ChartControl AddChart(Document template, string dataSource)
		{
			ChartArea area; Axis x; Axis y;
			Chart chart = Tests.Charts.ChartTests.CreateChart(out area, out x, out y);
			Series series = area.Series[0];
			series.DataSource = "Orders";
			series.Bindings.Clear();
			series.Bindings.Add(new SeriesBinding("Argument", "Customer"));
			series.Bindings.Add(new SeriesBinding("Value", "Amount"));
			ChartControl control = new ChartControl();
			control.Name = "chart1";
			control.Size = new Vector(1200, 900);
			control.Chart = chart;
			control.DataSource = dataSource;
			AddToHeader(template, control);
			return control;
		}

		private static Widget AddGauge(Document template)
		{
			Scale scale; Slider slider; Needle needle;
			Instrument gauge = Tests.Charts.GaugeTests.CreateGauge(0, out scale, out slider, out needle);
			slider.Name = "slider1";
			slider.Expressions.Add(new ExpressionBinding("Value", "Orders.Amount"));
			Widget widget = new Widget();
			widget.Name = "gauge1";
			widget.Location = new Vector(1300, 0);
			widget.Size = new Vector(600, 600);
			widget.Instrument = gauge;
			widget.DataSource = "Orders";
			AddToHeader(template, widget);
			return widget;
		}

		private static void AddToHeader(Document template, ReportControl control)
		{
			ContainerControl header = (ContainerControl)template.ControlByName("pageHeader1");
			header.Size = new Vector(header.Size.Width, 1000);
			header.Controls.Add(control);
		}

		private static T Rendered<T>(Document document, string name) where T : ReportControl
		{
			return (T)document.Pages[0].Controls.Cast<ReportControl>().Single(c => c.Name == name);
		}

		/// <summary>
		/// Paints a rendered control as the PDF export does (its own size, document units) at 96 dpi
		/// and counts the pixels of the colour.
		/// </summary>
		private static int CountPixels(ReportControl control, Func<Color, bool> colour)
		{
			int width = (int)Unit.Convert(control.Size.Width, Unit.InternalUnit, Unit.Pixel);
			int height = (int)Unit.Convert(control.Size.Height, Unit.InternalUnit, Unit.Pixel);
			int count = 0;
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				bitmap.SetResolution(96, 96);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					g.PageUnit = GraphicsUnit.Document;
					control.Paint(new PaintArguments(g, control.Bounds));
				}
				for (int x = 0; x < width; x++)
					for (int y = 0; y < height; y++)
						if (colour(bitmap.GetPixel(x, y)))
							count++;
			}
			return count;
		}

		private static bool IsRed(Color c)
		{
			return c.R > 200 && c.G < 80 && c.B < 80;
		}

		[Fact]
		public void ChartControlRendersItsSeriesFromTheDataSource()
		{
			Document template = ReportFixture.SalesReport();
			AddChart(template, "Orders");

			Document result = ReportFixture.Render(template, 3);

			Series series = Rendered<ChartControl>(result, "chart1").Chart.Elements.OfType<ChartArea>().Single().Series.Single();
			Assert.Equal(new object[] { "Acme", "Bolt", "Cargo" }, series.Values.Cast<SeriesValueBase>().Select(v => v.Argument).ToArray());
			Assert.Equal(new[] { 10.0, 20.0, 30.0 }, series.Values.Cast<SeriesValue>().Select(v => v.Value).ToArray());
			// The bars are 0.8 of an argument's 3.3 units of the 1200 wide area, from 0 up to their
			// values on the axis over -1.5..31.5 (900 high); nothing else is red.
			double bars = (0.8 / 3.3 * 1200) * (10 + 20 + 30) / 33.0 * 900;
			double pixels = Unit.Convert(Unit.Convert(bars, Unit.InternalUnit, Unit.Pixel), Unit.InternalUnit, Unit.Pixel);
			Assert.InRange(CountPixels(Rendered<ChartControl>(result, "chart1"), IsRed), pixels * 0.9, pixels * 1.1);
			// Inside margins of 300 the same 1200 x 900 chart shows the same bars, none cut off.
			ChartControl inMargins = Rendered<ChartControl>(result, "chart1");
			inMargins.Margins = new Margins(300);
			inMargins.Size = new Vector(1800, 1500);
			Assert.InRange(CountPixels(inMargins, IsRed), pixels * 0.9, pixels * 1.1);
		}

		[Fact]
		public void GaugeControlRendersItsInstrumentWithTheValueFromTheDataSource()
		{
			Document template = ReportFixture.SalesReport();
			AddGauge(template);

			Document result = ReportFixture.Render(template, 3);

			Widget gauge = Rendered<Widget>(result, "gauge1");
			// The slider's expression reads the first order's amount: 10 of 0..100.
			Assert.Equal(10, ((Slider)gauge.Instrument.GetByName("slider1")).Value, 6);
			Assert.Equal(0, ((Slider)((Widget)template.ControlByName("gauge1")).Instrument.GetByName("slider1")).Value, 6);
			Assert.True(CountPixels(gauge, IsRed) > 50);
		}

		[Fact]
		public void PdfExportHoldsTheChartAndTheGaugeAsImagesOfTheirSize()
		{
			Document template = ReportFixture.SalesReport();
			AddChart(template, "Orders");
			AddGauge(template);
			Document result = ReportFixture.Render(template, 3);
			string file = Path.GetTempFileName();
			try
			{
				new PdfExportFilter().Export(result, file, false);
				iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(File.ReadAllBytes(file));
				iTextSharp.text.pdf.PdfDictionary images = reader.GetPageN(1).GetAsDict(iTextSharp.text.pdf.PdfName.Resources).GetAsDict(iTextSharp.text.pdf.PdfName.Xobject);
				// At the export's 300 dpi one internal unit is one pixel.
				string[] sizes = images.Keys.Select(k => images.GetAsStream(k)).Select(i => i.GetAsNumber(iTextSharp.text.pdf.PdfName.Width) + "x" + i.GetAsNumber(iTextSharp.text.pdf.PdfName.Height)).ToArray();
				reader.Close();
				Assert.Contains("1200x900", sizes);
				Assert.Contains("600x600", sizes);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void ChartControlWithoutADataSourceRendersItsChartWithoutData()
		{
			Document template = ReportFixture.SalesReport();
			AddChart(template, "");

			Document result = ReportFixture.Render(template, 3);

			ChartControl chart = Rendered<ChartControl>(result, "chart1");
			Assert.Empty(chart.Chart.Elements.OfType<ChartArea>().Single().Series.Single().Values);
			Assert.Equal(0, CountPixels(chart, IsRed));
		}

		/// <summary>
		/// A rendered chart's areas are static: the series hold the values read from the data as
		/// their own, so the chart shows them without its data context, also once saved and read
		/// again; a series split by its data becomes one series per part.
		/// </summary>
		[Fact]
		public void MakeStaticGivesTheSeriesTheirDataAsTheirOwnValues()
		{
			ChartArea area; Axis x; Axis y;
			Chart chart = Tests.Charts.ChartTests.CreateChart(out area, out x, out y);
			Series series = area.Series[0];
			series.DataSource = "Orders";
			series.SeriesSplitter = "Customer";
			series.Bindings.Clear();
			series.Bindings.Add(new SeriesBinding("Argument", "Item"));
			series.Bindings.Add(new SeriesBinding("Value", "Amount"));
			chart.DataContext = new ChartControl.DataContextAdapter(ReportFixture.Orders(6).DefaultView, "Orders");

			area.MakeStatic();
			chart.DataContext = null;
			Chart saved = (Chart)XSerializationManager.Clone(chart);

			foreach (Chart c in new[] { chart, saved })
			{
				Series[] parts = c.Elements.OfType<ChartArea>().Single().Elements.OfType<Series>().OrderBy(p => p.Caption).ToArray();
				Assert.Equal(new[] { "Acme", "Bolt", "Cargo" }, parts.Select(p => p.Caption).ToArray());
				Assert.All(parts, p => Assert.Null(p.DataSource));
				Assert.Equal(new object[] { "Item2", "Item5" }, parts[1].Values.Cast<SeriesValueBase>().Select(v => v.Argument).ToArray());
				Assert.Equal(new[] { 20.0, 50.0 }, parts[1].Values.Cast<SeriesValue>().Select(v => v.Value).ToArray());
			}
		}

		[Fact]
		public void TheRibbonDesignersChartAndWidgetButtonsInsertTheControlsIntoTheSelectedBand()
		{
			Detail detail;
			Document doc = Tests.ReportDesigner.DesignerTests.Report(out detail);
			using (GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm form = GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm.CreateUnlicenseDesignerForm())
			{
				// As the viewer's "Edit report" opens it: the document first, so the insert buttons are on.
				form.Designer.AttachDocument(string.Empty, doc);
				form.Show();
				foreach (string button in new[] { "_rgBtnChart", "_rgBtnWidget" })
				{
					form.Designer.Selection.Select(detail);
					((ComponentFactory.Krypton.Ribbon.KryptonRibbonGroupButton)typeof(GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm)
						.GetField(button, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).PerformClick();
				}
			}

			Assert.Equal(new[] { typeof(ChartControl), typeof(Widget) }, detail.Controls.Cast<ReportControl>().Select(c => c.GetType()).ToArray());
		}
	}
}
