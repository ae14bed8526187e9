/*
 * Draws formatted text onto a GDI+ Graphics and measures strings for layout. NewLine sets the
 * baseline y that OutText draws against. StartParagraph and EndParagraph bracket a paragraph, so a
 * paragraph that got no NewLine or text can still move down by the last line's height. isLineEmpty
 * suppresses whitespace at the start of a line, and isTextExist records whether the paragraph
 * produced anything.
 */
using GarteTo.Framework.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;


namespace GarteTo.Framework.Text
{
    /// <exclude/>
    [ComVisible(true)]
    public class GDIPlusFormattedTextBuilder : IFormattedTextBuilder
    {
        public bool RightToLeft
        {
            get
            {
                return rightToLeft;
            }
            set
            {
                rightToLeft = value;
            }
        }

        /// <summary>
        /// Sets anti-aliased text rendering on the caller's Graphics object itself, which stays
        /// changed after this builder is done.
        /// </summary>
        public GDIPlusFormattedTextBuilder(Graphics g)
        {
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;// use AntiAlias for Textrendering;
            this.g = g;
        }

        public void OutText(string text, TextStyle style, TextMetric metric, double shift)
        {
            using (StringFormat format = new StringFormat())
            {
                OutText(text, style, metric, shift, format);
            }
        }

        /// <summary>
        /// Changes the format passed in: it may add the right-to-left flag, and it always sets
        /// Alignment to Center. The shift is first turned into a center point: with Near alignment,
        /// shift 10 and width 40, the text is centered at 30; with Far it would be centered at -10.
        /// y is the baseline, so the ascent is subtracted to get the top edge that DrawString
        /// expects.
        /// </summary>
        public void OutText(string text, TextStyle style, TextMetric metric, double shift, StringFormat format)
        {
            if (rightToLeft)
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

            double newShift = shift;
            double newY = y - (double)metric.Ascent;

            switch (format.Alignment)
            {
                case StringAlignment.Far: newShift -= metric.Width / 2; break;
                case StringAlignment.Near: newShift += metric.Width / 2; break;
            }

            format.Alignment = StringAlignment.Center;                

            // Whitespace-only text is skipped only while nothing has been drawn on the current
            // line; once text has been drawn, spaces are drawn too.
            if (!isLineEmpty || text.Trim().Length != 0)
            {
                using (Font f = style.Font.GetFont())
                {
                    using (Brush br = new SolidBrush(style.TextColor))
                    {
                        g.DrawString(
                            text,
                            f,
                            br,
                            (float)newShift,
                            (float)newY,                                                       
                            format);

                        isLineEmpty = false;
                    }
                }
            }
            else
            {
                isLineEmpty = true;
            }

            isTextExist = true;           
        }

        public void OutLine(Color color, double width, double startX, double endX, double y)
        {
            using (Pen pn = new Pen(color, (float)width))
            {
                g.DrawLine(pn, (float)startX, (float)y, (float)endX, (float)y);
            }
        }

        public void NewParagraph(ParagraphStyle style)
        {            
        }

        /// <summary>
        /// Stores the metric so that EndParagraph can move an empty paragraph down by its height.
        /// </summary>
        public void NewLine(Vector startPoint, TextMetric lineMetric)
        {
            y = startPoint.Y;
            isTextExist = true;
            lastLineMetric = lineMetric;
            isLineEmpty = true;
        }

        public TextMetric GetTextMetric(string text, TextStyle style)
        {
            return CalculateMetrics(text, style);            
        }

        /// <summary>
        /// The large layout box, together with NoWrap, NoClip and MeasureTrailingSpaces, measures
        /// the whole string on one line, trailing spaces included.
        /// </summary>
        private TextMetric CalculateMetrics(string text, TextStyle style)
        {
            RectangleF infLayout = new RectangleF(0, 0, 100000, 100000);

            using (StringFormat format = new StringFormat())
            {
                format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                format.Trimming = StringTrimming.None;
                
                using (Font f = style.Font.GetFont())
                {
                    double fontSizeInPoints = f.SizeInPoints;
                    double fontSizeInInternalUnits = fontSizeInPoints * Unit.Point.K / Unit.InternalUnit.K;
                    double designUnitsPerEm = f.FontFamily.GetEmHeight(f.Style);
                    double fontAscentInDesignUnits = f.FontFamily.GetCellAscent(f.Style);
                    double fontDescentInDesignUnits = f.FontFamily.GetCellDescent(f.Style);
                    double fontLeadingInDesignUnits = f.FontFamily.GetLineSpacing(f.Style);
                    double fontHeightInDesignUnits = f.FontFamily.GetEmHeight(f.Style);
                    // Scales the family's line spacing and ascent from design units to the font
                    // size. For size 10, em height 2000, line spacing 2300 and ascent 1800, the
                    // height is 11.5 and the ascent is 9.
                    double fontHeight = fontSizeInInternalUnits * fontLeadingInDesignUnits / fontHeightInDesignUnits; 
                    double fontAscent = fontSizeInInternalUnits * fontAscentInDesignUnits / designUnitsPerEm;
                                        
                    float lineWidth = 0;

                    // Empty or null text gives width 0. Any exception while measuring is swallowed
                    // and leaves the width at 0, while the height and ascent are still returned.
                    try
                    {
                        if (!String.IsNullOrEmpty(text))
                        {
                            CharacterRange[] charRange = new CharacterRange[1];
                            charRange[0] = new CharacterRange(0, text.Length);
                            format.SetMeasurableCharacterRanges(charRange);
                            Region[] characterRanges = this.g.MeasureCharacterRanges(text, f, infLayout, format);

                            lineWidth += characterRanges[0].GetBounds(g).Width;
                            characterRanges[0].Dispose();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return new TextMetric(lineWidth, fontHeight, fontAscent);

                }
            }
        }

        public void StartParagraph()
        {
            isTextExist = false;
        }

        /// <summary>
        /// Adds a blank line only when neither NewLine nor OutText ran since StartParagraph and
        /// lastLineMetric reports IsCalculated.
        /// </summary>
        public void EndParagraph()
        {
            if ((!isTextExist) && (lastLineMetric.IsCalculated))
                NewLine(new Vector(0, y + lastLineMetric.Height), lastLineMetric);
            isTextExist = false;
        }

        public void StartBuild()
        {
        }

        public void EndBuild()
        {
        }

        private bool rightToLeft;
        private Graphics g;
        private double y;
        private bool isTextExist;
        private TextMetric lastLineMetric = TextMetric.EmptyTextMetric;
        private bool isLineEmpty = true;


    }
}
