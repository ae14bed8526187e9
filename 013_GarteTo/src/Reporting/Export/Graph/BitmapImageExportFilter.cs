/*
 * Renders a report page into a raster bitmap and saves it in an image format that each subclass
 * picks through GetImageFormat. ExportPage turns the page size from 1/300-inch document units into
 * pixels at ImageResolution. It then paints the page onto a white background and writes the file.
 * ShowDialog lets the user edit these options.
 */
namespace GarteTo.Reporting.Export.Graph
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	
	using GarteTo.Reporting.DOM;

	public abstract class BitmapImageExportFilter : ImageExportFilter
	{
		private int imageResolution = 96;

        public BitmapImageExportFilter()
        {
        }

		[DefaultValue(96)]
        [Category("Filter Options")]
		public int ImageResolution
		{
			get { return imageResolution; }
			set { 
			    // Zero or negative values are rejected, so ExportPage gets a positive pixel scale.
			    if (0 >= value)
                    throw Framework.ExceptionBuilder.ArgumentInvalid("ImageResolution");
			    imageResolution = value;
			}
		}

		protected abstract ImageFormat GetImageFormat();

		protected override void ExportPage(Page page, string fileName)
		{
			int resolution = ImageResolution;
		    // Page sizes are in 1/300-inch units, so a width of 2550 at 96 dpi gives 2550 / 300 *
		    // 96 = 816 pixels, with any fraction truncated.
		    int width = (int) (page.Size.Width / 300d * resolution);
		    int height = (int) (page.Size.Height / 300d * resolution);
		    
            using (Bitmap bmp = new Bitmap(width, height)) {
                // Setting the DPI to match makes the Document page unit map 300 units to exactly
                // one inch of pixels.
                bmp.SetResolution(resolution, resolution);
                using(Graphics g = Graphics.FromImage(bmp)) {
                    g.PageUnit = GraphicsUnit.Document;
                    // The white fill goes first because a new bitmap starts out transparent.
                    g.FillRectangle(Brushes.White, 0f, 0f, ((RectangleF)page.Bounds).Width, ((RectangleF)page.Bounds).Height); 
                    page.Paint(new PaintArguments(g, default(Framework.Drawing.VectorRectangle)));
                }
				bmp.Save(fileName, GetImageFormat());
			}
		}

        public override DialogResult ShowDialog() {
            using (PictureOptionsDialog form = new PictureOptionsDialog(this)) {
                DialogResult res = form.ShowDialog();
                return res;
            }
        }
	}
}
