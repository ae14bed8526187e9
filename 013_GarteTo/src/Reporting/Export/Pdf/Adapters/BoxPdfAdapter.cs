namespace GarteTo.Reporting.Export.Pdf.Adapters
{
    using System;
    using System.Drawing;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using GarteTo.Framework.Drawing;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Export.Pdf;
    using PdfWriter = GarteTo.Reporting.Export.Pdf.Writer.PdfWriter;

    /// <summary>
    /// Writes a box: its background, its content and its border lines. Content a subclass does
    /// not write itself is painted into an image.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BoxPdfAdapter : PdfAdapter
    {
        public BoxPdfAdapter(ReportControl control) : base(control)
        {
        }

        public override void Render(PdfWriter pdfWriter, PdfExportOptions options)
        {
            WriteHyperlink(pdfWriter);
            WriteBookmark(pdfWriter);
            Box box = _control as Box;
            PdfContentByte cb = pdfWriter.Writer.DirectContent;
            float top = cb.PdfDocument.PageSize.Height - Location.Y;
            if (box != null && box.Fill != null)
                DrawFill(cb, Location.X, top, Size.Width, Size.Height, box.Fill);
            RenderContent(pdfWriter, options);
            if (box != null && box.Border != null)
                DrawBorder(cb, Location.X, top, Size.Width, Size.Height, box.Border);
        }

        /// <summary>
        /// Fills the rectangle whose top left corner is (x, y) in PDF coordinates with the fill's
        /// color; gradients and patterns give their replacement color.
        /// </summary>
        protected void DrawFill(PdfContentByte cb, float x, float y, float width, float height, Fill fill)
        {
            System.Drawing.Color color = fill.GetReplaceColor();
            if (color.A == 0)
                return;
            cb.SaveState();
            cb.SetColorFill(new BaseColor(color.R, color.G, color.B));
            cb.Rectangle(x, y - height, width, height);
            cb.Fill();
            cb.RestoreState();
        }

        protected void DrawBorder(PdfContentByte cb, float x, float y, float width, float height, Border border)
        {
            DrawLine(cb, border.TopLine, x, y, x + width, y);
            DrawLine(cb, border.BottomLine, x, y - height, x + width, y - height);
            DrawLine(cb, border.LeftLine, x, y, x, y - height);
            DrawLine(cb, border.RightLine, x + width, y, x + width, y - height);
        }

        private static void DrawLine(PdfContentByte cb, BorderLine line, float x1, float y1, float x2, float y2)
        {
            if (line.Style == LineStyle.None || line.Width <= 0 || line.Color.A == 0)
                return;
            cb.SaveState();
            cb.SetColorStroke(new BaseColor(line.Color.R, line.Color.G, line.Color.B));
            SetLineStyle(cb, line.Style, (float)line.Width);
            cb.MoveTo(x1, y1);
            cb.LineTo(x2, y2);
            cb.Stroke();
            cb.RestoreState();
        }

        /// <summary>
        /// Sets the line width and the dash pattern of a line style; the pattern scales with the
        /// width.
        /// </summary>
        protected static void SetLineStyle(PdfContentByte cb, LineStyle style, float width)
        {
            cb.SetLineWidth(width);
            switch (style)
            {
                case LineStyle.Dash:
                    cb.SetLineDash(new float[] { 3 * width, 2 * width }, 0);
                    break;
                case LineStyle.Dot:
                    cb.SetLineDash(new float[] { width, width }, 0);
                    break;
                case LineStyle.DashDot:
                    cb.SetLineDash(new float[] { 3 * width, width, width, width }, 0);
                    break;
                case LineStyle.DashDotDot:
                    cb.SetLineDash(new float[] { 3 * width, width, width, width, width, width }, 0);
                    break;
                default:
                    cb.SetLineDash(0);
                    break;
            }
        }

        /// <summary>
        /// Writes the content of the box. By default the control paints itself into an image of
        /// its size that is placed over the background.
        /// </summary>
        public virtual void RenderContent(PdfWriter pdfWriter, PdfExportOptions options)
        {
            if (Size.Width <= Single.Epsilon || Size.Height <= Single.Epsilon)
                return;
            int resolution = options.KeepOriginalImageResolutionAndQuality ? 300 : options.ImageResolution;
            using (Bitmap bmp = new Bitmap(Math.Max(1, (int)(_control.Size.Width * resolution / 300)), Math.Max(1, (int)(_control.Size.Height * resolution / 300))))
            {
                bmp.SetResolution(resolution, resolution);
                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    graphics.PageUnit = GraphicsUnit.Document;
                    _control.Paint(new PaintArguments(graphics, _control.Bounds));
                }
                PdfContentByte cb = pdfWriter.Writer.DirectContent;
                iTextSharp.text.Image img = ConvertImage(bmp, options);
                img.ScaleAbsolute(Size.Width, Size.Height);
                img.SetAbsolutePosition(Location.X, cb.PdfDocument.PageSize.Height - Location.Y - Size.Height);
                cb.AddImage(img);
            }
        }
    }

    /// <summary>
    /// Writes a text box as PDF text in the box's font, color and alignment, so the text stays
    /// searchable. A rotated text box is written as an image.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TextBoxPdfAdapter : BoxPdfAdapter
    {
        public TextBoxPdfAdapter(ReportControl control) : base(control)
        {
        }

        public override void RenderContent(PdfWriter pdfWriter, PdfExportOptions options)
        {
            GarteTo.Reporting.DOM.TextBox textBox = (GarteTo.Reporting.DOM.TextBox)_control;
            if (textBox.Angle != 0)
            {
                base.RenderContent(pdfWriter, options);
                return;
            }
            string text = textBox.Text;
            if (string.IsNullOrEmpty(text))
                return;
            PdfContentByte cb = pdfWriter.Writer.DirectContent;
            float pageHeight = cb.PdfDocument.PageSize.Height;
            VectorRectangle content = textBox.ContentRectangle.ConvertUnits(Unit.InternalUnit, Unit.Point);
            float left = Location.X + (float)content.Left;
            float right = left + (float)content.Width;
            float top = pageHeight - Location.Y - (float)content.Top;
            float bottom = top - (float)content.Height;

            System.Drawing.Font gdiFont = textBox.Font.GetFont();
            System.Drawing.Color color = textBox.TextFill != null ? textBox.TextFill.GetReplaceColor() : System.Drawing.Color.Black;
            FontUtilities fonts = new FontUtilities(options, pdfWriter.FontFactory);
            Phrase phrase = fonts.GetPhrases(text, gdiFont, new BaseColor(color.R, color.G, color.B));
            float leading = gdiFont.SizeInPoints * 1.2f;

            int alignment = Element.ALIGN_LEFT;
            switch (textBox.TextAlign)
            {
                case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
                    alignment = Element.ALIGN_CENTER; break;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    alignment = Element.ALIGN_RIGHT; break;
            }

            // A first pass without output measures the text, so it can be moved down for the
            // middle and bottom alignments.
            ColumnText measure = new ColumnText(cb);
            measure.SetSimpleColumn(new Phrase(phrase), left, bottom - 10000, right, top, leading, alignment);
            measure.Go(true);
            float textHeight = top - measure.YLine;
            float shift = 0;
            switch (textBox.TextAlign)
            {
                case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight:
                    shift = Math.Max(0, ((top - bottom) - textHeight) / 2); break;
                case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
                    shift = Math.Max(0, (top - bottom) - textHeight); break;
            }

            ColumnText column = new ColumnText(cb);
            // Text that does not fit is clipped at the bottom of the box, as on the page.
            column.SetSimpleColumn(phrase, left, Math.Min(bottom, top - shift - leading), right, top - shift, leading, alignment);
            column.Go();
        }
    }

    /// <summary>
    /// Writes a picture's image at the place and size its size mode gives it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PicturePdfAdapter : BoxPdfAdapter
    {
        public PicturePdfAdapter(ReportControl control) : base(control)
        {
        }

        public override void RenderContent(PdfWriter pdfWriter, PdfExportOptions options)
        {
            Picture picture = (Picture)_control;
            if (picture.Image == null)
                return;
            if (picture.Angle != 0)
            {
                base.RenderContent(pdfWriter, options);
                return;
            }
            RectangleF rect = picture.GetImageRectangle((RectangleF)picture.ContentRectangle);
            VectorRectangle points = new VectorRectangle(rect).ConvertUnits(Unit.InternalUnit, Unit.Point);
            if (points.Width <= 0 || points.Height <= 0)
                return;
            PdfContentByte cb = pdfWriter.Writer.DirectContent;
            iTextSharp.text.Image img = ConvertImage(picture.Image, options);
            img.ScaleAbsolute((float)points.Width, (float)points.Height);
            img.SetAbsolutePosition(Location.X + (float)points.X, cb.PdfDocument.PageSize.Height - Location.Y - (float)points.Y - (float)points.Height);
            cb.AddImage(img);
        }
    }
}
