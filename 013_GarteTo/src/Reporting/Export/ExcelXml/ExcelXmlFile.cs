/*
 * Lays report content out on one worksheet grid and writes it as Excel 2003 XML. Each added
 * rectangle contributes its rounded left and right X and top and bottom Y to two sorted lists;
 * consecutive values become column and row boundaries, and pages are stacked by offsetting Y with
 * the heights of earlier pages. Calls must come in order: AddRect and EndPage for every page, then
 * EndMatrix, then GetRange, the indexer and CreateCellStyle with EndPage per page again, then
 * Save. Styles are deduplicated by value, and cells reference them by list position as s0, s1 and
 * so on.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;

using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using System.Collections.Generic;

namespace GarteTo.Reporting.Export.ExcelXml
{

	/// <summary>
    /// Implementation of Microsoft Excel file format in xml
    /// </summary>
    [ComVisible(true)]
    public class ExcelXmlFile
	{
        /// <summary>
        /// Scale value.
        /// </summary>
	    private const int DefaultScale = 94;

        /// <summary>
        /// Current Y.
        /// </summary>
        private double currentY;

        /// <summary>
        /// Worksheet.
        /// </summary>
        private Cell[,] sheet;

        /// <summary>
        /// Is countBreaks.
        /// </summary>
	    private bool countBreaks;

        /// <summary>
        /// Sheet title.
        /// </summary>
	    private string title = string.Empty;

        /// <summary>
        /// Styles.
        /// </summary>
	    private ArrayList styles = new ArrayList();

        /// <summary>
        /// XX sorted list.
        /// </summary>
	    private SortedList xx = new SortedList();

        /// <summary>
        /// YY sorted list.
        /// </summary>
        private SortedList yy = new SortedList();

        /// <summary>
        /// PageBreaks collection.
        /// </summary>
        private List<int> pageBreaks = new List<int>();


        /// <summary>
        /// Creates an instance of ExcelXmlFile class.
        /// </summary>
        /// <param name="title">Sheet title.</param>
        public ExcelXmlFile(string title)
        {
            // Strips the characters Excel rejects in sheet names, so "Q1: Sales/Costs" becomes "Q1
            // SalesCosts". A null title throws here.
            this.title = string.Join("", title.Split(new char[] {':', '\\', '/', '?', '*', '[', ']', '\n', '\r'}));
            // Excel limits sheet names to 31 characters.
            if (this.title.Length > 31)
                this.title = this.title.Substring(0, 31);
            // A title that is empty or only whitespace after stripping falls back to a fixed name.
            if (this.title.Trim() == string.Empty)
            {
                this.title = "sheet1";
            }
		}

        /// <summary>
        /// Convert PDF coordinates to Excel XML.
        /// </summary>
        /// <param name="rect">Rectangle <see cref="RectangleF"/> in PDF coordinates.</param>
        /// <returns>Rectangle in Excel XML coordinates.</returns>
        public Rectangle GetRange(RectangleF rect)
        {
            int x1 = this.xx.IndexOfValue(Round(rect.Left));
            int y1 = this.yy.IndexOfValue(Round(rect.Top + this.currentY));
            int x2 = this.xx.IndexOfValue(Round(rect.Right));
            int y2 = this.yy.IndexOfValue(Round(rect.Bottom + this.currentY));
            // Width and height are counts of columns and rows; the text adapter stores each minus
            // one as a merge span and uses IsEmpty to skip the all-zero range.
            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Returns Excel style name for line style from value of <see cref="LineStyle"/> enumeration.
        /// </summary>
        /// <param name="lineStyle">Line style <see cref="LineStyle"/> enumeration.</param>
        /// <returns>Line style.</returns>
        private string GetLineStyle(GarteTo.Framework.Drawing.LineStyle lineStyle)
		{
            // Maps to SpreadsheetML border line style names; any style not listed yields an empty
            // string.
            switch (lineStyle)
            {
                case LineStyle.None:
                    return "None";
                case LineStyle.Solid:
                    return "Continuous";
                case LineStyle.Dash:
                    return "Dash";
                case LineStyle.DashDot:
                    return "DashDot";
                case LineStyle.DashDotDot:
                    return "DashDotDot";
                case LineStyle.Dot:
                    return "Dot";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Получить строковое цветовое описание цвета из структуры <see cref="Color"/>.
        /// </summary>
        /// <param name="color">Цвет в виде структуры <see cref="Color"/>.</param>
        /// <returns>Код цвета в формате #RRGGBB.</returns>
        private string GetColor(Color color)
        {
            // Alpha is dropped, and each channel becomes upper-case hex padded to two digits. For
            // example, R 10, G 200, B 255 gives #0AC8FF.
            string sColor = "#" + color.R.ToString("X").PadLeft(2, '0') + color.G.ToString("X").PadLeft(2, '0') + color.B.ToString("X").PadLeft(2, '0');
            return sColor;
        }

        /// <summary>
        /// Получить значение выравнивания по вертикали из значения перечисления <see cref="ContentAlignment"/>.
        /// </summary>
        /// <param name="textAlign">Выравнивание текста из перечисления <see cref="ContentAlignment"/>.</param>
        /// <returns>Значение выравнивания по вертикали.</returns>
        private string GetVAlign(ContentAlignment textAlign)
        {
            // Only the nine single ContentAlignment values match here and in GetHAlign; any other
            // value, such as a combination of flags, yields an empty string.
            switch (textAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return "Top";
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return "Center";
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return "Bottom";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Получить значение выравнивания по горизонтали из значения перечисления <see cref="ContentAlignment"/>.
        /// </summary>
        /// <param name="textAlign">Выравнивание текста из перечисления <see cref="ContentAlignment"/>.</param>
        /// <returns>Значение выравнивания по горизонтали.</returns>
        private string GetHAlign(ContentAlignment textAlign)
        {
            switch (textAlign)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    return "Center";
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    return "Left";
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return "Right";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Write header.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        private void WriteHeader(XmlTextWriter writer)
        {
            // Opens the root Workbook element, which stays open until Save calls
            // WriteFullEndElement. The o, x, ss and html prefixes declared here are the ones that
            // later WriteAttributeString calls with a null namespace resolve against.
            writer.WriteStartElement("Workbook");
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns", "o", null, "urn:schemas-microsoft-com:office:office");
            writer.WriteAttributeString("xmlns", "x", null, "urn:schemas-microsoft-com:office:excel");
            writer.WriteAttributeString("xmlns", "ss", null, "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns", "html", null, "http://www.w3.org/TR/REC-html40");
        }

        /// <summary>
        /// Writes document properties.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        private void WriteDocumentProperties(XmlTextWriter writer)
        {
            // Redeclares the default namespace, so DocumentProperties and its children sit in the
            // office namespace rather than the spreadsheet one.
            writer.WriteStartElement("DocumentProperties");
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:office");
            writer.WriteElementString("Author", "Report Sharp-Shooter");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes Excel Workbook.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        private void WriteExcelWorkbook(XmlTextWriter writer)
        {
            // Puts the window position and protection flags in the excel namespace, again by
            // redeclaring the default namespace.
            writer.WriteStartElement("ExcelWorkbook");
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
            writer.WriteElementString("WindowTopX", "0");
            writer.WriteElementString("WindowTopY", "0");
            writer.WriteElementString("ProtectStructure", "False");
            writer.WriteElementString("ProtectWindows", "False");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes alignment.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        /// <param name="textAlign">Выравнивание из перечисления <see cref="ContentAlignment"/>.</param>
        /// <param name="angle">Angle.</param>
        private void WriteAlignment(XmlTextWriter writer, ContentAlignment textAlign, int angle)
        {
            // WrapText is always set. Only angles 90 and 270 rotate, with 270 written as -90; any
            // other angle writes no Rotate attribute.
            writer.WriteStartElement("Alignment");
            writer.WriteAttributeString("ss", "Horizontal", null, GetHAlign(textAlign));
            writer.WriteAttributeString("ss", "Vertical", null, GetVAlign(textAlign));
            writer.WriteAttributeString("ss", "WrapText", null, "1");
            if (angle == 90)
            {
                writer.WriteAttributeString("ss", "Rotate", null, "90");
            }
            if (angle == 270)
            {
                writer.WriteAttributeString("ss", "Rotate", null, "-90");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes font.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        /// <param name="descriptor">Font descriptor</param>
        /// <param name="color">Text color.</param>
        private void WriteFont(XmlTextWriter writer, FontDescriptor descriptor, Color color)
        {
            writer.WriteStartElement("Font");
            writer.WriteAttributeString("ss", "FontName", null, descriptor.FamilyName);
            // The charset comes from a GDI font built from the descriptor, which is disposed right
            // after it is read.
            using (Font font = descriptor.GetFont())
            {
                writer.WriteAttributeString("x", "CharSet", null, font.GdiCharSet.ToString());
            }
            // Invariant culture keeps the point as the decimal separator, so a size is written as
            // 10.5 and never 10,5.
            writer.WriteAttributeString("ss", "Size", null, descriptor.Size.ToString(CultureInfo.InvariantCulture));
            // Each style flag is written only when it is explicitly On; any other mode leaves the
            // attribute out.
            if (descriptor.Bold == FontStyleMode.On)
            {
                writer.WriteAttributeString("ss", "Bold", null, "1");
            }
            if (descriptor.Italic == FontStyleMode.On)
            {
                writer.WriteAttributeString("ss", "Italic", null, "1");
            }
            if (descriptor.Underline == FontStyleMode.On)
            {
                writer.WriteAttributeString("ss", "Underline", null, "Single");
            }
            if (descriptor.Strikeout == FontStyleMode.On)
            {
                writer.WriteAttributeString("ss", "StrikeThrough", null, "1");
            }
            // A fully transparent text color omits the Color attribute.
            if (color.A != 0)
            {
                writer.WriteAttributeString("ss", "Color", null, this.GetColor(color));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes border.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        /// <param name="borderLine"><see cref="BorderLine"/></param>
        /// <param name="position">Border position.</param>
        private void WriteBorder(XmlTextWriter writer, BorderLine borderLine, string position)
        {
            // A line with style None produces no Border element. Weight is at least 1, so a width
            // of 0.5 is written as 1.
            if (borderLine.Style != LineStyle.None)
            {
                writer.WriteStartElement("Border");
                writer.WriteAttributeString("ss", "Position", null, position);
                writer.WriteAttributeString("ss", "LineStyle", null, this.GetLineStyle(borderLine.Style));
                writer.WriteAttributeString("ss", "Weight", null, Math.Max(borderLine.Width, 1d).ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("ss", "Color", null, this.GetColor(borderLine.Color));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes border.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        /// <param name="border"><see cref="Border"/></param>
        private void WriteBorders(XmlTextWriter writer, Border border)
        {
            // A null border writes nothing, not even an empty Borders element.
            if (border != null)
            {
                writer.WriteStartElement("Borders");
                WriteBorder(writer, border.TopLine, "Top");
                WriteBorder(writer, border.LeftLine, "Left");
                WriteBorder(writer, border.BottomLine, "Bottom");
                WriteBorder(writer, border.RightLine, "Right");
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes interior.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        /// <param name="color">Interior color.</param>
        private void WriteInterior(XmlTextWriter writer, Color color)
        {
            writer.WriteStartElement("Interior");
            // Transparent and white fills both write an empty Interior with no solid pattern.
            // White is also the fill the text adapter uses when a control has none.
            if (color.A != 0 && color != Color.White)
            {
                writer.WriteAttributeString("ss", "Color", null, this.GetColor(color));
                writer.WriteAttributeString("ss", "Pattern", null, "Solid");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes style.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        /// <param name="style"><see cref="CellStyle"/>.</param>
        /// <param name="index">Index of style.</param>
        private void WriteStyle(XmlTextWriter writer, CellStyle style, int index)
        {
            // The ID s plus the index matches the StyleID that WriteCells builds from the style's
            // position in the list.
            writer.WriteStartElement("Style");
            writer.WriteAttributeString("ss", "ID", null, "s" + index);
            this.WriteAlignment(writer, style.TextAlign, style.Angle);
            this.WriteFont(writer, style.Font, style.TextColor);
            this.WriteBorders(writer, style.Border);
            this.WriteInterior(writer, style.FillColor);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes styles.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        private void WriteStyles(XmlTextWriter writer)
        {
            // Styles are written in list order, so the style at position i gets ID s followed by
            // i.
            writer.WriteStartElement("Styles");
            for (int i = 0; i < this.styles.Count; i++)
            {
                this.WriteStyle(writer, (CellStyle)this.styles[i], i);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts unit.
        /// </summary>
        /// <param name="x">Unit measure.</param>
        /// <returns>Size.</returns>
        private string ConvertUnit(double x)
        {
            // Scales by 72/300: a gap of 150 becomes 36, and a gap of 300 becomes 72.
            return (x / 300d * 72d).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes cells.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        private void WriteCells(XmlTextWriter writer)
        {
            // Uses 1-based row and column indices like the loops below, while the cell matrix is
            // 0-based. It marks every grid cell already covered by a written cell or by that
            // cell's merge area.
            bool[,] isRendered = new bool[yy.Count, xx.Count];
            writer.WriteStartElement("Worksheet");
            writer.WriteAttributeString("ss", "Name", null, this.title);
            writer.WriteStartElement("Table");
            // N sorted lines bound N - 1 columns or rows, so 5 X lines give 4 columns.
            writer.WriteAttributeString("ss", "ExpandedColumnCount", null, (this.xx.Count - 1).ToString());
            writer.WriteAttributeString("ss", "ExpandedRowCount", null, (this.yy.Count - 1).ToString());
            writer.WriteAttributeString("x", "FullColumns", null, "1");
            writer.WriteAttributeString("x", "FullRows", null, "1");

            // Each column width is the gap between two consecutive X lines; row heights below are
            // derived the same way from Y.
            for (int x = 1; x < this.xx.Count; x++)
            {
                writer.WriteStartElement("Column");
                writer.WriteAttributeString("ss", "AutoFitWidth", null, "0");
                double xinc = (double)this.xx.GetByIndex(x) - (double)this.xx.GetByIndex(x - 1);
                writer.WriteAttributeString("ss", "Width", null, this.ConvertUnit(xinc));
                writer.WriteEndElement();
            }

            for (int y = 1; y < yy.Count; y++)
            {
                writer.WriteStartElement("Row");
                writer.WriteAttributeString("ss", "AutoFitHeight", null, "0");
                double yinc = (double)this.yy.GetByIndex(y) - (double)this.yy.GetByIndex(y - 1);
                writer.WriteAttributeString("ss", "Height", null, this.ConvertUnit(yinc));

                // Tracks the column SpreadsheetML would assume for the next cell; a cell anywhere
                // else needs an explicit ss:Index.
                int currentIndex = 1;
                for (int x = 1; x < this.xx.Count; x++)
                {
                    Cell cell = this[y - 1, x - 1];
                    if (cell != null)
                    {
                        // Skips any cell whose top-left lies inside an earlier cell's merge area.
                        if (!isRendered[y, x])
                        {
                            isRendered[y, x] = true;
                            writer.WriteStartElement("Cell");
                            // Example with cells at columns 1 and 4: the first needs no Index and
                            // sets currentIndex to 2, so the second is written with Index 4.
                            if (x != currentIndex)
                            {
                                writer.WriteAttributeString("ss", "Index", null, x.ToString());
                            }
                            currentIndex = x + 1;
                            // IndexOf compares with Equals, and CreateCellStyle keeps one instance
                            // per distinct style, so this finds the position that served as the
                            // style's ID.
                            writer.WriteAttributeString("ss", "StyleID", null, "s" + this.styles.IndexOf(cell.CellStyle));
                            if (cell.MergeAcross > 0)
                            {
                                writer.WriteAttributeString("ss", "MergeAcross", null, cell.MergeAcross.ToString());
                            }
                            if (cell.MergeDown > 0)
                            {
                                writer.WriteAttributeString("ss", "MergeDown", null, cell.MergeDown.ToString());
                            }

                            // cell consumes all area
                            for (int i = 0; i <= cell.MergeAcross; i++)
                            {
                                for (int j = 0; j <= cell.MergeDown; j++)
                                {
                                    // With MergeAcross 1 and MergeDown 2, this marks six cells:
                                    // two columns by three rows, starting at (y, x).
                                    isRendered[y + j, x + i] = true;
                                }
                            }

                            // An empty text still writes the Cell with its style and merge, but
                            // with no Data element.
                            if (cell.Text != string.Empty)
                            {
                                writer.WriteStartElement("Data");
                                writer.WriteAttributeString("ss", "Type", null, "String");
                                // Dropping \n before splitting on \r turns both \r\n and a lone \r
                                // into line breaks, while a lone \n just joins its neighbours:
                                // "A\nB" becomes "AB".
                                string[] lines = cell.Text.Replace("\n", string.Empty).Split(new char[] { '\r' });
                                for (int i = 0; i < lines.Length; i++)
                                {
                                    writer.WriteString(lines[i]);
                                    if (i < lines.Length - 1)
                                    {
                                        // WriteRaw keeps the character reference unescaped,
                                        // whereas WriteString would turn the ampersand into
                                        // "&amp;". "A\r\nB" is written as "A&#10;B".
                                        writer.WriteRaw("&#10;");
                                    }
                                }
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            // Written after the Table, inside the Worksheet element that is closed last.
            WriteWorksheetOptions(writer);
            // One recorded entry means a single page, which needs no break. With more entries,
            // every one except the last becomes a row break.
            if (pageBreaks.Count > 1)
            {
                WritePageBreaks(writer);
            }

            writer.WriteEndElement();
        }
        /// <summary>
        /// Each entry is the row after which a page ends. The last page ends with the sheet, so its
        /// entry is not written.
        /// </summary>
        private void WritePageBreaks(XmlTextWriter writer)
        {
            writer.WriteStartElement("PageBreaks");
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
            writer.WriteStartElement("RowBreaks");
            for (int i = 0; i < pageBreaks.Count - 1; i++)
            {
                writer.WriteStartElement("RowBreak");
                writer.WriteStartElement("Row");
                writer.WriteString(pageBreaks[i].ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes worksheet options.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        private void WriteWorksheetOptions(XmlTextWriter writer)
        {
            // Sets zero page margins, hides gridlines and adds print settings with the fixed
            // DefaultScale.
            writer.WriteStartElement("WorksheetOptions");
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:excel");
            writer.WriteStartElement("PageSetup");
            writer.WriteStartElement("PageMargins");
            writer.WriteAttributeString("x", "Bottom", null, "0");
            writer.WriteAttributeString("x", "Left", null, "0");
            writer.WriteAttributeString("x", "Right", null, "0");
            writer.WriteAttributeString("x", "Top", null, "0");
            writer.WriteEndElement();
            writer.WriteEndElement();
            WritePrintOptions(writer);
            writer.WriteStartElement("DoNotDisplayGridlines");
            writer.WriteEndElement();
            writer.WriteStartElement("ProtectObjects");
            writer.WriteString("False");
            writer.WriteEndElement();
            writer.WriteStartElement("ProtectScenarios");
            writer.WriteString("False");
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes print options.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/>.</param>
        private static void WritePrintOptions(XmlTextWriter writer)
        {
            writer.WriteStartElement("Print");
            writer.WriteStartElement("ValidPrinterInfo");
            writer.WriteEndElement();
            writer.WriteStartElement("Scale");
            writer.WriteString(DefaultScale.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Save file.
        /// </summary>
        /// <param name="stream">.</param>
        public void Save(Stream stream)
        {
            // The writer is flushed but never closed, so the stream stays open and remains the
            // caller's to close.
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.Indentation = 2;
            writer.Formatting = Formatting.Indented;
            // Sections go in a fixed order: properties, workbook settings and styles come before
            // the worksheet. WriteFullEndElement then closes the Workbook opened by WriteHeader.
            writer.WriteStartDocument();
            this.WriteHeader(writer);
            this.WriteDocumentProperties(writer);
            this.WriteExcelWorkbook(writer);
            this.WriteStyles(writer);
            this.WriteCells(writer);
            writer.WriteFullEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        /// <summary>
        /// Save to file.
        /// </summary>
        /// <param name="fileName">Filename.</param>
        public void Save(string fileName)
        {
            // FileMode.Create overwrites an existing file, and the using block closes it even if
            // writing throws.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Save(fileStream);
            }
        }

        /// <summary>
        /// Create new cell style.
        /// </summary>
        /// <param name="font"><see cref="FontDescriptor"/>.</param>
        /// <param name="textAlign"><see cref="ContentAlignment"/>.</param>
        /// <param name="border"><see cref="Border"/>.</param>
        /// <param name="angle">Angle.</param>
        /// <param name="fillColor">Fill color.</param>
        /// <param name="textColor">Text color.</param>
        /// <returns><see cref="CellStyle"/></returns>
        public CellStyle CreateCellStyle(FontDescriptor font, ContentAlignment textAlign, Border border, int angle, Color fillColor, Color textColor)
        {
            // Searches linearly by value equality and returns an equal existing style in place of
            // the new one. Cells with the same formatting therefore share one instance and one ID,
            // while any difference, such as another angle, adds a new entry.
            CellStyle style = new CellStyle(font, textAlign, border, angle, fillColor, textColor);
            foreach (CellStyle cell in this.styles)
            {
                if (cell.Equals(style))
                {
                    return cell;
                }
            }
            this.styles.Add(style);
            return style;
        }

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="y">Y-coordinate.</param>
        /// <param name="x">X-coordinate.</param>
        /// <returns><see cref="Cell"/></returns>
		public Cell this[int y, int x]
		{
			// Row comes first. Valid only after EndMatrix allocates the matrix; before that, any
			// access throws.
			get
			{
				return this.sheet[y, x];
			}
            set
            {
                this.sheet[y, x] = value;
            }
        }

        /// <summary>
        /// Adds x and y.
        /// </summary>
        /// <param name="x">X-coordinate.</param>
        /// <param name="y">Y-coordinate.</param>
        private void AddXY(double x, double y)
        {
            // Keys equal values, so IndexOfValue in GetRange returns a line's sorted position. The
            // ContainsKey checks skip duplicates, which SortedList.Add would reject.
            if (!this.xx.ContainsKey(x))
            {
                this.xx.Add(x, x);
            }
            if (!this.yy.ContainsKey(y))
            {
                this.yy.Add(y, y);
            }
        }

        /// <summary>
        /// Rounds.
        /// </summary>
        /// <param name="x">X.</param>
        /// <returns>X rounded.</returns>
        private double Round(double x)
        {
            // Math.Round with no mode rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            return Math.Round(x, 0);
        }

        /// <summary>
        /// Add rect.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        public void AddRect(RectangleF rect)
        {
            double x = this.Round(rect.Location.X);
            double y = this.Round(rect.Location.Y + this.currentY);
            this.AddXY(x, y);

            x = this.Round(rect.Location.X + rect.Width);
            y = this.Round(rect.Location.Y + this.currentY + rect.Height);
            this.AddXY(x, y);
        }

        /// <summary>
        /// End page.
        /// </summary>
        /// <param name="pageHeight">Page height.</param>
        public void EndPage(double pageHeight)
        {
            // Counting is off during the layout pass and turned on by EndMatrix, so breaks come
            // only from the filling pass, when every line is known.
            if (countBreaks)
            {
                double pageBottom = this.currentY + this.Round(pageHeight);
                int linesOnPages = 0;
                foreach (double line in this.yy.Keys)
                {
                    if (line <= pageBottom)
                    {
                        linesOnPages++;
                    }
                }
                pageBreaks.Add(linesOnPages - 1);
            }
            // Both passes advance the offset by the same rounded heights, which keeps each page's
            // Y values aligned between AddRect and GetRange.
            this.currentY += this.Round(pageHeight);
        }
        public void EndMatrix()
        {
            // From here on, EndPage records breaks, and the offset restarts at 0 for the filling
            // pass.
            countBreaks = true;
            this.currentY = 0;
            for (int i = 1; i < this.yy.Count; i++)
            {
                double inc = (double)this.yy.GetByIndex(i) - (double)this.yy.GetByIndex(i - 1);
                if (inc > 300)
                {
                    double y = (double)this.yy.GetByIndex(i - 1) + 300;
                    this.AddXY(0, y);
                }
                // Allocated on every iteration; the matrix kept is the last one, sized to the
                // final line counts.
                this.sheet = new Cell[this.yy.Count, this.xx.Count];
            }
        }
    }
}
