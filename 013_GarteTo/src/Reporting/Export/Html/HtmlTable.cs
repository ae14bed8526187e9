/*
 * Lays report controls out as one HTML table. A Render overload clears the background list, stores
 * the pages and lets the TableTracer compute the grid lines X and Y and their cells. Save then
 * writes the table from that trace, but only outside page-layout mode. Controls registered through
 * SetBackground are painted together into one bitmap, which becomes the table's background
 * attribute. Each cell's control is rendered through the adapter the filter finds for its type,
 * and a Rendered flag keeps a cell from being written twice.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using GarteTo.Reporting;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Html.Adapters;
using GarteTo.Reporting.Export.Tracing;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Html
{
	/// <summary>
	/// Represents an html page
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class HtmlTable
	{
		/// <summary>
		/// Holds the grid computed by the last Render. Save reads it, so Render must come first.
		/// </summary>
		public GarteTo.Reporting.Export.Tracing.TableTracer Tracer 
		{
			get { return tracer;}
		}

		public void Save(IHtmlContext context)
		{
			if (context.Filter.ExportMode != ExportMode.PageLayout)
				InternalWrite(context);
		}

		#region { Private data }

		private string									title = string.Empty;
		private TableTracer								tracer = new TableTracer();
		/// <summary>
		/// The controls painted into the background image, in registration order, with their names
		/// held in parallel for duplicate checks.
		/// </summary>
		private ArrayList								backgroundControls = new ArrayList();
		private ArrayList								backgroundControlNames = new ArrayList();
		private PageCollection							pc;
        private Cell                                    leftCell;
        private Cell                                    topCell;
		
		#endregion		

		#region { Constructors }

		public HtmlTable(string title)
		{
			this.title = title;
		}

		public GarteTo.Reporting.DOM.PageCollection PageCollection
		{
			get { return pc; }
		}

		/// <summary>
		/// All four Render overloads reset the background lists and the tracer before tracing. The
		/// single-page overloads wrap the page in a new PageCollection.
		/// </summary>
		public void Render(PageCollection pages, GarteTo.Reporting.Export.Tracing.TableTracer.SupportControlCallback callback)
		{
			backgroundControls.Clear();
			backgroundControlNames.Clear();
			pc = pages;
			Tracer.ClearTable();
            Tracer.Trace(pages, callback);
		}

		public void Render(PageCollection pages, GarteTo.Reporting.Export.Tracing.TableTracer.SupportControlCallback callback, GarteTo.Reporting.Export.Tracing.TableTracer.RenderControlCallback renderControl)
		{
			backgroundControls.Clear();
			backgroundControlNames.Clear();
			pc = pages;
			Tracer.ClearTable();
			Tracer.Trace(pages, callback, renderControl);
		}

		public void Render(GarteTo.Reporting.DOM.Page page, GarteTo.Reporting.Export.Tracing.TableTracer.SupportControlCallback callback)
		{
			backgroundControls.Clear();
			backgroundControlNames.Clear();
            pc = new PageCollection();
            pc.Add(page);
            Tracer.ClearTable();
            Tracer.Trace(page, callback);
		}

		public void Render(GarteTo.Reporting.DOM.Page page, GarteTo.Reporting.Export.Tracing.TableTracer.SupportControlCallback callback, GarteTo.Reporting.Export.Tracing.TableTracer.RenderControlCallback renderControl)
		{
			backgroundControls.Clear();
			backgroundControlNames.Clear();
            pc = new PageCollection();
            pc.Add(page);
            Tracer.ClearTable();
            Tracer.Trace(page, callback, renderControl);
        }

		private void InternalWrite(IHtmlContext context)
		{
			WriteTable(context);
		}

        internal void SetBackground(ReportControl c)
        {
            // Duplicates are detected by Name, so a second control with an already registered name
            // is ignored.
            if (!backgroundControlNames.Contains(c.Name))
            {
                backgroundControls.Add(c);
                backgroundControlNames.Add(c.Name);
            }
        }	
		
		private Bitmap GetBackgroundImage()
		{
            double maxBottom = 0;
            // The minimums start at positive infinity so that the first control sets them. The
            // maximums start at 0.
            double minTop = double.PositiveInfinity;
            double minLeft = double.PositiveInfinity;
            double maxRight = 0;
            foreach (ReportControl c in backgroundControls)
            {
                minLeft = Math.Min(minLeft, c.Bounds.Left);
                maxRight = Math.Max(maxRight, c.Bounds.Right);
                minTop = Math.Min(minTop, c.Bounds.Top);
                maxBottom = Math.Max(maxBottom, c.Bounds.Bottom);
            }   

            float resolution = 0.32f;
            // The pixel size is the bounds span times 0.32, truncated. For example, controls from
            // left 100 to right 1100 give a width of 320 pixels.
            int imgWidth = (int)((maxRight - minLeft) * resolution);
            int imgHeight = (int)((maxBottom - minTop) * resolution);
            
            Bitmap img = new Bitmap(imgWidth,imgHeight);
          
            using (Graphics g = Graphics.FromImage(img))
            {
                // Drawing uses document units, so the white fill and the control offsets below use
                // unscaled bounds differences.
                g.PageUnit = GraphicsUnit.Document;
                g.FillRectangle(Brushes.White, 0,0 , (int) (maxRight - minLeft), (int) (maxBottom - minTop));
                
                // Runs backwards, so the earliest registered control is painted last and ends up
                // on top.
                for (int f=backgroundControls.Count-1; f>=0; f--)
                {
                    ReportControl c = (ReportControl) backgroundControls[f];
                    // The transform is reset for each control so translations do not add up. Each
                    // control is drawn at its offset from the top-left corner of the combined
                    // bounds.
                    g.ResetTransform();
                    g.TranslateTransform((float) (c.Bounds.Left-minLeft), (float) (c.Bounds.Top-minTop));
                    c.Paint(new PaintArguments(g, VectorRectangle.Empty));                    
                }
            }
            // The caller owns the bitmap. WriteTable disposes it after AddImage.
            return img;
        }
		#endregion

		#region { Methods }

		#region { Write methods }

		private void WriteTable(IHtmlContext context)
		{
			context.Writer.WriteBeginTag("table");
			context.Writer.WriteAttribute("border", "0");
			context.Writer.WriteAttribute("cellspacing", "0");
			context.Writer.WriteAttribute("cellpadding", "0");
			context.Writer.WriteAttribute("style", "table-layout: fixed");
			// The table width is the last vertical grid line, the right edge of the traced layout.
			context.Writer.WriteAttribute("width", context.FormatUnits((float)tracer.X[tracer.X.Count - 1]));
            // The image is built only when images are supported and at least one control is
            // registered, so GetBackgroundImage never sees an empty list.
            if (context.SupportImages && backgroundControls.Count > 0)
            {
                using(Bitmap img = GetBackgroundImage())
                {
                    context.Writer.WriteAttribute("background", context.AddImage(img));
                }
            }
			
			context.Writer.Write('>');
			context.WriteLine();
			// rows
			context.IncIndent();
			WriteBodyTable(context);
			context.DecIndent();
			context.Writer.WriteEndTag("table");
			context.WriteLine();
		}

		private void WriteBodyTable(IHtmlContext context)
		{
			context.Writer.WriteFullBeginTag("tbody");
			context.WriteLine();
			context.IncIndent();

			// With table-layout fixed, the first row sets the column widths. This zero-height row
			// of empty cells carries one width per pair of adjacent X lines, converted from pixels
			// to points and truncated.
			if(context.Filter.PreserveOriginalSizes)
			{
				context.Writer.WriteBeginTag("tr");
				context.Writer.WriteAttribute("style", "height:0px");
				context.Writer.Write('>');
				context.WriteLine();
				context.IncIndent();

				for(int j = 0; j < tracer.X.Count - 1; j++)
				{
					context.Writer.WriteBeginTag("td");
					double width = Unit.Convert(tracer.X[j+1] - tracer.X[j], 
						Unit.Pixel, Unit.Point);

					context.Writer.WriteAttribute("style",string.Format("width:{0}", context.FormatUnits((int)width)));
					context.Writer.Write('>');
					context.WriteLine();
					context.IncIndent();
					
					context.Writer.WriteEndTag("td");
				}
				
				context.Writer.WriteEndTag("tr");
			}

			for (int i = 0; i < tracer.Y.Count - 1; i++)
			{
				// A row the tracer reports as one cell wide is skipped unless blank cells are
				// preserved.
				if (context.Filter.PreserveBlankCells || tracer.CountXCells(i)!=1)
				{
					context.Writer.WriteBeginTag("tr");
					if (context.Filter.PreserveOriginalSizes)
						context.Writer.WriteAttribute("height", 
							context.FormatUnits(tracer.Y[i+1] - tracer.Y[i]));
					context.Writer.Write('>');
					context.WriteLine();
					context.IncIndent();

					WriteRowTable(context, i);

					context.DecIndent();
					context.Writer.WriteEndTag("tr");
					context.WriteLine();
				}
			}
			context.DecIndent();
			context.Writer.WriteEndTag("tbody");
			context.WriteLine();
		}

		private void WriteRowTable(IHtmlContext context, int rowNumber)
		{
			for (int j = 0; j < tracer.CountXCells(rowNumber); j++)
			{
				Cell c = tracer.GetCell(j, rowNumber);
				Vector span = tracer.GetCellSpan(j, rowNumber);
				ReportControl control = c.Control;
				
				if (context.Filter.PreserveBlankCells || control != null)
				{
					// A Cell already written is skipped, so it is written once even if the loop
					// reaches it again.
					if (!c.Rendered)
					{
						HtmlAdapter adapter = null;
						if (control != null)
							adapter = context.Filter.FindAdapter(control.GetType());
						context.Writer.WriteBeginTag("td");
						// colspan is written for any span over 1. rowspan is written only for
						// cells that hold a control.
						if (((int)span.X) > 1)
							context.Writer.WriteAttribute("colspan", ((int)span.X).ToString());
						if ((control != null) && (((int)span.Y)>1))
							context.Writer.WriteAttribute("rowspan", ((int)span.Y).ToString());
						if(adapter != null)
						{
							// RenderStyle writes attributes into the still-open td begin tag, so
							// it must run before the '>' below. RenderStyleCell returns CSS text,
							// which becomes the style attribute.
							adapter.RenderStyle(control, context);
							string cellStyle = adapter.RenderStyleCell(control, context);
							if(cellStyle != null && cellStyle.Length > 0)
								context.Writer.WriteAttribute("style", cellStyle);
						}
						context.Writer.Write('>');

						// A blank cell, or a control whose type has no adapter, gets &nbsp;.
						if(adapter != null)
							adapter.RenderBody(control, context);
						else
							context.Writer.Write("&nbsp;");
						
						context.Writer.WriteEndTag("td");
						context.WriteLine();
						c.Rendered = true;
					}
				}
			}
		}

		#endregion

		#endregion

        internal Cell LeftCell
        {
            get { return this.leftCell; }
        }

        internal Cell TopCell
        {
            get { return this.topCell; }
        }
	}
}
