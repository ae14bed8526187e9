/*
 * Draws a Shape control as native PDF vector paths in three passes: an optional shadow fill, the
 * shape fill, then the outline, so each later pass lies over the earlier ones. Each pass gets a
 * GDI+ path from the shape style and flattens it. It then replays the points as PDF MoveTo and
 * LineTo calls, converting internal units to points and flipping Y against the page height. Each
 * pass is wrapped in SaveState and RestoreState, so its path, colours and line settings stay local
 * to that pass.
 */
namespace GarteTo.Reporting.Export.Pdf.Adapters
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System.Drawing.Drawing2D;
    using GarteTo.Framework.Drawing;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Export.Pdf;
    using GarteTo.Reporting.Export.Pdf.Writer;
    using PdfWriter = GarteTo.Reporting.Export.Pdf.Writer.PdfWriter;

    [System.Runtime.InteropServices.ComVisible(true)]
    public class ShapePdfAdapter: BoxPdfAdapter
    {
        public ShapePdfAdapter(ReportControl control) : base(control)
        {
        }

        public override void Render(PdfWriter pdfWriter, PdfExportOptions options)
        {
            // The hyperlink and bookmark are written even when the shape has no style and nothing
            // is drawn.
            WriteHyperlink(pdfWriter);
            WriteBookmark(pdfWriter);

            Shape shape = _control as Shape;
            if (shape != null && shape.ShapeStyle != null)
            {
                PdfContentByte cb = pdfWriter.Writer.DirectContent;
                PdfDocument document = cb.PdfDocument;
                
                RectangleF bounds = (RectangleF)shape.Bounds;

                // With a shadow offset, the shape shrinks by the size of the offset and, for a
                // negative offset, moves the opposite way, so shape and shadow both stay inside
                // the control bounds. For example, width 100 with DX -10 gives width 90 at X+10,
                // with the shadow at the original X. With DX 10 the shape stays at X and the
                // shadow ends at X+100.
                if (shape.Shadow.DX != 0 || shape.Shadow.DY != 0)
                {
                    bounds.Width -= Math.Abs((float)shape.Shadow.DX);
                    bounds.Height -= Math.Abs((float)shape.Shadow.DY);
                    if(shape.Shadow.DX < 0)
                        bounds.X -= (float)shape.Shadow.DX;
                    if(shape.Shadow.DY < 0)
                        bounds.Y -= (float)shape.Shadow.DY;
                }

                // Because && binds tighter than ||, bounds with zero width or height are drawn
                // only for a LineShape.
                if (bounds.Width != 0 && bounds.Height != 0 || shape.ShapeStyle is LineShape)
                {
                    GraphicsPath path;

                    // The shadow uses the style's path at the offset rectangle. Flatten turns
                    // curves into straight segments, so the point list can be replayed with LineTo
                    // alone. The closed path is then handed to DrawFill together with the
                    // control's full rectangle and the shadow's fill.
                    if (shape.Shadow.Fill != null && shape.Shadow.Fill != Fill.Empty)
                    {
                        RectangleF shadowRect = bounds;
                        shadowRect.X += (float)shape.Shadow.DX;
                        shadowRect.Y += (float)shape.Shadow.DY;
                        path = shape.ShapeStyle.CreatePath(shadowRect);
                        path.Flatten();
                        cb.SaveState();
                        cb.NewPath();
                        // Each pass starts from PathPoints[0], so the flattened path needs at
                        // least one point.
                        cb.MoveTo((float)Unit.Convert(path.PathPoints[0].X, Unit.InternalUnit, Unit.Point),
                            document.PageSize.Height - (float)Unit.Convert(path.PathPoints[0].Y, Unit.InternalUnit,
                            Unit.Point));
                        for (int i = 1; i < path.PathPoints.Length; i++)
                        {
                            cb.LineTo((float)Unit.Convert(path.PathPoints[i].X, Unit.InternalUnit, Unit.Point),
                                        document.PageSize.Height - (float)Unit.Convert(path.PathPoints[i].Y, 
                                        Unit.InternalUnit, Unit.Point));
                        }
                        cb.ClosePath();
                        DrawFill(cb, Location.X, document.PageSize.Height - Location.Y, Size.Width, Size.Height, 
                                 shape.Shadow.Fill);
                        cb.RestoreState();
                    }

                    // The fill pass and the outline pass both use this one path.
                    path = shape.ShapeStyle.CreatePath(bounds);
                    path.Flatten();
                    if (shape.Fill != null && shape.Fill != Fill.Empty)
                    {
                        cb.SaveState();
                        cb.NewPath();
                        cb.MoveTo((float)Unit.Convert(path.PathPoints[0].X, Unit.InternalUnit, Unit.Point),
                            document.PageSize.Height - (float)Unit.Convert(path.PathPoints[0].Y, Unit.InternalUnit,
                            Unit.Point));
                        for (int i = 1; i < path.PathPoints.Length; i++)
                        {
                            cb.LineTo((float)Unit.Convert(path.PathPoints[i].X, Unit.InternalUnit, Unit.Point),
                                        document.PageSize.Height - (float)Unit.Convert(path.PathPoints[i].Y,
                                        Unit.InternalUnit, Unit.Point));
                        }
                        cb.ClosePath();
                        DrawFill(cb, Location.X, document.PageSize.Height - Location.Y, Size.Width, Size.Height, 
                                shape.Fill);
                        cb.RestoreState();
                    }

                    if (shape.Line.Style != LineStyle.None)
                    {
                        cb.SaveState();
                        cb.NewPath();
                        // A line width of zero or less is drawn as 1. The stroke colour comes from
                        // the line colour's ARGB value.
                        SetLineStyle(cb, shape.Line.Style, (float)(shape.Line.Width > 0 ? shape.Line.Width : 1));
                        cb.SetColorStroke(new iTextSharp.text.BaseColor(shape.Line.Color.ToArgb()));
                        cb.MoveTo((float)Unit.Convert(path.PathPoints[0].X, Unit.InternalUnit, Unit.Point),
                            document.PageSize.Height - (float)Unit.Convert(path.PathPoints[0].Y, Unit.InternalUnit,
                            Unit.Point));
                        for (int i = 1; i < path.PathPoints.Length; i++)
                        {
                            cb.LineTo((float)Unit.Convert(path.PathPoints[i].X, Unit.InternalUnit, Unit.Point),
                                        document.PageSize.Height - (float)Unit.Convert(path.PathPoints[i].Y, 
                                        Unit.InternalUnit, Unit.Point));
                        }
                        // ClosePathStroke joins the last point back to the first, so even a
                        // LineShape is stroked as a closed path.
                        cb.ClosePathStroke();
                        cb.RestoreState();
                    }
                }
            }
        }
    }
}
