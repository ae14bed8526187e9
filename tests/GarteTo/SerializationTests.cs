using System.Drawing;
using System.IO;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using Xunit;

namespace Tests.EngineFramework
{
	public class SerializationTests
	{
		[Fact]
		public void ShadowWithGradientFillRoundTripsThroughXml()
		{
			ConicalFill fill = new ConicalFill();
			fill.CenterColor = Color.Yellow;
			fill.StartAngle = 30;
			fill.Colors.Add(new GradientColor(Color.Red, 0));
			fill.Colors.Add(new GradientColor(Color.FromArgb(128, 10, 20, 30), 0.5));
			Shadow shadow = new Shadow(Unit.Convert(2, Unit.Millimeter, Unit.InternalUnit), -3.25, fill);
			MemoryStream stream = new MemoryStream();
			XSerializationManager.Write(shadow, stream);
			stream.Position = 0;
			Shadow read = Assert.IsType<Shadow>(XSerializationManager.Read(stream));
			Assert.Equal(shadow.DX, read.DX);
			Assert.Equal(-3.25, read.DY);
			ConicalFill readFill = Assert.IsType<ConicalFill>(read.Fill);
			Assert.True(fill.Equals(readFill));
			Assert.Equal(2, readFill.Colors.Count);
			Assert.Equal(Color.FromArgb(128, 10, 20, 30).ToArgb(), readFill.Colors[1].Color.ToArgb());
		}

		[Fact]
		public void UnknownElementWithContentIsSkippedAndLaterPropertiesAreRead()
		{
			Shadow shadow = new Shadow(1, 2, new SolidFill(Color.Red));
			StringWriter writer = new StringWriter();
			XSerializationManager.Write(shadow, writer);
			// An element no property knows (e.g. from another version), with content, before Fill.
			string xml = writer.ToString();
			xml = xml.Insert(xml.IndexOf("<Fill"), "<Retired type=\"System.String\"><Part>x</Part></Retired>");
			Shadow read = Assert.IsType<Shadow>(XSerializationManager.Read(new StringReader(xml)));
			SolidFill fill = Assert.IsType<SolidFill>(read.Fill);
			Assert.Equal(Color.Red.ToArgb(), fill.Color.ToArgb());
		}
	}
}
