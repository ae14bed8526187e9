/*
 * Renders each report page into a bitmap and saves it as a JPEG file at a chosen quality.
 * ExportPage sizes the bitmap from the page size and ImageResolution, paints a white background
 * and then the page, and encodes it with the JPEG encoder and one quality parameter. Quality is
 * read at export time, so it must be set first, for example through the dialog that ShowDialog
 * opens on this filter.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Graph
{
    [ToolboxBitmap(typeof(JpgExportFilter))]
    public class JpgExportFilter : BitmapImageExportFilter
    {
        public JpgExportFilter() : base() { }

        public JpgExportFilter(IContainer container)
            : base()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
            container.Add(this);
        }

        protected override ImageFormat GetImageFormat()
        {
            return ImageFormat.Jpeg;
        }

        /// <summary>
        /// Starts at 75 to match the DefaultValue on Quality, and goes to the encoder as set, with
        /// no range check.
        /// </summary>
        private int quality = 75;

        public override ExportFilterFactory GetFactory()
        {
            return JpgExportFilterFactory.Factory;
        }

        public override DialogResult ShowDialog()
        {
            // The dialog is built around this filter instance and disposed once it closes.
            using (JpegOptionsDialog dialog = new JpegOptionsDialog(this))
            {
                DialogResult result = dialog.ShowDialog();
                return result;
            }
        }

        [Category("Filter Options")]
        [DefaultValue(75)]
        public int Quality
        {
            set
            {
                quality = value;
            }
            get
            {
                return quality;
            }
        }

        protected override void ExportPage(Page page, string fileName)
        {
            int resolution = this.ImageResolution;

            // The page size is in 1/300 inch, so a width of 2550 at 96 dpi gives 2550 / 300 * 96 =
            // 816 pixels, truncated toward zero.
            int width = (int)(page.Size.Width / 300d * resolution);
            int height = (int)(page.Size.Height / 300d * resolution);

            using (Bitmap bitmap = new Bitmap(width, height))
            {
                // Setting the resolution before drawing lets document units map onto the right
                // number of pixels.
                bitmap.SetResolution(resolution, resolution);

                ImageCodecInfo codecInfo = GetEncoderInfo("image/jpeg");

                EncoderParameter parameter1 = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Quality);

                EncoderParameters parameters = new EncoderParameters(1);

                parameters.Param[0] = parameter1;

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.PageUnit = GraphicsUnit.Document;
                    RectangleF bounds = (RectangleF)page.Bounds;
                    // A new bitmap starts transparent, and JPEG keeps no alpha, so the page gets a
                    // white background first.
                    g.FillRectangle(Brushes.White, 0f, 0f, bounds.Width, bounds.Height);
                    page.Paint(new DOM.PaintArguments(g));
                }

                bitmap.Save(fileName, codecInfo, parameters);
            }
        }

        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, or null when there
        /// is none.
        /// </summary>
        private ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            for (int i = 0; i < encoders.Length; ++i)
            {
                if (encoders[i].MimeType == mimeType)
                    return encoders[i];
            }

            return null;
        }
    }
}
