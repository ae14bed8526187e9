using System;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Runtime;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Instrumentation.Model;
using Xunit;

namespace Tests.Charts
{
	/// <summary>
	/// A gauge: an instrument with a round joint, a scale 0..100, ticks, labels and a needle on a
	/// slider; it paints through PaintArguments onto a 96-dpi bitmap (1000 internal units = 320 px).
	/// </summary>
	[Collection("gdiplus")]
	public class GaugeTests
	{
		internal static Instrument CreateGauge(double value, out Scale scale, out Slider slider, out Needle needle)
		{
			Instrument instrument = new Instrument();
			instrument.Size = new Vector(1000, 1000);
			Joint joint = new Joint();
			joint.Center = new Vector(500, 500);
			joint.Radius = 300;
			joint.StartAngle = 135;
			joint.TotalAngle = 270;
			scale = new Scale();
			scale.Minimum = 0;
			scale.Maximum = 100;
			slider = new Slider();
			slider.Value = value;
			needle = new Needle();
			needle.StartWidth = 30;
			needle.EndWidth = 10;
			needle.Fill = new SolidFill(Color.Red);
			needle.Expressions.Add(new ExpressionBinding("StartPoint", "r(0)"));
			needle.Expressions.Add(new ExpressionBinding("EndPoint", "r(250)"));
			Ticks ticks = new Ticks();
			ticks.Dock = ScaleDocking.Inside;
			ScaleLabels labels = new ScaleLabels();
			labels.Dock = ScaleDocking.Inside;
			labels.Font = new FontDescriptor("Arial", 12);
			instrument.Elements.Add(joint);
			joint.Elements.Add(scale);
			scale.Elements.Add(ticks);
			scale.Elements.Add(labels);
			scale.Elements.Add(slider);
			slider.Elements.Add(needle);
			instrument.Recalculate();
			return instrument;
		}

		internal static Bitmap Paint(IElement element, int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			bitmap.SetResolution(96, 96);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				element.Paint(new PaintArguments(new GDIPlusStream(g), VectorRectangle.Empty));
			}
			return bitmap;
		}

		private static bool IsRed(Color c)
		{
			return c.R > 200 && c.G < 80 && c.B < 80;
		}

		[Fact]
		public void Gauge_PaintsNeedleAtTheValuesAngle()
		{
			Scale scale; Slider slider; Needle needle;
			Instrument gauge = CreateGauge(50, out scale, out slider, out needle);
			// 50 of 0..100 is half of the 270 degree sweep from 135: 270 degrees, straight up.
			Assert.Equal(new Vector(500, 250).X, needle.EndPoint.X, 6);
			Assert.Equal(250, needle.EndPoint.Y, 6);
			using (Bitmap bitmap = Paint(gauge, 320, 320))
			{
				Assert.True(IsRed(bitmap.GetPixel(160, 110)));   // on the needle, above the center
				Assert.False(IsRed(bitmap.GetPixel(110, 210)));  // where 0 would point
			}
			slider.Value = 0;
			// The needle follows the value: 0 points to 135 degrees, down-left.
			Vector tip = new Vector(500, 500) + Vector.FromPolar(250, Vector.ToRadians(135));
			Assert.Equal(tip.X, needle.EndPoint.X, 6);
			Assert.Equal(tip.Y, needle.EndPoint.Y, 6);
			using (Bitmap bitmap = Paint(gauge, 320, 320))
			{
				Assert.True(IsRed(bitmap.GetPixel(115, 205)));
				Assert.False(IsRed(bitmap.GetPixel(160, 110)));
			}
		}

		[Fact]
		public void Scale_MapsValuesToAnglesAlongTheJointAndBack()
		{
			Scale scale; Slider slider; Needle needle;
			CreateGauge(0, out scale, out slider, out needle);
			Vector center = new Vector(500, 500);
			// Minimum at the start angle (135), maximum after the whole sweep (135 + 270 = 405 = 45).
			AssertPoint(center + Vector.FromPolar(300, Vector.ToRadians(135)), scale.ValueToPoint(0, 300));
			AssertPoint(center + Vector.FromPolar(300, Vector.ToRadians(45)), scale.ValueToPoint(100, 300));
			AssertPoint(center + Vector.FromPolar(100, Vector.ToRadians(135 + 270 * 0.25)), scale.ValueToPoint(25, 100));
			Assert.Equal(75, scale.PointToValue(center + Vector.FromPolar(50, Vector.ToRadians(135 + 270 * 0.75))), 6);
			// Reverse swaps the ends: the maximum now stands at the start angle.
			scale.Reverse = true;
			AssertPoint(center + Vector.FromPolar(300, Vector.ToRadians(135)), scale.ValueToPoint(100, 300));
			Assert.Equal(0.75, scale.ValueToPercent(25), 6);
		}

		[Fact]
		public void Gauge_DraggingTheNeedleSetsTheSlidersValue()
		{
			Scale scale; Slider slider; Needle needle;
			Instrument gauge = CreateGauge(50, out scale, out slider, out needle);
			ViewManager manager = new ViewManager(null);
			manager.View = new ElementView(gauge, manager);
			manager.Tool = new PickTool(manager);
			// Press on the needle (pointing up at 50), drag to where 75 lies and let go.
			Vector center = new Vector(500, 500);
			Vector to = center + Vector.FromPolar(200, Vector.ToRadians(135 + 270 * 0.75));
			manager.MouseDown(new MouseArguments(manager.View, new Vector(500, 350), MouseButtons.Left, Keys.None));
			Assert.True(slider.Dragged);
			manager.MouseMove(new MouseArguments(manager.View, to, MouseButtons.Left, Keys.None));
			manager.MouseUp(new MouseArguments(manager.View, to, MouseButtons.None, Keys.None));
			Assert.False(slider.Dragged);
			Assert.Equal(75, slider.Value, 6);
			AssertPoint(center + Vector.FromPolar(250, Vector.ToRadians(135 + 270 * 0.75)), needle.EndPoint);
		}

		/// <summary>Records the texts a painted element draws, in the order it draws them.</summary>
		private class TextRecorder : GDIPlusStream
		{
			public readonly System.Collections.Generic.List<string> Texts = new System.Collections.Generic.List<string>();
			public TextRecorder(Graphics g) : base(g) { }
			public override void DrawText(string text, Font font, Fill fill, VectorRectangle layoutRectangle, StringFormat format)
			{
				Texts.Add(text);
				base.DrawText(text, font, fill, layoutRectangle, format);
			}
		}

		private static string OdometerReading(double value)
		{
			GarteTo.Instrumentation.Model.Specialized.Odometer odometer = new GarteTo.Instrumentation.Model.Specialized.Odometer();
			odometer.Font = new FontDescriptor("Arial", 12);
			odometer.Bounds = new VectorRectangle(0, 0, 50, 60);
			odometer.Value = value;
			using (Bitmap bitmap = new Bitmap(320, 320))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				TextRecorder stream = new TextRecorder(g);
				odometer.Paint(new PaintArguments(stream, VectorRectangle.Empty));
				// The cells are drawn from the right, one digit each.
				stream.Texts.Reverse();
				return string.Concat(stream.Texts.ToArray());
			}
		}

		[Fact]
		public void Odometer_ShowsTheLowDigitsOfItsValue()
		{
			string reading = OdometerReading(42);
			int cells = reading.Length;
			Assert.InRange(cells, 3, 5);
			Assert.Equal(new string('0', cells - 2) + "42", reading);
			// A value wider than the cells shows its last digits, as a mechanical counter does.
			Assert.Equal("1234567".Substring(7 - cells), OdometerReading(1234567));
			// A negative value shows its digits and does not stop the painting.
			Assert.Equal(new string('0', cells - 2) + "42", OdometerReading(-42));
		}

		[Fact]
		public void Digits_DrawItsBorderAroundItsBoundsOnly()
		{
			GarteTo.Instrumentation.Model.Specialized.Digits digits = new GarteTo.Instrumentation.Model.Specialized.Digits();
			// 600 x 300 units at 30; 30: pixels 10..202 and 10..106.
			digits.Bounds = new VectorRectangle(30, 30, 600, 300);
			digits.Stroke = new SimpleStroke(LineStyle.Solid, Color.Blue, 1);
			digits.Text = "12";
			using (Bitmap bitmap = Paint(digits, 320, 320))
			{
				Assert.True(IsBlue(bitmap.GetPixel(10, 58)));
				Assert.True(IsBlue(bitmap.GetPixel(106, 10)));
				// Within the border the digits' segments only, no second frame.
				for (int x = 16; x < 196; x++)
					for (int y = 16; y < 100; y++)
						Assert.False(IsBlue(bitmap.GetPixel(x, y)), "blue at " + x + "," + y);
			}
		}

		internal static bool IsBlue(Color c)
		{
			return c.B > 200 && c.R < 100 && c.G < 100;
		}

		[Fact]
		public void Highlight_WithANegativeSweepCoversTheSameCrescentAsThePositiveOne()
		{
			Highlight negative = new Highlight();
			negative.Center = new Vector(500, 500);
			negative.Radius = 300;
			negative.Angle = 0;
			negative.SweepAngle = -60;
			Highlight positive = new Highlight();
			positive.Center = new Vector(500, 500);
			positive.Radius = 300;
			positive.Angle = -60;
			positive.SweepAngle = 60;
			// The crescent lies along the outer arc between -60 and 0 degrees; the centre is outside it.
			Assert.True(negative.GetHitTest(new Vector(500, 500) + Vector.FromPolar(290, Vector.ToRadians(-30))));
			Assert.False(negative.GetHitTest(new Vector(500, 500)));
			for (int x = 150; x <= 850; x += 50)
				for (int y = 150; y <= 850; y += 50)
					Assert.Equal(positive.GetHitTest(new Vector(x, y)), negative.GetHitTest(new Vector(x, y)));
		}

		private static void AssertPoint(Vector expected, Vector actual)
		{
			Assert.Equal(expected.X, actual.X, 6);
			Assert.Equal(expected.Y, actual.Y, 6);
		}
	}
}
