using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Graph
{
    #region PngExportFilter

    /// <summary>
    /// ImageExportFilter отвечающий за экспорт в формат Png
    /// </summary>
    [ToolboxBitmap(typeof(PngExportFilter))]
    public class PngExportFilter : BitmapImageExportFilter
    {
        public PngExportFilter()
		{
		}

        /// <summary>
        /// Registers the filter with the container so it is disposed with it. The container must
        /// not be null.
        /// </summary>
        public PngExportFilter(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
        }

		/// <summary>
		/// По умолчанию возвращает формат Png.
		/// </summary>
        protected override ImageFormat GetImageFormat()
        {
            // Png gives lossless single-page images, so each page needs its own file.
            return ImageFormat.Png;
        }

		/// <summary>
        /// Возвращает фабрику фильтров
		/// </summary>
        public override ExportFilterFactory GetFactory()
        {
			return PngExportFilterFactory.Factory;
        }
    }

    #endregion PngExportFilter
}
