using System;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// How a picture is fitted into its control. The Snap/Warp modes resize the control to the
	/// image in the designer and paint like Normal and Zoom.
	/// </summary>
	public enum PictureSizeMode
	{
		Normal,
		Stretch,
		StretchImage,
		Zoom,
		ZoomImage,
		SnapToImageSize,
		ZoomWarpToImageSize
	}

	/// <summary>
	/// A box showing an image.
	/// </summary>
	[ToolboxImage(typeof(Picture))]
	[DefaultBindingProperty("Image")]
	public class Picture : Box
	{
		private Image image;
		private PictureSizeMode sizeMode = PictureSizeMode.Normal;
		private ContentAlignment imageAlign = ContentAlignment.TopLeft;

		[XSerializable]
		[ReportBindable]
		[DefaultValue(null)]
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "Picture.Image", "Determines the image of the control.")]
		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		[XSerializable]
		[ReportBindable]
		[DefaultValue(PictureSizeMode.Normal)]
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "Picture.SizeMode", "Determines how the image is fitted into the control.")]
		public PictureSizeMode SizeMode
		{
			get { return sizeMode; }
			set { sizeMode = value; }
		}

		[XSerializable]
		[ReportBindable]
		[DefaultValue(ContentAlignment.TopLeft)]
		[Category("Appearance")]
		[LocalizableDescription("Reporting.Descriptions", "Picture.ImageAlign", "Determines the alignment of the image in the control.")]
		public ContentAlignment ImageAlign
		{
			get { return imageAlign; }
			set { imageAlign = value; }
		}

		/// <summary>
		/// The rectangle the image is drawn into, in document units (1/300 inch).
		/// </summary>
		public RectangleF GetImageRectangle(RectangleF content)
		{
			if (image == null)
				return RectangleF.Empty;
			SizeF natural = new SizeF(
				(float)(image.Width * 300.0 / (image.HorizontalResolution > 0 ? image.HorizontalResolution : 96)),
				(float)(image.Height * 300.0 / (image.VerticalResolution > 0 ? image.VerticalResolution : 96)));
			SizeF size;
			switch (sizeMode)
			{
				case PictureSizeMode.Stretch:
				case PictureSizeMode.StretchImage:
					return content;
				case PictureSizeMode.Zoom:
				case PictureSizeMode.ZoomImage:
				case PictureSizeMode.ZoomWarpToImageSize:
					float k = Math.Min(content.Width / natural.Width, content.Height / natural.Height);
					size = new SizeF(natural.Width * k, natural.Height * k);
					break;
				default:
					size = natural;
					break;
			}
			float x = content.X, y = content.Y;
			switch (imageAlign)
			{
				case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
					x += (content.Width - size.Width) / 2; break;
				case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
					x += content.Width - size.Width; break;
			}
			switch (imageAlign)
			{
				case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight:
					y += (content.Height - size.Height) / 2; break;
				case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
					y += content.Height - size.Height; break;
			}
			return new RectangleF(x, y, size.Width, size.Height);
		}

		protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
		{
			if (image == null)
				return;
			Graphics g = args.Graphics;
			System.Drawing.Drawing2D.GraphicsState state = g.Save();
			try
			{
				g.SetClip(contentRectangle, System.Drawing.Drawing2D.CombineMode.Intersect);
				g.DrawImage(image, GetImageRectangle(contentRectangle));
			}
			finally
			{
				g.Restore(state);
			}
		}

		protected override ReportControl CreateBlankControl()
		{
			return new Picture();
		}

		protected override void PopulateProperties(ReportControl production)
		{
			base.PopulateProperties(production);
			Picture picture = (Picture)production;
			picture.Image = Image;
			picture.SizeMode = SizeMode;
			picture.ImageAlign = ImageAlign;
		}

		public override void Render()
		{
			Picture production = (Picture)CreateBlankControl();
			PopulateProperties(production);
			RenderLocation(production);
			Engine.ProductionPage.Controls.Add(production);
		}
	}
}
