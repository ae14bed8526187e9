using System.IO;
using System.Linq;
using System.Xml;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model;
using Tests.Charts;
using Xunit;

namespace Tests.Reporting
{
	[Collection("gdiplus")]
	public class SvgExportTests
	{
		[Fact]
		public void GaugeSavedAsSvgIsAnSvgDocumentOfItsShapesAndLabels()
		{
			Scale scale; Slider slider; Needle needle;
			Instrument gauge = GaugeTests.CreateGauge(50, out scale, out slider, out needle);
			MemoryStream stream = new MemoryStream();
			gauge.SaveAsImage(stream, PictureFormat.Svg);

			XmlDocument svg = new XmlDocument();
			svg.Load(new MemoryStream(stream.ToArray()));
			XmlNamespaceManager ns = new XmlNamespaceManager(svg.NameTable);
			ns.AddNamespace("s", "http://www.w3.org/2000/svg");
			Assert.Equal("svg", svg.DocumentElement.LocalName);
			Assert.Equal("http://www.w3.org/2000/svg", svg.DocumentElement.NamespaceURI);
			Assert.Equal("0 0 1000 1000", svg.DocumentElement.GetAttribute("viewBox"));
			// The red needle is a filled path; the scale labels are texts 0..100.
			Assert.NotEmpty(svg.SelectNodes("//s:path[@fill='#ff0000']", ns));
			string[] labels = svg.SelectNodes("//s:text", ns).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
			Assert.Contains("0", labels);
			Assert.Contains("100", labels);
		}
	}
}
