using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Tracing;
using GarteTo.Writers.Excel;

namespace GarteTo.Reporting.Export.Excel
{
	/// <summary>
	/// Exports the rendered document to an Excel workbook (.xls, BIFF): the pages are laid one
	/// under the other on one sheet, the edges of their text controls become the grid of rows and
	/// columns, and each control becomes a (merged) cell with its text, font, colors and border.
	/// Numbers are written as numbers.
	/// </summary>
	[ComVisible(true)]
	[ToolboxBitmap(typeof(ExcelExportFilter))]
	public class ExcelExportFilter : ExportFilter
	{
		public ExcelExportFilter()
		{
		}

		public ExcelExportFilter(IContainer container)
		{
			container.Add(this);
		}

		static ExcelExportFilter()
		{
			ExportFilter.ExportFilters.Add(ExcelExportFilterFactory.Factory);
		}

		public override ExportFilterFactory GetFactory()
		{
			return ExcelExportFilterFactory.Factory;
		}

		protected override void ExportDocument(Document document, string fileName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				ExportDocument(document, stream);
			}
		}

		protected override void ExportDocument(Document document, Stream stream)
		{
			ExcelDocument workbook = new ExcelDocument();
			string sheetName = document.Title != null && document.Title.Trim().Length > 0 ? document.Title : document.Name;
			ExcelSheet sheet = workbook.CreateSheet(string.IsNullOrEmpty(sheetName) ? "Sheet1" : sheetName);

			TableTracer tracer = new TableTracer();
			tracer.Trace(SelectPages(document.Pages), IsExported);

			// Column widths in characters (about 7 pixels at 96 dpi), row heights in points.
			for (int col = 1; col < tracer.X.Count; col++)
			{
				double width = Unit.Convert(tracer.X[col] - tracer.X[col - 1], Unit.InternalUnit, Unit.Pixel) / 7;
				sheet.SetColWidth(col, Math.Max(1, (int)Math.Round(width)));
			}
			for (int row = 1; row < tracer.Y.Count; row++)
			{
				double height = Unit.Convert(tracer.Y[row] - tracer.Y[row - 1], Unit.InternalUnit, Unit.Point);
				sheet.SetRowHeight(row, Math.Max(1, (int)Math.Round(height)));
			}

			for (int i = 0; i < tracer.Cells.Count; i++)
			{
				Cell cell = tracer.Cells[i];
				int col = tracer.X.IndexOf(cell.Bounds.Left, tracer.Accuracy) + 1;
				int row = tracer.Y.IndexOf(cell.Bounds.Top, tracer.Accuracy) + 1;
				int width = Math.Max(1, tracer.X.IndexOf(cell.Bounds.Right, tracer.Accuracy) + 1 - col);
				int height = Math.Max(1, tracer.Y.IndexOf(cell.Bounds.Bottom, tracer.Accuracy) + 1 - row);
				if (col < 1 || row < 1)
					continue;
				WriteControl(sheet, row, col, height, width, cell.Control);
			}
			workbook.Save(stream);
		}

		private static bool IsExported(ReportControl control)
		{
			return control is TextControl || control is Box;
		}

		private static void WriteControl(ExcelSheet sheet, int row, int col, int height, int width, ReportControl control)
		{
			CellStyle style = GetStyle(control);
			string text = GetText(control);
			double number;
			if (text != null && text.Trim().Length > 0 &&
				double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				sheet.WriteCell(row, col, height, width, number, style);
			else if (!string.IsNullOrEmpty(text))
				sheet.WriteCell(row, col, height, width, text, style);
			else
				sheet.WriteEmptyCell(row, col, height, width, style);
		}

		private static string GetText(ReportControl control)
		{
			GarteTo.Reporting.DOM.TextBox textBox = control as GarteTo.Reporting.DOM.TextBox;
			if (textBox != null)
				return textBox.Text;
			AdvancedText advancedText = control as AdvancedText;
			if (advancedText != null)
				return advancedText.GetFormattedText().ToString();
			return null;
		}

		private static CellStyle GetStyle(ReportControl control)
		{
			FontDescriptor font = new FontDescriptor();
			ContentAlignment align = ContentAlignment.TopLeft;
			Color textColor = Color.Black;
			TextControl text = control as TextControl;
			if (text != null)
			{
				font = text.Font;
				align = text.TextAlign;
				if (text.TextFill != null)
					textColor = text.TextFill.GetReplaceColor();
			}
			Box box = control as Box;
			Border border = box != null && box.Border != null ? box.Border : new Border();
			Color fill = box != null && box.Fill != null ? box.Fill.GetReplaceColor() : Color.Transparent;
			int angle = box != null ? box.Angle : 0;
			Margins margins = box != null ? box.Margins : new Margins(0);
			return new CellStyle(font, align, border, angle, fill, textColor, margins);
		}
	}

	[ComVisible(true)]
	public class ExcelExportFilterFactory : ExportFilterFactory
	{
		private static ExcelExportFilterFactory factory;

		private ExcelExportFilterFactory()
		{
		}

		public static ExcelExportFilterFactory Factory
		{
			get
			{
				if (factory == null)
					factory = new ExcelExportFilterFactory();
				return factory;
			}
		}

		public override ExportFilter CreateFilter()
		{
			return new ExcelExportFilter();
		}

		public override string GetFilterFormat()
		{
			return "Excel";
		}

		public override string GetFilterFileExtension()
		{
			return "xls";
		}
	}
}
