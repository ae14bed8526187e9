/*
 * Renders any report control to PDF as a raster image. The control paints itself into a GDI+
 * bitmap, which is converted and placed on the page as a borderless, fixed-size one-cell table at
 * the control's location. The hyperlink and bookmark are written first, even when the control has
 * no area and nothing else is drawn.
 */
namespace GarteTo.Reporting.Export.Pdf.Adapters
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using iTextSharp.text.pdf;
    using GarteTo.Framework.Drawing;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Export.Pdf;
    using GarteTo.Reporting.Export.Pdf.Writer;
    using PdfWriter = GarteTo.Reporting.Export.Pdf.Writer.PdfWriter;

    [System.Runtime.InteropServices.ComVisible(true)]
    public class ReportControlPdfAdapter : PdfAdapter
    {
        public ReportControlPdfAdapter(ReportControl control) : base(control)
        {
        }

        public override void Render(PdfWriter pdfWriter, PdfExportOptions options)
        {
            WriteHyperlink(pdfWriter);
            WriteBookmark(pdfWriter);

            // A control without positive width and height produces no image.
            if (Size.Width > Single.Epsilon && Size.Height > Single.Epsilon)
            {
                Bitmap bmp;
                // With KeepOriginalImageResolutionAndQuality, the pixel size equals the control
                // size at 300 DPI. Otherwise both sides scale by ImageResolution/300; for example,
                // width 600 at ImageResolution 150 gives 300 pixels. Math.Max keeps each side at
                // least 1 pixel.
                if (options.KeepOriginalImageResolutionAndQuality)
                {
                    bmp = new Bitmap(Math.Max(1, (int)_control.Size.Width), Math.Max(1, (int)_control.Size.Height));
                    bmp.SetResolution(300, 300);
                }
                else
                {
                    bmp = new Bitmap(Math.Max(1, (int)(_control.Size.Width * options.ImageResolution / 300)),
                                     Math.Max(1, (int)(_control.Size.Height * options.ImageResolution / 300)));
                    bmp.SetResolution((float)(options.ImageResolution), (float)(options.ImageResolution));
                }

                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    // In Document units the control paints in its own bounds' coordinates whatever
                    // the bitmap resolution. A transparent fill clears the area first.
                    graphics.PageUnit = GraphicsUnit.Document;
                    graphics.FillRectangle(Brushes.Transparent, 0, 0, (float)(_control.Bounds).Width,
                                            (float)(_control.Bounds).Height);
                    _control.Paint(new PaintArguments(graphics, _control.Bounds));
                }

                iTextSharp.text.pdf.PdfContentByte cb = pdfWriter.Writer.DirectContent;
                iTextSharp.text.pdf.PdfDocument document = cb.PdfDocument;

                float x = Location.X;
                // Y is flipped against the page height because PDF coordinates run bottom-up, and
                // the image is stretched to the control's size.
                float y = document.PageSize.Height - Location.Y;
                float width = Size.Width;
                float height = Size.Height;
                iTextSharp.text.Image img = ConvertImage(bmp, options);
                img.ScaleAbsolute(width, height);

                PdfPTable table = new PdfPTable(1);
                table.TotalWidth = width;
                table.LockedWidth = true;

                PdfPCell cell = new PdfPCell(img);
                cell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                cell.FixedHeight = height;
                cell.UseAscender = true;
                cell.UseDescender = true;
                table.AddCell(cell);
                table.ElementComplete = true;
                cb.SaveState();
                table.WriteSelectedRows(0, 1, x, y, cb);
                cb.RestoreState();
            }
        }
    }
}
