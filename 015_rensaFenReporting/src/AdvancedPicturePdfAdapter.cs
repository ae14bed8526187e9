/*
 * Draws an AdvancedPicture's image into a PDF page using iTextSharp. The image position and size
 * are converted from internal units to points, and the y coordinate is flipped, because PDF
 * measures from the bottom of the page. The image is scaled to the target size and placed in a
 * borderless one-cell table of fixed width and height, which is written at that absolute position.
 * Nothing is drawn when the control reports no image.
 */
using GarteTo.Reporting.Export.Pdf.Adapters;
using GarteTo.Reporting.DOM;
using System.Drawing;
using GarteTo.Reporting.Export.Pdf.Writer;
using GarteTo.Reporting.Export.Pdf;
using GarteTo.Framework.Drawing;
using iTextSharp.text.pdf;
using iTextSharp.text;
using PdfWriter = GarteTo.Reporting.Export.Pdf.Writer.PdfWriter;

namespace rensaFen.Reporting
{
    public class AdvancedPicturePdfAdapter : BoxPdfAdapter
    {
        public AdvancedPicturePdfAdapter(ReportControl control)
            : base(control)
        { }

        public override void RenderContent(PdfWriter pdfWriter, PdfExportOptions options)
        {
            AdvancedPicture _ctrl = _control as AdvancedPicture;


            if (_ctrl.ImageAvailable)
            {
                Vector offset;
                Vector size;
                // In Zoom mode the image starts at the content rectangle's corner; in other modes
                // the control computes the position.
                if (_ctrl.SizeMode == PictureSizeMode.Zoom)
                {
                    offset = _ctrl.ContentRectangle.Location;
                    size = _ctrl.GetImageSize();
                }
                else
                {
                    offset = _ctrl.GetImagePosition();
                    size = _ctrl.GetImageSize();
                }
                size = size.ConvertUnits(Unit.InternalUnit, Unit.Point);
                offset = offset.ConvertUnits(Unit.InternalUnit, Unit.Point);

                PdfContentByte cb = pdfWriter.Writer.DirectContent;
                PdfDocument document = cb.PdfDocument;

                float ax = this.Location.X + (float)offset.X;
                // PDF y grows upward, so the top edge is the page height minus the control's y and
                // the image offset: for a page height of 842, y = 100 and offset 10, ay = 732.
                float ay = document.PageSize.Height - this.Location.Y - (float)offset.Y;
                
                float width = (float)size.Width;
                float height = (float)size.Height;

                iTextSharp.text.Image img = this.ConvertImage(_ctrl.Image, options);
                img.ScaleAbsolute(width, height);

                // A single column locked to the image width, with a cell of fixed height, keeps
                // the table exactly the size of the scaled image.
                PdfPTable table = new PdfPTable(1);
                table.TotalWidth = width;
                table.LockedWidth = true;

                PdfPCell cell = new PdfPCell(img);
                cell.Border = 0;
                cell.FixedHeight = height;
                cell.UseAscender = true;
                cell.UseDescender = true;
                table.AddCell(cell);
                table.ElementComplete = true;

                cb.SaveState();
                // Writes row 0 with its top-left corner at (ax, ay); saving and restoring the
                // state keeps these drawing changes from affecting later content.
                table.WriteSelectedRows(0, 1, ax, ay, cb);
                cb.RestoreState();
            }
        }
    }
}
