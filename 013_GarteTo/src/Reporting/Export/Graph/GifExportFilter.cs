/*
 * Picks GIF as the image format for the bitmap page export and returns the shared GIF factory
 * instance.
 */
namespace GarteTo.Reporting.Export.Graph
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;

    [ToolboxBitmap(typeof(GifExportFilter))]
	public class GifExportFilter : BitmapImageExportFilter {
        public GifExportFilter()
        {
        }

        public GifExportFilter(IContainer container)
        {
            // Adding itself to the container lets the container dispose this component.
            container.Add(this);
        }

		protected override ImageFormat GetImageFormat() {
			return ImageFormat.Gif;
		}

        public override ExportFilterFactory GetFactory() {
            return GifExportFilterFactory.Factory;
        }
	}
}
