using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using GarteTo.Reporting.Components;
using Xunit;

namespace Tests.Reporting
{
	public class PrintTests
	{
		/// <summary>
		/// Runs the print loop of a print document as a print controller does, on a bitmap instead
		/// of a printer, and records which page each call printed.
		/// </summary>
		private class RecordingPrintDocument : ReportPrintDocument
		{
			public readonly List<int> Printed = new List<int>();

			public RecordingPrintDocument(int from, int to) : base(from, to)
			{
			}

			public void PrintOnBitmap()
			{
				OnBeginPrint(new PrintEventArgs());
				using (Bitmap page = new Bitmap(827, 1169))
				using (Graphics graphics = Graphics.FromImage(page))
				{
					Rectangle bounds = new Rectangle(0, 0, 827, 1169);
					bool more = true;
					while (more)
					{
						Printed.Add(PrintedPageNumber);
						PrintPageEventArgs args = new PrintPageEventArgs(graphics, bounds, bounds, DefaultPageSettings);
						OnPrintPage(args);
						more = args.HasMorePages;
					}
				}
				OnEndPrint(new PrintEventArgs());
			}
		}

		[Fact]
		public void PrintDocumentPrintsThePagesOfItsRangeOneByOne()
		{
			ReportGenerator generator = ReportFixture.Generator(ReportFixture.SalesReport(), 120);
			generator.Document = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);
			RecordingPrintDocument document = new RecordingPrintDocument(2, 4);
			document.Source = generator;

			document.PrintOnBitmap();

			Assert.Equal(new[] { 1, 2, 3 }, document.Printed);
		}
	}
}
