/*
 * Exports an AdvancedText control to PDF as real text rather than as an image. RenderContent sizes
 * the text area and passes a PdfFormattedTextBuilder to FormattedText.Build, which reports
 * paragraphs, text runs and line ends through the builder's callbacks. The builder gathers each
 * finished paragraph into one PdfPCell that lives for the whole build. EndBuild then puts that
 * cell in a one-column table, fits it to the control's height and writes it at the control's
 * position inside a clipping rectangle. NewParagraph must be called before OutText, NewLine or
 * EndParagraph, because all of them use the current paragraph, which starts out null.
 */
namespace GarteTo.Reporting.Export.Pdf.Adapters
{
    using System;
    using System.Drawing;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Text;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Export.Pdf;
    using GarteTo.Reporting.Export.Pdf.Writer;
    using PdfWriter = GarteTo.Reporting.Export.Pdf.Writer.PdfWriter;

    [System.Runtime.InteropServices.ComVisible(true)]
    public class AdvancedTextPdfAdapter : BoxPdfAdapter
    {
        public AdvancedTextPdfAdapter(ReportControl control)
            : base(control)
        {
        }

        public override void RenderContent(PdfWriter writer, PdfExportOptions options)
        {
            // Only AdvancedText controls produce output; for any other control type this method
            // does nothing.
            AdvancedText control = _control as AdvancedText;
            if (control != null)
            {
                FormattedText formattedText = control.GetFormattedText();

                VectorRectangle textRect = VectorRectangle.Empty;
                // The layout rectangle leaves out the margins. For angles that are not a multiple
                // of 180 it also swaps the axes, so the text wraps along the rotated side. For
                // example, a 200 by 50 control at Angle 90 with no margins gets a 50 by 200 text
                // rectangle.
                if (control.Angle % 180 == 0)
                {
                    textRect = new VectorRectangle(0, 0, control.Size.Width - control.Margins.Left - control.Margins.Right, control.Size.Height - control.Margins.Bottom - control.Margins.Top);
                }
                else
                {
                    textRect = new VectorRectangle(0, 0, control.Size.Height - control.Margins.Bottom - control.Margins.Top, control.Size.Width - control.Margins.Left - control.Margins.Right);
                }

                PdfFormattedTextBuilder builder = new PdfFormattedTextBuilder(writer, control, options);

                // The builder is the only place the result goes; nothing is drawn in this method
                // directly.
                formattedText.Build(builder, textRect);
            }
        }

        /// <summary>
        /// Turns FormattedText callbacks into iTextSharp paragraphs inside a single cell. The
        /// fields _isFirstLine and _prevLineIsBreak carry state between NewLine calls and decide
        /// whether a line end becomes a hard newline.
        /// </summary>
        private class PdfFormattedTextBuilder : IFormattedTextBuilder
        {
            private AdvancedText _control;
            /// <summary>
            /// This one cell collects every kept paragraph of the build; EndBuild is what places it
            /// on the page.
            /// </summary>
            private PdfPCell _cell = new PdfPCell();
            private iTextSharp.text.pdf.PdfWriter _writer;
            private iTextSharp.text.Paragraph _curParagraph;
            private PdfContentByte _contentByte;
            private iTextSharp.text.pdf.PdfDocument _document;
            private FontUtilities _fontUtilities;
            /// <summary>
            /// Set by StartParagraph and cleared by the first NewLine of that paragraph.
            /// </summary>
            private bool _isFirstLine;
            /// <summary>
            /// True after a NewLine for a break line. Only the four-argument OutText clears it.
            /// </summary>
            private bool _prevLineIsBreak;

            /// <summary>
            /// Gets the underlying iTextSharp writer, its direct content and its document from the
            /// wrapper. It then clears the font cache of a new FontUtilities before any text
            /// arrives.
            /// </summary>
            public PdfFormattedTextBuilder(PdfWriter pdfWriter, AdvancedText control, PdfExportOptions options)
            {
                this._writer = pdfWriter.Writer;
                this._contentByte = _writer.DirectContent;
                this._document = _contentByte.PdfDocument;
                this._control = control;
                _fontUtilities = new FontUtilities(options, pdfWriter.FontFactory);
                _fontUtilities.ClearFontCache();
            }

            /// <summary>
            /// Only this overload resets _prevLineIsBreak. Text written through the overload that
            /// takes a StringFormat leaves the break state as it was.
            /// </summary>
            public void OutText(string text, TextStyle style, TextMetric metric, double shift)
            {
                OutText(text, style, metric, shift, null);
                _prevLineIsBreak = false;
            }

            /// <summary>
            /// The format argument is not used. The text becomes phrases in the style's font and
            /// colour, appended to the current paragraph.
            /// </summary>
            public void OutText(string text, TextStyle style, TextMetric metric, double shift, StringFormat format)
            {
                System.Drawing.Font font;
                // Underline is applied by building a new GDI+ font that adds the Underline flag to
                // the style font's own flags, so FontUtilities receives underline as part of the
                // font.
                if (style.Underline == FontStyleMode.On)
                {
                    System.Drawing.FontStyle fStyle = style.Font.GetFont().Style;
                    fStyle = fStyle | System.Drawing.FontStyle.Underline;
                    font = new System.Drawing.Font(style.Font.GetFont(), fStyle);
                }
                else
                {
                    font = style.Font.GetFont();
                }

                _curParagraph.Add(_fontUtilities.GetPhrases(text, font, new iTextSharp.text.BaseColor(style.TextColor.ToArgb())));
            }

            public void OutLine(System.Drawing.Color color, double width, double startX, double endX, double y)
            {

            }

            /// <summary>
            /// Starts a fresh paragraph and replaces the previous one. The old paragraph survives
            /// only if EndParagraph already added it to the cell.
            /// </summary>
            public void NewParagraph(ParagraphStyle style)
            {
                _curParagraph = new iTextSharp.text.Paragraph();
                // Leading is 0 fixed plus 1.15 times the font size. EndBuild may later shrink this
                // multiplied leading so the text fits the control's height.
                _curParagraph.SetLeading(0f, 1.15f);
                // Alignment values not listed here keep the iTextSharp default.
                switch (style.Alignment)
                {
                    case ParagraphAlignment.Center:
                        _curParagraph.Alignment = Element.ALIGN_CENTER;
                        break;
                    case ParagraphAlignment.Justify:
                        _curParagraph.Alignment = Element.ALIGN_JUSTIFIED;
                        break;
                    case ParagraphAlignment.Left:
                        _curParagraph.Alignment = Element.ALIGN_LEFT;
                        break;
                    case ParagraphAlignment.Right:
                        _curParagraph.Alignment = Element.ALIGN_RIGHT;
                        break;
                }
            }

            /// <summary>
            /// Line ends become characters appended to the paragraph's last element. That element
            /// is cast to Chunk, so it must be one.
            /// </summary>
            public void NewLine(Vector startPoint, TextMetric lineMetric)
            {
                // A hard newline is written for a break line, or for the first line of a paragraph
                // that follows a break line. If the paragraph is still empty, a newline chunk in
                // the control's font, coloured black, is added instead. Any other line end appends
                // a newline, or ten spaces in a justified paragraph, and appends nothing if the
                // paragraph is empty.
                if (lineMetric.IsBreak || (_prevLineIsBreak && _isFirstLine))
                {
                    if (_curParagraph.Count > 0)
                        ((Chunk)(_curParagraph[_curParagraph.Count - 1])).Append("\n");
                    else
                        _curParagraph.Add(new Chunk('\n', _fontUtilities.GetFont(_control.Font.FamilyName,
                            (float)_control.Font.Size, _control.Font.GetFont().Style, new iTextSharp.text.BaseColor(0, 0, 0))));
                    // Records whether this line was a break, so the first line of the next
                    // paragraph can repeat the newline.
                    _prevLineIsBreak = lineMetric.IsBreak;
                }
                else
                    if (_curParagraph.Count > 0)
                        if (_curParagraph.Alignment != Element.ALIGN_JUSTIFIED)
                            ((Chunk)(_curParagraph[_curParagraph.Count - 1])).Append("\n");
                        else
                            ((Chunk)(_curParagraph[_curParagraph.Count - 1])).Append("          ");
                // Every NewLine call, break or not, ends the paragraph's first line.
                _isFirstLine = false;
            }

            /// <summary>
            /// Measures with GDI+ on a temporary 100 by 100 bitmap at 96 DPI in Document units,
            /// delegating to GDIPlusFormattedTextBuilder. Line breaking therefore follows GDI+
            /// metrics, while the final layout is done by iTextSharp.
            /// </summary>
            public TextMetric GetTextMetric(string text, TextStyle style)
            {
                using (Bitmap bmp = new Bitmap(100, 100))
                {
                    bmp.SetResolution(96, 96);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.PageUnit = GraphicsUnit.Document;
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

                        GDIPlusFormattedTextBuilder gdiBuilder = new GDIPlusFormattedTextBuilder(g);
                        return gdiBuilder.GetTextMetric(text, style);
                    }
                }
            }

            public void StartParagraph()
            {
                _isFirstLine = true;
            }

            /// <summary>
            /// Adds the paragraph to the cell unless it is empty or holds only a single chunk whose
            /// content is one newline. The paragraph stays current until the next NewParagraph.
            /// </summary>
            public void EndParagraph()
            {
                if (_curParagraph.Count > 0)
                {
                    if (!(_curParagraph.Count == 1 && String.Compare(((Chunk)(_curParagraph[0])).Content, "\n") == 0))
                        _cell.AddElement(_curParagraph);
                }
            }

            public void StartBuild()
            {

            }

            public void EndBuild()
            {
                // Location and size are converted from internal units to points. Y is flipped
                // against the page height because PDF coordinates grow upward from the bottom
                // edge, while the control's Y is measured from the top.
                Vector _pdfLocation = _control.Location;
                float X = (float)GarteTo.Framework.Drawing.Unit.Convert(_pdfLocation.X, GarteTo.Framework.Drawing.Unit.InternalUnit, GarteTo.Framework.Drawing.Unit.Point);
                float y = _document.PageSize.Height - (float)GarteTo.Framework.Drawing.Unit.Convert(_pdfLocation.Y, GarteTo.Framework.Drawing.Unit.InternalUnit,
                    GarteTo.Framework.Drawing.Unit.Point);

                Vector _pdfSize = _control.Size;
                float width = (float)GarteTo.Framework.Drawing.Unit.Convert(_pdfSize.Width, GarteTo.Framework.Drawing.Unit.InternalUnit,
                    GarteTo.Framework.Drawing.Unit.Point);
                Vector _pdfSize1 = _control.Size;
                float height = (float)GarteTo.Framework.Drawing.Unit.Convert(_pdfSize1.Height, GarteTo.Framework.Drawing.Unit.InternalUnit,
                    GarteTo.Framework.Drawing.Unit.Point);

                iTextSharp.text.pdf.PdfPTable _table = new iTextSharp.text.pdf.PdfPTable(1);
                // Width is clamped to at least float.Epsilon, so the table width is never zero or
                // negative.
                _table.TotalWidth = width > float.Epsilon ? width : float.Epsilon;
                _table.LockedWidth = true;

                _cell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                if (_control.RightToLeft)
                    _cell.RunDirection = iTextSharp.text.pdf.PdfWriter.RUN_DIRECTION_RTL;
                else
                    _cell.RunDirection = iTextSharp.text.pdf.PdfWriter.RUN_DIRECTION_LTR;
                _cell.UseAscender = true;
                _cell.UseDescender = true;
                // The cell rotates opposite to the control's angle, which matches the axis swap
                // made in RenderContent.
                _cell.Rotation = -_control.Angle;
                // Base padding is 1 point, or 2 on the right, and the converted margins are added
                // on top of it.
                _cell.Padding = 1f;
                _cell.PaddingRight = 2f;

                Margins margins = _control.Margins;
                if (!margins.IsEmpty)
                {
                    _cell.PaddingLeft = _cell.PaddingLeft + (float)GarteTo.Framework.Drawing.Unit.Convert(margins.Left, GarteTo.Framework.Drawing.Unit.InternalUnit,
                        GarteTo.Framework.Drawing.Unit.Point);
                    _cell.PaddingRight = _cell.PaddingRight + (float)GarteTo.Framework.Drawing.Unit.Convert(margins.Right, GarteTo.Framework.Drawing.Unit.InternalUnit,
                        GarteTo.Framework.Drawing.Unit.Point);
                    _cell.PaddingTop = _cell.PaddingTop + (float)GarteTo.Framework.Drawing.Unit.Convert(margins.Top, GarteTo.Framework.Drawing.Unit.InternalUnit,
                        GarteTo.Framework.Drawing.Unit.Point);
                    _cell.PaddingBottom = _cell.PaddingBottom + (float)GarteTo.Framework.Drawing.Unit.Convert(margins.Bottom, GarteTo.Framework.Drawing.Unit.InternalUnit,
                        GarteTo.Framework.Drawing.Unit.Point);
                }

                // Only the vertical part of TextAlign is used here; horizontal alignment comes
                // from each paragraph.
                switch (_control.TextAlign)
                {
                    case System.Drawing.ContentAlignment.BottomCenter:
                    case System.Drawing.ContentAlignment.BottomLeft:
                    case System.Drawing.ContentAlignment.BottomRight:
                        _cell.VerticalAlignment = iTextSharp.text.Element.ALIGN_BOTTOM;
                        break;
                    case System.Drawing.ContentAlignment.MiddleCenter:
                    case System.Drawing.ContentAlignment.MiddleLeft:
                    case System.Drawing.ContentAlignment.MiddleRight:
                        _cell.VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE;
                        break;
                    case System.Drawing.ContentAlignment.TopCenter:
                    case System.Drawing.ContentAlignment.TopLeft:
                    case System.Drawing.ContentAlignment.TopRight:
                        _cell.VerticalAlignment = iTextSharp.text.Element.ALIGN_TOP;
                        break;
                    default:
                        break;
                }

                // A copy of the table first measures the cell's natural height. If that is taller
                // than the control, each paragraph's multiplied leading is scaled by the control
                // height over the measured height. For example, 1.15 becomes 0.575 for a 50-point
                // control whose text needs 100 points. Otherwise the cell is fixed to the
                // control's height, so vertical alignment works within the full box.
                iTextSharp.text.pdf.PdfPTable checkTable = new iTextSharp.text.pdf.PdfPTable(_table);
                checkTable.AddCell(_cell);
                checkTable.ElementComplete = true;
                if (checkTable.TotalHeight > height && _cell.CompositeElements != null)
                {
                    foreach (object element in _cell.CompositeElements)
                    {
                        if (element is iTextSharp.text.Paragraph)
                            (element as iTextSharp.text.Paragraph).MultipliedLeading *= height / checkTable.TotalHeight;
                    }
                }
                else
                    _cell.FixedHeight = height;

                // The same cell, now adjusted, goes into the real table.
                _table.AddCell(_cell);
                _table.ElementComplete = true;
                // The clip runs from y minus height plus 1 up to y and keeps drawing inside the
                // control's area. NewPath ends the clip path without painting it, and RestoreState
                // removes the clip afterwards.
                _contentByte.SaveState();
                _contentByte.Rectangle(X, y - height + 1, width, height);
                _contentByte.Clip();
                _contentByte.NewPath();
                // Writes only the first row, the single cell, with its top-left corner at X, y.
                _table.WriteSelectedRows(0, 1, X, y, _contentByte);
                _contentByte.RestoreState();
            }
        }
    }
}
