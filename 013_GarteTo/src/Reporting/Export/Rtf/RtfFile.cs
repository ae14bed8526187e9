/*
 * Collects the state for one RTF document: fonts and colours registered by adapters, bookmarks,
 * controls to be drawn into a background picture, and one RtfPage per report page. Render builds
 * the pages and resets earlier pages and background controls; Save then writes a single brace
 * group. That group holds a header with the font table, the colour table and, when any background
 * control is registered, a header shape holding a JPEG of those controls. The title and the pages
 * follow, separated by section breaks. The font and colour lists only grow, so an index, once
 * returned, keeps pointing at the same entry.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Rtf.Adapters;
using GarteTo.Reporting.Export.Tracing;

namespace GarteTo.Reporting.Export.Rtf
{
    /// <summary>
    /// îáĺňęŕ äë˙ đŕáîňű ń Rtf
    /// </summary>
    [ComVisible(true)]
    public class RtfFile
    {
		#region äîďîëíčňĺëüíűĺ ęîíńňđóęňîđű

        /// <summary>
        /// Ęîíńňđóęňîđ 
        /// </summary>
        /// <param name="title"></param>
        /// <param name="filter"></param>
        public RtfFile(string title, RtfExportFilter filter)
        {
            this.title = title;
            this.filter = filter;
        }

        /// <summary>
        /// Ęîíńňđóęňîđ 
        /// </summary>
        /// <param name="filter">Ôčëüňđ ýęńďîđňŕ</param>
        public RtfFile(RtfExportFilter filter) : this("", filter)
        {
        }

		#endregion

        private RtfExportFilter filter;
        /// <summary>
        /// Font family names in first-registration order; the position plus one is the \f number,
        /// and nothing here clears the list, so repeated renders keep earlier entries.
        /// </summary>
        private ArrayList fonts = new ArrayList();
        /// <summary>
        /// Colours in first-registration order; the position is the \cf number and also the order
        /// of the colour table.
        /// </summary>
        private ArrayList colors = new ArrayList();
        private Hashtable bookmarks = new Hashtable();
        private string title = string.Empty;
        /// <summary>
        /// Controls to paint into the background picture; the parallel name list lets SetBackground
        /// reject a second control with the same name.
        /// </summary>
        private ArrayList backgroundControls = new ArrayList();
        private ArrayList backgroundControlNames = new ArrayList();
        /// <summary>
        /// Passed to each RtfPage that Render builds.
        /// </summary>
        private float accuracy = 10f;
        /// <summary>
        /// JPEG quality for the background picture written by WriteSubstrate.
        /// </summary>
        private int jpegQuality = 75;
        /// <summary>
        /// RtfPage objects built by the last Render, written in order by WriteDocFmt.
        /// </summary>
        private ArrayList pages = new ArrayList();
        /// <summary>
        /// The collection passed to the last Render; WriteSubstrate measures its first page.
        /// </summary>
        private GarteTo.Reporting.DOM.PageCollection pc;

        /// <summary>
        /// Ęîëëĺęöč˙ ńňđŕíčö 
        /// </summary>
        public GarteTo.Reporting.DOM.PageCollection PageCollection
        {
            get { return pc; }
        }
        
        /// <summary>
        /// The first control registered under a name is kept, and later controls with the same name
        /// are ignored.
        /// </summary>
        internal void SetBackground(ReportControl c)
        {
            if (!backgroundControlNames.Contains(c.Name))
            {
                backgroundControls.Add(c);
                backgroundControlNames.Add(c.Name);
            }
        }
    
        /// <summary>
        /// Sizes the bitmap from the union of all background bounds times 0.32, so bounds running
        /// from 100 to 1100 across give a bitmap 320 pixels wide. It is only reached through
        /// WriteHeader when at least one control is registered; with none, the infinite starting
        /// values would give an invalid size.
        /// </summary>
        private Bitmap GetBackgroundImage()
        {
            double bottom = 0;
            double top = double.PositiveInfinity;
            double left = double.PositiveInfinity;
            double right = 0;
            foreach (ReportControl c in backgroundControls)
            {
                left = Math.Min(left, c.Bounds.Left);
                right = Math.Max(right, c.Bounds.Right);
                top = Math.Min(top, c.Bounds.Top);
                bottom = Math.Max(bottom, c.Bounds.Bottom);
            }
            float scale = 0.32f;
            int width = (int)((right - left) * scale);
            int height = (int)((bottom - top) * scale);

            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                // Document units are 1/300 inch; each control is shifted so the union's top-left
                // corner lands at the origin.
                g.PageUnit = GraphicsUnit.Document;
                // Drawing runs from the last registered control to the first, so earlier controls
                // end up painted over later ones.
                for (int i = backgroundControls.Count - 1; i >= 0; i--)
                {
                    ReportControl c = (ReportControl)backgroundControls[i];
                    g.ResetTransform();
                    g.TranslateTransform((float)(c.Bounds.Left - left),
                        (float)(c.Bounds.Top - top));
                    c.Paint(new PaintArguments(g, new Framework.Drawing.VectorRectangle(0, 0, 0, 0)));
                }
            }
            return result;
        }
        
        internal RtfExportFilter Filter
        {
            get { return filter; }
        }

        internal Hashtable Bookmarks
        {
            get { return bookmarks; }
        }

        internal void AddBookmark(string bookmark)
        {
            if (!bookmarks.Contains(bookmark))
                bookmarks.Add(bookmark, bookmark);
        }
    
        /// <summary>
        /// Ńčńňĺěíî-çŕâčńčěűé öâĺň ÷čńëîě
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        internal int GetColorIndex(Color color)
        {
            // Adds the colour if absent and returns its position; Color equality also compares the
            // name state, so the same RGB given as a known colour and as an ARGB value gets two
            // entries.
            if (!colors.Contains(color))
            {
                colors.Add(color);
            }
            return colors.IndexOf(color);
        }

        /// <summary>
        /// Ńčńňĺěíî-çŕâčńčěűé číäĺęń řđčôňŕ ÷čńëîě
        /// </summary>
        /// <param name="fontName"></param>
        /// <returns></returns>
        internal int GetFontNameIndex(string fontName)
        {
            // Same pattern with ordinal string equality, so names that differ only in case get
            // separate entries.
            if (!fonts.Contains(fontName))
            {
                fonts.Add(fontName);
            }
            return fonts.IndexOf(fontName);
        }

        /// <summary>
        /// Çŕăîëîâîę äîęóěĺíňŕ
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Ńîőđŕíčňü ôŕéë Rtf
        /// </summary>
        /// <param name="fileName">Ëîęŕëüíűé ďóňü ę ôŕéëó</param>
        public void Save(string fileName)
        {
            // FileMode.Create replaces an existing file. Only IOException is caught, shown in a
            // message box and not rethrown, so the caller sees no failure; other exceptions, such
            // as those for an invalid path or denied access, propagate.
            try
            {
                using (FileStream file = new FileStream(fileName, FileMode.Create))
                {
                    Save(file);
                    file.Close();
                }
            }
            catch (IOException e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, e.GetType().ToString());
            }
        }

        /// <summary>
        /// Ńîőđŕíčňü ôŕéë Rtf
        /// </summary>
        /// <param name="stream">×ňî çŕďčńűâŕňü</param>
        public void Save(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
            InternalWrite(writer);
        }

        /// <summary>
        /// Ňî÷íîńňü ďđĺîáđŕçîâŕíč˙. ×ĺě âűřĺ ňî÷íîńňü, ňĺě ÷ĺň÷ĺ đŕáîňŕĺň
        /// </summary>
        public float Accuracy
        {
            get { return accuracy; }
            set { accuracy = value; }
        }

        /// <summary>
        /// Ęŕ÷ĺńňâî ďîäëîćęč
        /// </summary>
        public int JpegQuality
        {
            get { return jpegQuality; }
            set { jpegQuality = value; }
        }
        
        /// <summary>
        /// Ńďĺöčôč÷ĺńęŕ˙ ěĺňîä đŕç˙÷ĺé Rtf
        /// </summary>
        /// <param name="pages">Ňŕáëčöŕ ńňđŕíčö</param>
        public void Render(PageCollection pages)
        {
            Render(pages, null);
        }
        
        /// <summary>
        /// Ńďĺöčôč÷ĺńęŕ˙ ěĺňîä đŕç˙÷ĺé Rtf
        /// </summary>
        /// <param name="pages"></param>
        /// <param name="callback"></param>
        public void Render(PageCollection pages, TableTracer.RenderControlCallback callback)
        {
            // Background registrations and pages from a previous Render are dropped, while fonts,
            // colours and bookmarks are kept.
            backgroundControls.Clear();
            backgroundControlNames.Clear();
            pc = pages;
            this.pages.Clear();
            foreach (Page page in pages)
            {
                // Each page becomes an RtfPage built with this file and the current Accuracy, in
                // page order.
                RtfPage rtfPage = new RtfPage(this, page, callback, accuracy);
                this.pages.Add(rtfPage);
            }
        }

        /// <summary>
        /// Writes a section break before every page except the first, so N pages give N-1 breaks.
        /// </summary>
        private void WriteDocFmt(StreamWriter writer)
        {
            int count = 0;
            foreach (RtfPage rtfPage in pages)
            {
                if (count != 0)
                {
                    writer.Write(@"\pard\f1\fs8\sbkpage\sect ");
                }

                rtfPage.RtfWrite(writer);
                count++;
            }
        }

        /// <summary>
        /// Scales by 24/5 and rounds up to a multiple of 10: 100 gives 480, while 101 gives 484.8
        /// and then 490.
        /// </summary>
        internal static double Round(double x)
        {
            return 10 * Math.Ceiling((x * 24) / 5 / 10d);
        }

        /// <summary>
        /// The whole document is one brace group, with the header first because the body's \f and
        /// \cf numbers refer to its tables.
        /// </summary>
        private void InternalWrite(StreamWriter writer)
        {
            writer.Write('{');
            WriteHeader(writer);
            WriteDocument(writer);
            writer.Write('}');
            writer.Flush();
        }

        private void WriteSubstrate(StreamWriter writer)
        {
            using (Bitmap bmp = GetBackgroundImage())
            {
                // Centre point used when there is no first page to measure.
                int formWidth = 5953;
                int formHeight = 8419;
                if (PageCollection.Count > 0 && PageCollection[0] is Page)
                {
                    // Half the rounded page size, so the shape is centred on the page.
                    formWidth = (int)Round((float)PageCollection[0].Bounds.Width) / 2;
                    formHeight = (int)Round((float)PageCollection[0].Bounds.Height) / 2;
                }

                // Half-extent of the shape is 1.5 times the rounded bitmap size: a 320-pixel
                // bitmap rounds to 1540 and gives 2310, so the shape spans 4620 units around the
                // centre.
                int width = 3 * (int)Round(bmp.Width) / 2;
                int height = 3 * (int)Round(bmp.Height) / 2;

                writer.WriteLine("{\\header");
                writer.WriteLine("{\\shp");
                writer.WriteLine("{\\*\\shpinst");

                writer.Write(@"\shpleft" + (formWidth - width));
                writer.Write(@"\shptop" + (formHeight - height));
                writer.Write(@"\shpright" + (formWidth + width));
                writer.Write(@"\shpbottom" + (formHeight + height));

                writer.WriteLine(@"\shpwr3");

                writer.WriteLine(@"{\sp{\sn pib}{\sv {\pict\jpegblip");
                writer.Write(RtfAdapter.GetRtfBitmap(bmp, JpegQuality));
                writer.Write("}}}");

                writer.Write(@"{\sp{\sn fLine}{\sv 0}}");
                writer.Write(@"{\sp{\sn posrelh}{\sv 0}}");
                writer.Write(@"{\sp{\sn posrelv}{\sv 0}}");
                writer.WriteLine("}}}");
            }
        }

        /// <summary>
        /// Numbers entries from 1 in list order, matching the +1 that adapters add when they write
        /// \f.
        /// </summary>
        private void WriteFontTable(StreamWriter writer)
        {
            writer.Write(@"{\fonttbl");
            int count = 0;
            foreach (string font in fonts)
            {
                count++;
                writer.Write(@"{\f" + count.ToString() + @" " +
                    RtfAdapter.ConvertString(font) + ";}");
            }
            writer.Write("}");
        }

        /// <summary>
        /// One entry per registered colour in list order, so the value returned by GetColorIndex is
        /// the entry's position; alpha is not written.
        /// </summary>
        private void WriteColorTable(StreamWriter writer)
        {
            writer.Write(@"{\colortbl");
            foreach (Color color in colors)
            {
                writer.Write(@"\red" + color.R.ToString() +
                             @"\green" + color.G.ToString() +
                             @"\blue" + color.B.ToString() + @";");
            }
            writer.Write("}");
        }

        private void WriteHeader(StreamWriter writer)
        {
            // The header order is fixed: version and charset, font table, colour table, then the
            // optional background shape.
            writer.Write(@"\rtf1\ansi\deff0");
            WriteFontTable(writer);
            WriteColorTable(writer);
            if (backgroundControls.Count > 0)
                WriteSubstrate(writer);
        }

        /// <summary>
        /// Ęîíâĺđňčňü ńňđîęó
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ConvertString(string text)
        {
            StringBuilder builder = new StringBuilder();
            foreach(char c in text)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append(@"\\");
                        break;
                    case '\n':
                        builder.Append(@"\line ");
                        break;
                    case '\t':
                        builder.Append(@" ");
                        break;
                    case '{' :
                        builder.Append("\\{");
                        break;
                    case '}':
                        builder.Append("\\}");
                        break;
                    default:
                        if (c >= 128)
                            builder.Append(@"\u" + Convert.ToString((int)c) + "  ");
                        else
                            builder.Append(c.ToString());
                        break;
               }
            }
            return builder.ToString();
        }

        private void WriteInfo(StreamWriter writer)
        {
            // The title goes through the same escaping as any other text.
            writer.Write(@"{\title " + ConvertString(Title) + "}");
        }

        private void WriteDocument(StreamWriter writer)
        {
            WriteInfo(writer);
            WriteDocFmt(writer);
        }
    }
}
