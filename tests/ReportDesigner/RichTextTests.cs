using System;
using System.Drawing;
using System.IO;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Export.Graph;
using Xunit;

namespace Tests.ReportDesigner
{
	/// <summary>
	/// The RichText report control under the Windows DLL stand-in (GarteTo.Reporting.dll.config):
	/// its rich-edit box is a plain RichTextBox and the rich-edit renderer draws nothing.
	/// </summary>
	[Collection("gdiplus")]
	public class RichTextTests
	{
		[Fact]
		public void RichTextInsertedInTheDesignerRendersWithItsPlainTextAndPaints()
		{
			Detail detail;
			Document doc = DesignerTests.Report(out detail);
			PageHeader header = new PageHeader();
			header.Name = "pageHeader1";
			header.Size = detail.Size;
			doc.Pages[0].Controls.Insert(0, header);
			string file = Path.Combine(Path.GetTempPath(), "richtext" + Guid.NewGuid().ToString("N") + ".png");
			using (DesignerForm form = new DesignerForm())
			{
				form.Size = new Size(1000, 700);
				form.Show();
				GarteTo.Reporting.Designer.ReportDesigner designer = form.Designer;
				designer.AttachDocument(string.Empty, doc);
				designer.Selection.Select(header);
				RichText text = (RichText)designer.InsertControl(typeof(RichText));
				Assert.Same(header, text.Parent);
				text.RTFText = @"{\rtf1\ansi Hello {\b world}}";
				form.Refresh();
			}

			ReportGenerator generator = new ReportGenerator();
			generator.Template = doc;
			generator.Document = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);
			RichText rendered = null;
			foreach (ReportControl control in generator.Document.Pages[0].Controls)
				if (control is RichText)
					rendered = (RichText)control;
			Assert.Equal("Hello world", rendered.Text);
			PngExportFilter filter = new PngExportFilter();
			filter.ImageResolution = 96;
			filter.Export(generator.Document, file, false);
			Assert.True(new FileInfo(file).Length > 0);
			File.Delete(file);
		}
	}
}
