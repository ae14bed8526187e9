using System.IO;
using GarteTo.Charts;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;
using Xunit;

namespace Tests.Charts
{
	/// <summary>
	/// Gauges and charts are saved as XML (the designers' .imk / .cmk files) and read back.
	/// </summary>
	[Collection("gdiplus")]
	public class SerializationTests
	{
		private static object RoundTrip(object target)
		{
			StringWriter writer = new StringWriter();
			XSerializationManager.Write(target, writer);
			return XSerializationManager.Read(new StringReader(writer.ToString()));
		}

		[Fact]
		public void GaugeAndChart_ReadBackAsWritten()
		{
			Scale scale; Slider slider; Needle needle;
			Instrument gauge = GaugeTests.CreateGauge(50, out scale, out slider, out needle);
			Instrument gaugeCopy = (Instrument)RoundTrip(gauge);
			Joint joint = (Joint)gaugeCopy.Elements[0];
			Assert.Equal(270, joint.TotalAngle);
			Scale scaleCopy = (Scale)joint.Elements[0];
			Assert.Equal(100, scaleCopy.Maximum);
			Slider sliderCopy = (Slider)scaleCopy.Elements[2];
			Needle needleCopy = (Needle)sliderCopy.Elements[0];
			Assert.Equal(50, sliderCopy.Value);
			Assert.Equal("r(250)", needleCopy.Expressions[1].Expression);
			// The bindings still work: the read needle follows its slider.
			sliderCopy.Value = 0;
			Vector tip = new Vector(500, 500) + Vector.FromPolar(250, Vector.ToRadians(135));
			Assert.Equal(tip.X, needleCopy.EndPoint.X, 6);
			Assert.Equal(tip.Y, needleCopy.EndPoint.Y, 6);

			ChartArea area; Axis x; Axis y;
			Chart chartCopy = (Chart)RoundTrip(ChartTests.CreateChart(out area, out x, out y));
			ChartArea areaCopy = (ChartArea)chartCopy.Elements[0];
			Assert.IsType<PaletteContrast>(areaCopy.Palette);
			Series series = areaCopy.GetSeries()[0];
			Assert.Equal("Sales", series.DataSource);
			Assert.IsType<BarSeriesView>(series.View);
			Assert.Equal("Month", series.Bindings[0].PropertyName);
			Assert.Equal(AxisDirection.Y, ((Axis)areaCopy.Elements[1]).Direction);
		}
	}
}
