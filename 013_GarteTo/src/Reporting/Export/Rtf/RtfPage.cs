/*
 * Exports one report page as an RTF table whose grid comes from a TableTracer. The constructor
 * adds the page's bottom content edge as a row boundary, then traces the page controls, with the
 * callback when one is given. RtfWrite writes paper size and margins, then one table row per gap
 * between consecutive Y boundaries. Cell definitions go straight to the writer, while cell
 * contents are collected in a string and written after them.
 */
using System;
using System.IO;
using System.Text;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.Export.Rtf;
using GarteTo.Reporting.Export.Rtf.Adapters;
using GarteTo.Reporting.Export.Tracing;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Rtf
{
	internal class RtfPage
	{
		private Vector size;
		private Margins margins;
		private RtfFile file;
		private TableTracer tracer = new TableTracer();
		private TableTracer.RenderControlCallback callback;

		public RtfPage(RtfFile file, Page page, TableTracer.RenderControlCallback callback, float accuracy)
		{
			this.file = file;

			size = new Vector(RtfFile.Round(page.Size.X), RtfFile.Round(page.Size.Y));
			margins = new Margins();
			this.callback = callback;

			tracer.Accuracy = accuracy;

			tracer.ClearTable();
			// The tolerance check keeps the bottom edge from duplicating a boundary already held
			// within Accuracy.
			if (!tracer.Y.Contains(page.Size.Height-page.Margins.Bottom, tracer.Accuracy)) 
				tracer.Y.Add(page.Size.Height-page.Margins.Bottom);
			if (callback != null)
				tracer.Trace (page, callback);
			else
				tracer.Trace (page);
		}



		private string WriteCells(StreamWriter writer, int row)
		{
			StringBuilder afterCell = new StringBuilder();
			int oldWidth = 0;

			int cols = tracer.CountXCells(row);
			for (int i = 0; i < cols; i++)
			{
				Cell cell = tracer.GetCell(i, row);
				Vector span = tracer.GetCellSpan(i, row);
				VectorRectangle Bounds = cell.Bounds;
				int newWidth = (int)(RtfFile.Round (Bounds.Right) - margins.Left);
				// A column whose right edge lies within the rounded Accuracy of the last written
				// edge gets no cell.
				if (newWidth - oldWidth > RtfFile.Round(tracer.Accuracy))
				{
					afterCell.Append ("{");
						
					if (cell.Control != null)
					{
						RtfAdapter adapter =null;
						adapter = file.Filter.FindAdapter(cell.Control.GetType());
						
						if (adapter!=null)
						{
							// A control spanning several rows writes its text only in the first
							// cell reached; its later cells get an empty group.
							if (!cell.Rendered)
								afterCell.Append (adapter.CreateRtfString(cell.Control, file));

							adapter.RtfWriteControl (writer, cell.Control, file);
						}
						cell.Rendered = true;

						// A row starting below the control's top continues a vertical merge; a
						// control starting here and spanning more rows opens one.
						if (tracer.Y[row] - tracer.Accuracy > cell.Bounds.Top)
						{
							writer.Write ("\\clvmrg"); 
						} 
						else if (span.Height > 1)
						{
							writer.Write ("\\clvmgf"); 
						}
					} 
					
					oldWidth = newWidth;
					writer.Write ("\\cellx");
					writer.Write(newWidth.ToString());
					afterCell.Append ("\\cell }");
				}
			}
			return afterCell.ToString();
		}

		private void WriteRows(StreamWriter writer)
		{
			for (int i = 0; i < tracer.Y.Count-1; i++)
			{
				StringBuilder afterRow = new StringBuilder();

				// A negative \trrh fixes the row at exactly this height; the first row gives up
				// the top margin, and rows no taller than Accuracy are dropped.
				int height = (int)RtfFile.Round(tracer.Y[i + 1] - tracer.Y[i]);
				if (i == 0)
					height -= (int)margins.Top;
				if (height > tracer.Accuracy)
				{
					writer.Write ("\\trowd\\trrh-");
					writer.Write(height.ToString());
					afterRow.Append ("\\intbl");
					afterRow.Append (WriteCells(writer, i));

					// закончили со строкой таблицы
					writer.Write (afterRow.ToString() + "\\row");
				}
			}
			
		}


		public void RtfWrite(StreamWriter writer)
		{
			writer.Write ("\\paperw");
			writer.Write(((int)size.Width).ToString());
			writer.Write ("\\paperh");
			writer.Write(((int)size.Height).ToString());

			writer.Write ("\\margl");
			writer.Write(((int)margins.Left).ToString());
			writer.Write ("\\margr");
			writer.Write(((int)margins.Right).ToString());
			writer.Write ("\\margt");
			writer.Write(((int)margins.Top).ToString());
			writer.Write ("\\margb");
			// делитель 5, иначе съедает страницы....
			writer.Write(((int)margins.Bottom / 5 ).ToString());

			WriteRows(writer);
		}
	}
}
