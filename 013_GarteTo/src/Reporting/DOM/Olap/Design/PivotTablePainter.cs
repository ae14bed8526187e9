/*
 * Builds a grid model of a pivot table's layout and paints it in the designer, filling cells with
 * captions, sample "0.0" values and style names instead of real data. Draw calls CreateTable,
 * which sizes the grid from the counts of X dimensions, Y dimensions and facts, places spanned
 * CellInfo entries and splits the element bounds into equal column widths and row heights. Draw
 * then walks the grid row by row and hands each cell to DrawCell. DrawCell looks up the cell's
 * style name in the document's style sheet and uses GetStringFormat to turn the style's
 * ContentAlignment into a StringFormat. The elementBounds field is shared state: CreateTable
 * writes it and Draw reads it afterwards, so they must run in that order.
 */
using System;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Data.Olap;
using System.Collections.Specialized;

namespace GarteTo.Reporting.DOM.Olap.Design
{
    /// <summary>
    /// Represents the painter of the pivot table.
    /// </summary>
    class PivotTablePainter
    {
        /// <summary>
        /// Bounds of the element being painted. CreateTable rewrites it on each call, and Draw
        /// reads its left edge.
        /// </summary>
        VectorRectangle elementBounds;
        private Table CreateTable(PivotTable pt)
        {
            if (pt.Page != null)
            {
                // On a page, the table takes the full internal width of the page but keeps the
                // pivot table's own height.
                VectorRectangle r = pt.Page.GetInternalRectangle();
                elementBounds = new VectorRectangle(r.Left, r.Top, r.Width, pt.Size.Height);
            }
            else
            {
                elementBounds = new VectorRectangle(pt.Location, pt.Size);
            }

            int captionspan = pt.ShowTableCaption ? 1 : 0;
            // The header column count is the number of Y dimensions, at least 2 and rounded up to
            // even so the Group and Item halves split evenly; 3 Y dimensions give 4.
            int rowcount = Math.Max(pt.Layout.YDimensions.Count, 2);
            rowcount = rowcount % 2 == 0 ? rowcount : rowcount + 1;
            // Each fact gets two data columns, one under Item and one under Total. The count is
            // widened to the number of X dimensions if that is larger, then rounded up to even.
            int columncount = Math.Max(Math.Max(pt.Layout.Facts.Count, 1) * 2, pt.Layout.XDimensions.Count);
            columncount = columncount % 2 == 0 ? columncount : columncount + 1;
            // Going by the indexing below, the arguments are row count, column count, header rows
            // and header columns. With a caption, 1 Y dimension, 3 facts and 2 X dimensions this
            // gives 8 rows, 8 columns, 4 header rows and 2 header columns. The four body rows
            // match the Y labels set below.
            Table table = new Table(captionspan + 3 + 4, rowcount + columncount, 3 + captionspan, rowcount);

            if (pt.ShowTableCaption)
                table[0, table.HeaderColumnCount] = new CellInfo(pt.TableCaption, pt.Styles.TableCaptionStyle, 1, table.ColumnCount - table.HeaderColumnCount);

            // The top-left corner spans every header row and header column, forming one blank
            // block in the caption style.
            table[0, 0] = new CellInfo("", pt.Styles.TableCaptionStyle, table.HeaderRowCount, table.HeaderColumnCount);

            int xdc = pt.Layout.XDimensions.Count;
            // Integer division can leave trailing data columns without a caption: 3 X dimensions
            // over 4 data columns give spans of 1, so the last column stays empty.
            int xdspan = xdc != 0 ? (table.ColumnCount - table.HeaderColumnCount) / xdc : 1;
            for (int i = 0; i < xdc; i++)
            {
                Field field = pt.Layout.XDimensions[i];
                table[captionspan, i * xdspan + table.HeaderColumnCount] = new CellInfo(field.Caption, pt.Styles.FieldCaptionStyle, 1, xdspan);
            }

            // Item and Total each take half of the data columns; with 6 data columns each spans 3.
            xdspan = (table.ColumnCount - table.HeaderColumnCount) / 2;
            table[1 + captionspan, table.HeaderColumnCount] = new CellInfo("Item", pt.Styles.XDimensionStyle, 1, xdspan);
            table[1 + captionspan, table.HeaderColumnCount + xdspan] = new CellInfo("Total", pt.Styles.XDimensionStyle, 1, xdspan);

            int xdspan2 = xdspan;
            // Each half is divided among the facts, and each fact caption is written twice: once
            // under Item and once xdspan2 columns to the right under Total. Three facts in a half
            // of 3 columns get a span of 1 each.
            xdspan /= Math.Max(pt.Layout.Facts.Count, 1);
            // xfline is the last header row. It holds fact captions on the right and Y dimension
            // captions on the left.
            int xfline = (table.HeaderRowCount - 1);
            for (int i = 0; i < pt.Layout.Facts.Count; i++)
            {
                Field f = pt.Layout.Facts[i];
                table[xfline, table.HeaderColumnCount + i * xdspan] = new CellInfo(f.Caption, pt.Styles.FieldCaptionStyle, 1, xdspan);
                table[xfline, table.HeaderColumnCount + i * xdspan + xdspan2] = new CellInfo(f.Caption, pt.Styles.FieldCaptionStyle, 1, xdspan);
            }

            // Y dimension captions share the header columns equally; for example, 2 columns and 1
            // dimension give a span of 2.
            xdspan = table.HeaderColumnCount / Math.Max(1, pt.Layout.YDimensions.Count);
            for (int i = 0; i < pt.Layout.YDimensions.Count; i++)
            {
                Field f = pt.Layout.YDimensions[i];
                table[xfline, i * xdspan] = new CellInfo(f.Caption, pt.Styles.FieldCaptionStyle, 1, xdspan);
            }

            string style = pt.Styles.YDimensionStyle;
            xdspan = table.HeaderColumnCount / 2;

            // Group spans the three rows after the header in the left half. The last row's Total
            // spans both halves, and the right half labels two item rows and a group total.
            table[xfline + 1, 0] = new CellInfo("Group", style, 3, xdspan);
            table[xfline + 4, 0] = new CellInfo("Total", style, 1, xdspan * 2);
            table[xfline + 1, xdspan] = new CellInfo("Item 1", style, 1, xdspan);
            table[xfline + 2, xdspan] = new CellInfo("Item 2", style, 1, xdspan);
            table[xfline + 3, xdspan] = new CellInfo("Total", style, 1, xdspan);

            //prepare facts
            string[] factstyles = new string[]{
                                                  pt.Styles.OddRowFactStyle,                                                  
												  pt.Styles.EvenRowFactStyle,
												  pt.Styles.GroupTotalStyle,
												  pt.Styles.TotalStyle
											  };

            for (int x = 0; x < table.RowCount - table.HeaderRowCount; x++)
            {
                for (int y = 0; y < table.ColumnCount - table.HeaderColumnCount; y++)
                {
                    string _style = pt.Styles.MainTotalStyle;
                    // Columns before max(1, fact count) cycle the four fact styles by row, so body
                    // rows read odd, even, group total, total. Other columns get the total style,
                    // except in the last body row, which keeps the main total style.
                    if (y < Math.Max(1, pt.Layout.Facts.Count))
                        _style = factstyles[x % factstyles.Length];
                    else
                        if (x < table.RowCount - table.HeaderRowCount - 1)
                        _style = pt.Styles.TotalStyle;

                    table[x + table.HeaderRowCount, y + table.HeaderColumnCount] =
                        new CellInfo("0.0", _style);
                }
            }

            // All columns get the same width and all rows the same height. Rows are kept at least
            // 50 units high, so the drawn table can be taller than the element.
            double columnwidth = elementBounds.Width / table.ColumnCount;
            double rowheight = elementBounds.Height / table.RowCount;
            rowheight = Math.Max(rowheight, 50);
            for (int i = 0; i < table.RowCount; i++)
                table.SetRowHeight(i, rowheight);
            for (int i = 0; i < table.ColumnCount; i++)
                table.SetColumnWidth(i, columnwidth);

            // The empty-layout notices come last so they overwrite cells placed earlier. The X
            // notice replaces the X caption row, while the Y and facts notices land on the field
            // caption row, since 2 + captionspan equals xfline.
            if (pt.Layout.XDimensions.Count == 0)
                table[captionspan, table.HeaderColumnCount] = new CellInfo("X dimension is empty", 
                    pt.Styles.FieldCaptionStyle, 1, table.ColumnCount - table.HeaderColumnCount);
            if (pt.Layout.YDimensions.Count == 0)
                table[2 + captionspan, 0] = new CellInfo("Y dimension is empty", 
                    pt.Styles.FieldCaptionStyle, 1, table.HeaderColumnCount);
            if (pt.Layout.Facts.Count == 0)
                table[2+captionspan, table.HeaderColumnCount] = new CellInfo("Facts is empty", 
                    pt.Styles.FieldCaptionStyle, 1, table.ColumnCount - table.HeaderColumnCount);

            return table;

        }

        /// <summary>
        /// Draws the report item from within the designer.
        /// </summary>
        /// <param name="pa"></param>
        /// <param name="pivotTable"></param>
        public void Draw(PaintArguments pa, PivotTable pivotTable)
		{
            
            // CreateTable must run first because it sets elementBounds, which the next line reads.
            Table table = CreateTable(pivotTable);            

            double x = elementBounds.Left;
            // Rows stack downward from a y of 0, while columns start at the element's left edge.
            double y = 0;

            for (int i = 0; i < table.RowCount; i++)
            {
                double xx = x;
                for (int j = 0; j < table.ColumnCount; j++)
                {
                    CellInfo ci = table[i, j];
                    // A cell's rectangle covers all the columns and rows it spans, measured by the
                    // table from the current column and row.
                    VectorRectangle bounds = new VectorRectangle(
                        new Vector(xx, y), 
                        new Vector(
                            table.GetColumnsWidth(j, ci.ColSpan), 
                            table.GetRowsHeight(i, ci.RowSpan))
                        );

                    DrawCell(pa, ci, bounds, pivotTable.Page.Document.StyleSheet);                    
                    // The cursor advances one column at a time, even past a spanning cell, so
                    // cells inside a span are visited too; DrawCell skips any whose CellInfo
                    // reports it is not valid.
                    xx += table.GetColumnWidth(j);
                }
                y += table.GetRowHeight(i);
            }
		}

        private void DrawCell(PaintArguments pa, CellInfo ci, VectorRectangle bounds, StyleSheet ss)
        {
            if (!ci.IsValid)
                return;

            Rectangle rc = (Rectangle)bounds;
            // The cell holds a style name, resolved here against the style sheet; when the lookup
            // gives null, the cell gets a plain outline in the else branch.
            Style style = ss.Styles[ci.Style];
            if (style != null)
            {                
                Brush brush;
                if (style.Fill != null)
                {
                    brush = style.Fill.CreateBrush(rc);
                    // If the fill yields no brush, the cell is filled white.
                    if (brush == null)
                        brush = new SolidBrush(Color.White);
                    pa.Graphics.FillRectangle(brush, rc);
                    brush.Dispose();
                }
                if (style.Border != null)
                {                    
                    style.Border.DrawBorder(pa.Graphics, rc);
                }
                // Text is black when the style has no text fill or the text fill gives no brush.
                Brush textbrush = new SolidBrush(Color.Black);
                if (style.TextFill != null)
                {                    
                    textbrush = style.TextFill.CreateBrush(rc);
                }
                if (textbrush == null)
                    textbrush = new SolidBrush(Color.Black);

                // The font built from the style's descriptor is disposed after each cell.
                using(Font f = style.Font.GetFont())
                    pa.Graphics.DrawString(ci.Text, f, textbrush, rc, GetStringFormat(style.TextAlign));
                textbrush.Dispose();
            }
            else
            {                
                // Without a style, the cell gets a black outline and its text in 12-point Arial
                // with default alignment.
                pa.Graphics.DrawRectangle(Pens.Black, rc);
                pa.Graphics.DrawString(ci.Text, new Font("Arial", 12), Brushes.Black, rc);
            }
        }

        /// <summary>
        /// Maps the nine ContentAlignment values to a horizontal Alignment and a vertical
        /// LineAlignment; for example, BottomRight gives Far and Far.
        /// </summary>
        private StringFormat GetStringFormat(ContentAlignment textAlign)
        {
            StringFormat sf = new StringFormat();
            switch (textAlign)
            {
                case ContentAlignment.BottomCenter: 
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomLeft: 
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomRight: 
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.MiddleCenter: 
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleLeft: 
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleRight: 
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.TopCenter: 
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopLeft: 
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopRight: 
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                // Any other value leaves the StringFormat at its defaults.
                default:
                    break;
            }
            return sf;
        }
    }
}
