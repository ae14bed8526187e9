namespace GarteTo.Reporting.Export.Graph
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;

    [ToolboxBitmap(typeof(BitmapExportFilter))]
	public class BitmapExportFilter : BitmapImageExportFilter {
        public BitmapExportFilter()
        {
        }

        /// <summary>
        /// Registers with the designer container so the container disposes it. A null container
        /// throws.
        /// </summary>
        public BitmapExportFilter(IContainer container)
        {
            container.Add(this);
        }

		protected override ImageFormat GetImageFormat() {
			return ImageFormat.Bmp;
		}

        public override ExportFilterFactory GetFactory() {
            return BitmapExportFilterFactory.Factory;
        }
	}
}
