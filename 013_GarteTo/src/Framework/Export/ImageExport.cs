using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Export
{
	/// <summary>
	/// Saves a picture as a raster image. In Resolution mode the image takes the picture's size at
	/// the resolution (dots per inch) times the scale; in Size mode it has the given size in
	/// pixels and the picture is stretched to it.
	/// </summary>
	[ComVisible(true)]
	public abstract class ImageExport : Export
	{
		public enum SizeMode
		{
			Resolution,
			Size
		}

		private SizeMode mode = SizeMode.Resolution;
		private int resolution = 96;
		private double scale = 1;
		private Vector size = new Vector(100, 100);

		protected ImageExport()
		{
		}

		protected ImageExport(Vector size)
		{
			this.size = size;
			this.mode = SizeMode.Size;
		}

		protected ImageExport(int resolution, double scale)
		{
			this.resolution = resolution;
			this.scale = scale;
		}

		protected ImageExport(int resolution) : this(resolution, 1)
		{
		}

		protected ImageExport(double scale) : this(96, scale)
		{
		}

		public SizeMode Mode { get { return mode; } set { mode = value; } }

		public int Resolution
		{
			get { return resolution; }
			set
			{
				if(value <= 0)
					throw ExceptionBuilder.ArgumentNegativeOrZero("value");
				resolution = value;
			}
		}

		public double Scale
		{
			get { return scale; }
			set
			{
				if(value <= 0)
					throw ExceptionBuilder.ArgumentNegativeOrZero("value");
				scale = value;
			}
		}

		/// <summary>
		/// Size of the image in pixels, used in Size mode.
		/// </summary>
		public Vector Size { get { return size; } set { size = value; } }

		protected abstract ImageFormat GetImageFormat();

		/// <summary>
		/// The pixel size of the image of a picture of the given size (internal unit).
		/// </summary>
		public Size GetImageSize(Vector pictureSize)
		{
			if(mode == SizeMode.Size)
				return new Size(Math.Max(1, (int)Math.Round(size.X)), Math.Max(1, (int)Math.Round(size.Y)));
			Vector inches = pictureSize.ConvertUnits(Unit.InternalUnit, Unit.Inch);
			return new Size(Math.Max(1, (int)Math.Round(inches.X * resolution * scale)), Math.Max(1, (int)Math.Round(inches.Y * resolution * scale)));
		}

		/// <summary>
		/// Paints the picture on a new bitmap.
		/// </summary>
		public Image CreateImage(PaintCallBack paintMethod, Vector pictureSize)
		{
			if(paintMethod == null)
				throw ExceptionBuilder.ArgumentNull("paintMethod");
			Size imageSize = GetImageSize(pictureSize);
			Bitmap bitmap = new Bitmap(imageSize.Width, imageSize.Height);
			bitmap.SetResolution(mode == SizeMode.Resolution ? resolution : 96, mode == SizeMode.Resolution ? resolution : 96);
			using(Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				GDIPlusStream stream = new GDIPlusStream(g);
				// The stream draws in document units; the page scale maps the picture on the image.
				Vector documentSize = new Vector(imageSize.Width, imageSize.Height).ConvertUnits(Unit.Inch, Unit.InternalUnit) / bitmap.HorizontalResolution;
				if(pictureSize.X > 0 && pictureSize.Y > 0)
					g.ScaleTransform((float)(documentSize.X / pictureSize.X), (float)(documentSize.Y / pictureSize.Y));
				paintMethod(stream);
				stream.Flush();
			}
			return bitmap;
		}

		public override void Save(Stream stream, PaintCallBack paintMethod, Vector size)
		{
			using(Image image = CreateImage(paintMethod, size))
				SaveImage(image, stream);
		}

		protected virtual void SaveImage(Image image, Stream stream)
		{
			image.Save(stream, GetImageFormat());
		}
	}

	/// <summary>
	/// Saves a picture as a JPEG image of the given quality (0..100).
	/// </summary>
	[ComVisible(true)]
	public class JpegExport : ImageExport
	{
		private int jpegQuality = 75;

		public JpegExport() {}

		public JpegExport(Vector size) : base(size) {}

		public JpegExport(int resolution, double scale) : base(resolution, scale) {}

		public JpegExport(int resolution) : base(resolution) {}

		public JpegExport(double scale) : base(scale) {}

		public int JpegQuality
		{
			get { return jpegQuality; }
			set
			{
				if(value < 0 || value > 100)
					throw ExceptionBuilder.ArgumentOutOfSpecificRange("value", 0, 100);
				jpegQuality = value;
			}
		}

		public override string Filter
		{
			get
			{
				return GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "JpegFilesFilter", "JPEG files (*.jpg)|*.jpg") + "|" + GetAllFilesFilter();
			}
		}

		public override string Description
		{
			get
			{
				return GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "JpegFormat", "JPEG - Joint Photographic Experts Group");
			}
		}

		protected override ImageFormat GetImageFormat()
		{
			return ImageFormat.Jpeg;
		}

		protected override void SaveImage(Image image, Stream stream)
		{
			foreach(ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
			{
				if(codec.FormatID == ImageFormat.Jpeg.Guid)
				{
					using(EncoderParameters parameters = new EncoderParameters(1))
					{
						parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)jpegQuality);
						image.Save(stream, codec, parameters);
					}
					return;
				}
			}
			image.Save(stream, ImageFormat.Jpeg);
		}
	}
}
