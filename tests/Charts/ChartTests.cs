using System.Data;
using System.Drawing;
using GarteTo.Charts;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model;
using Xunit;

namespace Tests.Charts
{
	/// <summary>
	/// A bar chart over a data table: the series takes its arguments and values from the table
	/// through the instrument's data context, the axes take their ranges from the values and the
	/// bars stand where the axes put them.
	/// </summary>
	[Collection("gdiplus")]
	public class ChartTests
	{
		/// <summary>
		/// The data list the chart's series names (as ChartViewer gives it from its data sources).
		/// </summary>
		private class TableContext : IDataContext
		{
			private DataTable table;

			public TableContext(DataTable table)
			{
				this.table = table;
			}

			public object GetDataList(string name)
			{
				return name == table.TableName ? table.DefaultView : null;
			}

			public string[] GetDataListNames()
			{
				return new string[] { table.TableName };
			}
		}

		internal static DataTable CreateTable()
		{
			DataTable table = new DataTable("Sales");
			table.Columns.Add("Month", typeof(string));
			table.Columns.Add("Amount", typeof(double));
			table.Rows.Add("Jan", 10.0);
			table.Rows.Add("Feb", 20.0);
			table.Rows.Add("Mar", 40.0);
			return table;
		}

		/// <summary>
		/// A 1200 x 900 chart (384 x 288 px) whose area holds an X and a Y axis and a bar series.
		/// </summary>
		internal static Chart CreateChart(out ChartArea area, out Axis x, out Axis y)
		{
			Chart chart = new Chart();
			chart.Size = new Vector(1200, 900);
			area = new ChartArea();
			area.Center = new Vector(600, 450);
			area.Size = new Vector(1200, 900);
			area.Palette = new PaletteContrast();
			x = new Axis();
			x.Direction = AxisDirection.X;
			y = new Axis();
			y.Direction = AxisDirection.Y;
			Series series = new Series();
			series.View = new BarSeriesView();
			series.DataSource = "Sales";
			series.AutoArgument = false;
			series.Bindings.Add(new SeriesBinding("Argument", "Month"));
			series.Bindings.Add(new SeriesBinding("Value", "Amount"));
			chart.Elements.Add(area);
			area.Elements.Add(x);
			area.Elements.Add(y);
			area.Elements.Add(series);
			return chart;
		}

		private static bool IsBar(Color c)
		{
			return c.R > 200 && c.G < 80 && c.B < 80;
		}

		/// <summary>
		/// The pixel row (96 dpi) of a value on the Y axis that runs from min at the bottom (900) to max at the top (0).
		/// </summary>
		private static int Row(double value, double min, double max)
		{
			return (int)Unit.Convert(900 - (value - min) / (max - min) * 900, Unit.InternalUnit, Unit.Pixel);
		}

		[Fact]
		public void BarChart_PaintsBarsToTheHeightsOfTheTablesValues()
		{
			ChartArea area; Axis x; Axis y;
			Chart chart = CreateChart(out area, out x, out y);
			DataTable table = CreateTable();
			chart.DataContext = new TableContext(table);
			chart.Recalculate();
			// Arguments Jan..Mar stand at 0..2; the Y axis runs over 0..40 widened by 5%: -2..42.
			int jan = (int)Unit.Convert((0 + 0.65) / 3.3 * 1200, Unit.InternalUnit, Unit.Pixel);
			int mar = (int)Unit.Convert((2 + 0.65) / 3.3 * 1200, Unit.InternalUnit, Unit.Pixel);
			using (Bitmap bitmap = GaugeTests.Paint(chart, 384, 288))
			{
				Assert.True(IsBar(bitmap.GetPixel(jan, Row(10, -2, 42) + 3)));
				Assert.False(IsBar(bitmap.GetPixel(jan, Row(10, -2, 42) - 3)));
				Assert.True(IsBar(bitmap.GetPixel(mar, Row(40, -2, 42) + 3)));
				Assert.False(IsBar(bitmap.GetPixel(mar, Row(40, -2, 42) - 3)));
			}
			// A changed value moves its bar.
			table.Rows[0]["Amount"] = 30.0;
			chart.DataChanged();
			using (Bitmap bitmap = GaugeTests.Paint(chart, 384, 288))
			{
				Assert.True(IsBar(bitmap.GetPixel(jan, Row(30, -2, 42) + 3)));
				Assert.False(IsBar(bitmap.GetPixel(jan, Row(30, -2, 42) - 3)));
			}
		}

		[Fact]
		public void AreaChart_PaintsEachSeriesAreaOnce()
		{
			ChartArea area; Axis x; Axis y;
			Chart chart = CreateChart(out area, out x, out y);
			DataTable table = CreateTable();
			table.Columns.Add("Base", typeof(double));
			foreach (DataRow row in table.Rows)
				row["Base"] = 5.0;
			Series sales = area.GetSeries()[0];
			Series bases = new Series();
			bases.DataSource = "Sales";
			bases.AutoArgument = false;
			bases.Bindings.Add(new SeriesBinding("Argument", "Month"));
			bases.Bindings.Add(new SeriesBinding("Value", "Base"));
			area.Elements.Add(bases);
			// Half transparent blue: each polygon painted over a spot halves what is left of the background.
			foreach (Series series in new Series[] { sales, bases })
			{
				AreaSeriesView view = new AreaSeriesView();
				view.Fill = new SolidFill(Color.FromArgb(128, Color.Blue));
				series.View = view;
			}
			chart.DataContext = new TableContext(table);
			chart.Recalculate();
			// Between Feb (20) and Mar (40) at 15: inside the sales area, above the base area (5).
			int inside = (int)Unit.Convert(x.ValueToBoundedCoordinate(1.5), Unit.InternalUnit, Unit.Pixel);
			int row15 = (int)Unit.Convert(y.ValueToBoundedCoordinate(15), Unit.InternalUnit, Unit.Pixel);
			// At Jan's side at 35: above both areas.
			int outside = (int)Unit.Convert(x.ValueToBoundedCoordinate(0.2), Unit.InternalUnit, Unit.Pixel);
			int row35 = (int)Unit.Convert(y.ValueToBoundedCoordinate(35), Unit.InternalUnit, Unit.Pixel);
			using (Bitmap bitmap = GaugeTests.Paint(chart, 384, 288))
			{
				Color background = bitmap.GetPixel(outside, row35);
				Color sales1 = bitmap.GetPixel(inside, row15);
				Assert.InRange(sales1.B, 200, 255);
				Assert.InRange((int)sales1.R, background.R / 2 - 10, background.R / 2 + 10);
			}
		}

		/// <summary>
		/// The box (in pixels) of the blue text a title docked at the given side paints.
		/// </summary>
		private static System.Drawing.Rectangle TitleInk(DockingType dock, StringAlignment alignment)
		{
			Chart chart = new Chart();
			chart.Size = new Vector(1200, 900);
			ChartArea area = new ChartArea();
			area.Center = new Vector(600, 450);
			area.Size = new Vector(1200, 900);
			Title title = new Title();
			title.Text = "Sales";
			title.Font = new FontDescriptor("Arial", 12);
			title.TextFill = new SolidFill(Color.Blue);
			title.DockingType = dock;
			title.Alignment = alignment;
			chart.Elements.Add(area);
			area.Elements.Add(title);
			chart.Recalculate();
			int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
			using (Bitmap bitmap = GaugeTests.Paint(chart, 384, 288))
				for (int px = 0; px < bitmap.Width; px++)
					for (int py = 0; py < bitmap.Height; py++)
					{
						if (GaugeTests.IsBlue(bitmap.GetPixel(px, py)))
						{
							left = System.Math.Min(left, px);
							top = System.Math.Min(top, py);
							right = System.Math.Max(right, px);
							bottom = System.Math.Max(bottom, py);
						}
					}
			Assert.True(right >= 0, "the title painted no text");
			return System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
		}

		[Fact]
		public void DockedTitle_FarStandsAtTheRightOrBottomAndNearAtTheLeftOrTop()
		{
			// Along a top or bottom side: Far to the right (of 384 px), Near to the left.
			Assert.True(TitleInk(DockingType.Top, StringAlignment.Far).Left > 192);
			Assert.True(TitleInk(DockingType.Top, StringAlignment.Near).Right < 192);
			Assert.True(TitleInk(DockingType.Bottom, StringAlignment.Far).Left > 192);
			Assert.True(TitleInk(DockingType.Bottom, StringAlignment.Near).Right < 192);
			// Along a left or right side: Far at the bottom (of 288 px), Near at the top.
			Assert.True(TitleInk(DockingType.Left, StringAlignment.Far).Top > 144);
			Assert.True(TitleInk(DockingType.Left, StringAlignment.Near).Bottom < 144);
			Assert.True(TitleInk(DockingType.Right, StringAlignment.Far).Top > 144);
			Assert.True(TitleInk(DockingType.Right, StringAlignment.Near).Bottom < 144);
		}

		[Fact]
		public void Axes_TakeTheirRangesFromTheSeriesValues()
		{
			ChartArea area; Axis x; Axis y;
			Chart chart = CreateChart(out area, out x, out y);
			chart.DataContext = new TableContext(CreateTable());
			chart.Recalculate();
			IScale value = y;
			IScale argument = x;
			// Auto: the values' range with zero, 0..40, and 5% more at each end.
			Assert.Equal(-2, value.Minimum, 6);
			Assert.Equal(42, value.Maximum, 6);
			// Three qualitative arguments at 0, 1, 2, widened by the bars' side indent.
			Assert.Equal(3, argument.GetDiscreteValuesCount());
			Assert.Equal("Mar", argument.GetDiscreteValue(2));
			Assert.Equal(-0.65, argument.Minimum, 6);
			Assert.Equal(2.65, argument.Maximum, 6);
			// Percent limits are taken along the values' range, constants as they are.
			y.MinValue = new SmartValue(SmartValueKind.Constant, 5);
			y.MaxValue = new SmartValue(SmartValueKind.Percent, 50);
			Assert.Equal(5, value.Minimum, 6);
			Assert.Equal(20, value.Maximum, 6);
		}
	}
}
