using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Graph
{
    #region TiffExportFilter

	/// <summary>
	/// ImageExportFilter отвечающий за экспорт в формат Tiff
	/// </summary>
    [ToolboxBitmap(typeof(TiffExportFilter))]
    public class TiffExportFilter : BitmapImageExportFilter
    {
        public TiffExportFilter()
		{
		}

        /// <summary>
        /// Registers the filter with the container so it is disposed with it. The container must
        /// not be null.
        /// </summary>
        public TiffExportFilter(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Получает Bitmap с изображением страницы
        /// </summary>
        private Bitmap GetBitmap(Page page)
        {
            // Page size is in 1/300 inch. Example: width 2480 at 96 dpi gives 2480 / 300 * 96 =
            // 793.6, truncated to 793 px. A resolution of 0 gives a zero-sized Bitmap, which
            // throws.
            int resolution = ImageResolution;
            int width = (int)((page.Size.Width / 300d) * resolution);
            int height = (int)((page.Size.Height / 300d) * resolution);

            Bitmap renderBitmap = new Bitmap(width, height);
			// Setting the DPI keeps Document units mapping so the page fills the bitmap.
			renderBitmap.SetResolution(resolution, resolution);
            
            using (Graphics gBmp = Graphics.FromImage(renderBitmap))
            {
                gBmp.PageUnit = GraphicsUnit.Document;

                // Fill background with white
                RectangleF bounds = (RectangleF)page.Bounds;
                gBmp.FillRectangle(Brushes.White, 0f, 0f, bounds.Width, bounds.Height);

                // Render the document to our graphics
                page.Paint(new PaintArguments(gBmp, default(VectorRectangle)));
            }

			return renderBitmap;
        }

		/// <summary>
		/// Получает, задает признак экспорта в файл одной с несколькими страницами или в несколько файлов
		/// </summary>
		[Category("Filter Options"), DefaultValue(false)]
		public bool MultiPage
		{
			get { return multiPage; }
			set { multiPage = value; }
		}

		/// <summary>
		/// Экспортирует документ
		/// </summary>
        protected override void ExportDocument(Document document, string fileName)
        {
			// When MultiPage is true, export is left to the base class. Otherwise all selected
			// pages go into one multi-frame TIFF file.
			if (this.MultiPage)
			{
				base.ExportDocument(document, fileName);
				return;
			}
			// get the encoder for the TIFF file format
			ImageCodecInfo encoder = null;
			// If several encoders report image/tiff, the last one wins.
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
				if (codec.MimeType == "image/tiff")
					encoder = codec;
			Encoder param = Encoder.SaveFlag;
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(param, (long)EncoderValue.MultiFrame);

            // Now, save document page by page
            Bitmap multiFrameBitmap = null;
            int idx = 0;

            PageCollection pages = this.SelectPages(document.Pages);

            // The first page is saved with MultiFrame, later pages are appended as
            // FrameDimensionPage, and Flush after the last page closes the file. With one page,
            // Save and Flush happen in the same pass. With no pages, no file is written.
            foreach (Page page in pages)
            {
                if (idx == 0)	// firt page
                {
                    // This first bitmap holds the open file, so it must live until the Flush and
                    // is disposed only afterwards.
                    multiFrameBitmap = this.GetBitmap(page);
                    multiFrameBitmap.Save(fileName, encoder, parameters);
                }
                else
                {
                    parameters.Param[0] = new EncoderParameter(param, (long)EncoderValue.FrameDimensionPage);

                    using (Bitmap bmp = GetBitmap(page))
					   multiFrameBitmap.SaveAdd(bmp, parameters);
                }

                if (idx == pages.Count - 1) //last page
                {
                    parameters.Param[0] = new EncoderParameter(param, (long)EncoderValue.Flush);
                    multiFrameBitmap.SaveAdd(parameters);
                }

                idx++;
            }

            if (multiFrameBitmap != null)
            {
                multiFrameBitmap.Dispose();
                multiFrameBitmap = null;
            }
		}


        /// <summary>
        /// По умолчанию возвращает форм Tiff.
        /// </summary>
        protected override ImageFormat GetImageFormat()
        {
            return ImageFormat.Tiff;
        }

        /// <summary>
        /// Возвращает фабрику фильтров
        /// </summary>
        public override ExportFilterFactory GetFactory()
        {
			return TiffExportFilterFactory.Factory;
        }

		#region Fields

		private bool multiPage;

		#endregion
	}

    #endregion TiffExportFilter
}
