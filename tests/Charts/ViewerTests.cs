using System.Drawing;
using System.Windows.Forms;
using GarteTo.Charts;
using GarteTo.Charts.Windows.Forms;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Windows.Forms;
using Xunit;

namespace Tests.Charts
{
	/// <summary>
	/// The viewer controls (gauge widget, chart viewer) open in a window and show their instrument;
	/// without a licence they also show the trial mark.
	/// </summary>
	[Collection("gdiplus")]
	public class ViewerTests
	{
		private static bool IsRed(Color c)
		{
			return c.R > 200 && c.G < 80 && c.B < 80;
		}

		/// <summary>
		/// Whether the screen shows the control's point red, waiting up to 3 s for the X server to show the paint.
		/// </summary>
		private static bool ShowsRed(Control control, int x, int y, bool red)
		{
			for (int i = 0; i < 60; i++)
			{
				Application.DoEvents();
				Point point = control.PointToScreen(new Point(x, y));
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics g = Graphics.FromImage(bitmap))
						g.CopyFromScreen(point, Point.Empty, new Size(1, 1));
					if (IsRed(bitmap.GetPixel(0, 0)) == red)
						return true;
				}
				System.Threading.Thread.Sleep(50);
			}
			return false;
		}

		[Fact]
		public void WidgetAndChartViewer_ShowTheirInstruments()
		{
			using (Form form = new Form())
			{
				form.ClientSize = new Size(760, 360);
				Widget widget = new Widget();
				widget.Size = new Size(320, 320);
				Scale scale; Slider slider; Needle needle;
				widget.Instrument = GaugeTests.CreateGauge(50, out scale, out slider, out needle);
				ChartViewer viewer = new ChartViewer();
				viewer.Location = new Point(340, 0);
				viewer.Size = new Size(400, 340);
				ChartArea area; Axis x; Axis y;
				Chart chart = ChartTests.CreateChart(out area, out x, out y);
				viewer.DataSources.Add(new ChartDataSource(ChartTests.CreateTable(), "Sales"));
				viewer.Chart = chart;
				form.Controls.Add(widget);
				form.Controls.Add(viewer);
				form.Show();
				form.Refresh();
				Application.DoEvents();
				Assert.Same(viewer, chart.DataContext);
				Assert.Equal(3, area.GetSeries()[0].Values.Count);
				Assert.True(ShowsRed(widget, 160, 110, true));   // the needle, pointing up at 50
				// A new value repaints the widget with the needle moved (to 0: down-left).
				slider.Value = 0;
				Assert.True(ShowsRed(widget, 115, 205, true));
				Assert.True(ShowsRed(widget, 160, 110, false));
				// The bar of Mar (40) fills its column from near the top of the chart down.
				System.Drawing.Rectangle view = viewer.ChartRectangle;
				int column = view.Left + (int)GarteTo.Framework.Drawing.Unit.Convert((2 + 0.65) / 3.3 * 1200, GarteTo.Framework.Drawing.Unit.InternalUnit, GarteTo.Framework.Drawing.Unit.Pixel);
				Assert.True(ShowsRed(viewer, column, view.Top + 100, true));
				form.Close();
			}
		}
	}
}
