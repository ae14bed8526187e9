namespace GarteTo.Reporting.Export.Pdf.Adapters
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using iTextSharp.text.pdf;
    using GarteTo.Framework.Drawing;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Export.Pdf;
    using PdfWriter = GarteTo.Reporting.Export.Pdf.Writer.PdfWriter;

    /// <summary>
    /// Writes one produced report control into the PDF page. Location and Size are the control's
    /// place in points, measured from the top left of the page.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class PdfAdapter : IDisposable
    {
        protected ReportControl _control;

        protected PdfAdapter(ReportControl control)
        {
            _control = control;
        }

        public PointF Location
        {
            get
            {
                return new PointF(
                    (float)Unit.Convert(_control.Location.X, Unit.InternalUnit, Unit.Point),
                    (float)Unit.Convert(_control.Location.Y, Unit.InternalUnit, Unit.Point));
            }
        }

        public SizeF Size
        {
            get
            {
                return new SizeF(
                    (float)Unit.Convert(_control.Size.Width, Unit.InternalUnit, Unit.Point),
                    (float)Unit.Convert(_control.Size.Height, Unit.InternalUnit, Unit.Point));
            }
        }

        public abstract void Render(PdfWriter pdfWriter, PdfExportOptions options);

        /// <summary>
        /// Makes the control's area a link to its hyperlink, when it has one.
        /// </summary>
        protected void WriteHyperlink(PdfWriter pdfWriter)
        {
            if (string.IsNullOrEmpty(_control.Hyperlink))
                return;
            PdfContentByte cb = pdfWriter.Writer.DirectContent;
            float top = cb.PdfDocument.PageSize.Height - Location.Y;
            cb.SetAction(new PdfAction(_control.Hyperlink), Location.X, top - Size.Height, Location.X + Size.Width, top);
        }

        /// <summary>
        /// Adds an outline entry pointing at the control, when it has a bookmark.
        /// </summary>
        protected void WriteBookmark(PdfWriter pdfWriter)
        {
            if (string.IsNullOrEmpty(_control.Bookmark))
                return;
            PdfContentByte cb = pdfWriter.Writer.DirectContent;
            float top = cb.PdfDocument.PageSize.Height - Location.Y;
            new PdfOutline(cb.RootOutline, new PdfDestination(PdfDestination.XYZ, Location.X, top, 0), _control.Bookmark);
        }

        /// <summary>
        /// The image for the PDF: PNG when the original resolution and quality are kept, else a
        /// JPEG of the options' quality.
        /// </summary>
        protected iTextSharp.text.Image ConvertImage(System.Drawing.Image image, PdfExportOptions options)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                if (options == null || options.KeepOriginalImageResolutionAndQuality || options.ImageQuality >= 100)
                    image.Save(stream, ImageFormat.Png);
                else
                {
                    ImageCodecInfo jpeg = null;
                    foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                    {
                        if (codec.FormatID == ImageFormat.Jpeg.Guid)
                            jpeg = codec;
                    }
                    EncoderParameters parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)options.ImageQuality);
                    image.Save(stream, jpeg, parameters);
                }
                return iTextSharp.text.Image.GetInstance(stream.ToArray());
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
