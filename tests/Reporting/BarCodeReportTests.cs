using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Pdf;
using iTextSharp.text.pdf;
using Xunit;

namespace Tests.Reporting
{
	/// <summary>
	/// Layouts with bar-code and zip-code controls bound to a field, run as the designer module
	/// runs a layout (its XML in an inline slot over the data) and exported to PDF; the symbols
	/// are read back from the PDF's images.
	/// </summary>
	public class BarCodeReportTests : IDisposable
	{
		private readonly string file = Path.Combine(Path.GetTempPath(), "BarCodeReport" + Guid.NewGuid().ToString("N") + ".pdf");

		public void Dispose()
		{
			File.Delete(file);
		}

		private static T Bound<T>(T control, string name, double x, double width, double height) where T : ReportControl
		{
			control.Name = name;
			control.Location = new Vector(ReportFixture.Mm(x), 0);
			control.Size = new Vector(ReportFixture.Mm(width), ReportFixture.Mm(height));
			control.DataBindings.Add(new ReportDataBinding("Code", "GetData(\"Parcels.Code\")"));
			return control;
		}

		/// <summary>
		/// Renders the layout saved as XML over one row per code and exports it to PDF.
		/// </summary>
		private Document RenderToPdf(double bandHeight, ReportControl[] controls, params string[] codes)
		{
			Document layout = new Document();
			layout.Name = "Parcels";
			layout.ScriptLanguage = ScriptLanguage.CSharp;
			Page page = new Page();
			page.Name = "page1";
			layout.Pages.Add(page);
			DataBand data = ReportFixture.Band<DataBand>("dataBand1", bandHeight + 10);
			data.DataSource = "Parcels";
			data.Controls.Add(ReportFixture.Band<Detail>("detail1", bandHeight, controls));
			page.Controls.Add(data);
			DataTable table = new DataTable("Parcels");
			table.Columns.Add("Code", typeof(string));
			foreach (string code in codes)
				table.Rows.Add(code);

			StringWriter writer = new StringWriter();
			XSerializationManager.Write(layout, writer);
			ReportManager manager = new ReportManager();
			manager.DataSources.Add("Parcels", table);
			InlineReportSlot slot = new InlineReportSlot();
			slot.DocumentStream = writer.ToString();
			manager.Reports.Add(slot);
			Document result = slot.RenderDocument();
			new PdfExportFilter().Export(result, file, false);
			return result;
		}

		/// <summary>
		/// The images of the PDF's first page in the order written, each over a white page.
		/// </summary>
		private List<Bitmap> PdfImages()
		{
			List<Bitmap> images = new List<Bitmap>();
			PdfReader reader = new PdfReader(File.ReadAllBytes(file));
			PdfDictionary xObjects = reader.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject);
			foreach (PdfName name in xObjects.Keys)
			{
				PrStream stream = (PrStream)PdfReader.GetPdfObject(xObjects.Get(name));
				// The alpha channels come as soft masks of their images.
				if (PdfName.Devicegray.Equals(stream.Get(PdfName.Colorspace)))
					continue;
				int width = stream.GetAsNumber(PdfName.Width).IntValue, height = stream.GetAsNumber(PdfName.Height).IntValue;
				byte[] rgb = PdfReader.GetStreamBytes(stream);
				PdfObject mask = stream.Get(PdfName.Smask);
				byte[] alpha = mask == null ? null : PdfReader.GetStreamBytes((PrStream)PdfReader.GetPdfObject(mask));
				Bitmap bitmap = new Bitmap(width, height);
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
					{
						int i = y * width + x, a = alpha == null ? 255 : alpha[i];
						Func<int, int> over = c => (rgb[3 * i + c] * a + 255 * (255 - a)) / 255;
						bitmap.SetPixel(x, y, Color.FromArgb(over(0), over(1), over(2)));
					}
				images.Add(bitmap);
			}
			reader.Close();
			return images;
		}

		[Fact]
		public void BarCodesBoundToAFieldReadBackFromThePdfAsTheFieldsValue()
		{
			BarCode code39 = Bound(new BarCode(), "code39", 10, 90, 25);
			code39.CalcCheckSumm = true;
			code39.LabelPosition = BarCodeLabelPosition.TopLeft;
			BarCode qr = Bound(new BarCode(), "qr", 110, 30, 30);
			qr.CodeType = BarCodeType.QRCode;
			BarCode pdf417 = Bound(new BarCode(), "pdf417", 150, 50, 20);
			pdf417.CodeType = BarCodeType.PDF417;

			Document result = RenderToPdf(32, new ReportControl[] { code39, qr, pdf417 }, "PARCEL-0042", "parcel 7");

			foreach (ReportControl control in result.Pages[0].Controls)
				if (control.Name == "code39")
					Assert.Equal(BarCodeLabelPosition.TopLeft, ((BarCode)control).LabelPosition);
			List<string> read = new List<string>();
			int unreadable = 0;
			foreach (Bitmap image in PdfImages())
			{
				ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
				reader.Options.TryHarder = true;
				reader.Options.AssumeCode39CheckDigit = true;
				ZXing.Result decoded = reader.Decode(image);
				if (decoded != null)
					read.Add(decoded.BarcodeFormat + " " + decoded.Text);
				// Code 39 has no lower case: the control shows the encoder's message in red.
				else if (Red(image))
					unreadable++;
			}
			read.Sort(StringComparer.Ordinal);
			Assert.Equal(new[] { "CODE_39 PARCEL-0042", "PDF_417 PARCEL-0042", "PDF_417 parcel 7", "QR_CODE PARCEL-0042", "QR_CODE parcel 7" }, read.ToArray());
			Assert.Equal(1, unreadable);
		}

		private static bool Red(Bitmap image)
		{
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
				{
					Color c = image.GetPixel(x, y);
					if (c.R > 200 && c.G < 100 && c.B < 100)
						return true;
				}
			return false;
		}

		[Fact]
		public void ZipCodeBoundToAFieldReadsBackFromThePdfDigitByDigit()
		{
			ZipCode zip = Bound(new ZipCode(), "zip", 10, 190, 30);

			RenderToPdf(32, new ReportControl[] { zip }, "1234567890", "12a4");

			List<string> read = new List<string>();
			foreach (Bitmap image in PdfImages())
				read.Add(ReadZipCode(image));
			read.Sort(StringComparer.Ordinal);
			// A character that is not a digit leaves its position's template empty.
			Assert.Equal(new[] { "1234567890", "12?4" }, read.ToArray());
		}

		/// <summary>
		/// Reads the digits of a zip-code image (one pixel a unit): a segment is drawn when the
		/// middle of its line is fully dark (the template of the others is dotted).
		/// </summary>
		private static string ReadZipCode(Bitmap image)
		{
			// As the control sizes its painter from the height.
			float h = image.Height, thickness = h / 60;
			ZipCodePainter painter = new ZipCodePainter { DigitWidth = h / 2, DigitHeight = h - thickness };
			string text = "";
			for (int i = 0; (i + 1) * (h / 2 + h / 10) < image.Width; i++)
			{
				string segments = "";
				for (int s = 0; s < 9; s++)
				{
					PointF[] ends = painter.Segment(s, thickness / 2 + i * (h / 2 + h / 10), thickness / 2);
					int dark = 0;
					for (int k = 0; k <= 20; k++)
					{
						float t = 0.3f + 0.4f * k / 20;
						if (image.GetPixel((int)(ends[0].X + t * (ends[1].X - ends[0].X)), (int)(ends[0].Y + t * (ends[1].Y - ends[0].Y))).R < 128)
							dark++;
					}
					if (dark == 21)
						segments += s;
				}
				int digit = Array.FindIndex(ZipCodePainter.Digits, d => Sorted(d) == segments);
				text += digit < 0 ? "?" : digit.ToString();
			}
			return text.TrimEnd('?');
		}

		private static string Sorted(string segments)
		{
			char[] chars = segments.ToCharArray();
			Array.Sort(chars);
			return new string(chars);
		}
	}
}

namespace Tests.ReportDesigner
{
	using System.Reflection;
	using ComponentFactory.Krypton.Ribbon;
	using GarteTo.Reporting.Designer.RibbonUI;
	using GarteTo.Reporting.Designer.RibbonUI.ContextTabs;

	[Collection("gdiplus")]
	public class BarCodeDesignerTests
	{
		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		[Fact]
		public void RibbonInsertsABarCodeAndItsLabelPositionComboSetsPositionAndShowLabel()
		{
			Detail detail;
			Document doc = DesignerTests.Report(out detail);
			using (RibbonDesignerForm form = RibbonDesignerForm.CreateUnlicenseDesignerForm())
			{
				form.Show();
				GarteTo.Reporting.Designer.ReportDesigner designer = form.Designer;
				designer.AttachDocument(string.Empty, doc);
				designer.Selection.Select(detail);
				BarCode code = (BarCode)designer.InsertControl(typeof(BarCode));
				// A new bar code shows a sample code.
				Assert.Equal("123456", code.Code);

				// Format > BarCode Settings: "None", then the positions in their order.
				KryptonRibbonGroupComboBox combo = null;
				foreach (object tool in designer.Tools)
					if (tool is ContextTabManager)
						foreach (GroupBase group in Field<Dictionary<Type, List<GroupBase>>>(tool, "_groups")[typeof(BarCode)])
							if (group is GroupBarCodeSettings)
								combo = Field<KryptonRibbonGroupComboBox>(group, "_cbLabelPosition");
				Assert.Equal(1 + (int)BarCodeLabelPosition.BottomCenter, combo.SelectedIndex);
				combo.SelectedIndex = 1 + (int)BarCodeLabelPosition.TopRight;
				Assert.Equal(BarCodeLabelPosition.TopRight, code.LabelPosition);
				Assert.True(code.ShowLabel);
				// "None" hides the label and keeps the position.
				combo.SelectedIndex = 0;
				Assert.False(code.ShowLabel);
				Assert.Equal(BarCodeLabelPosition.TopRight, code.LabelPosition);
				designer.Undo();
				Assert.True(code.ShowLabel);
				while (designer.CanUndo)
					designer.Undo();
				form.Close();
			}
		}
	}
}
