/*
 * Defines a report box that draws either an embedded image or a picture loaded from a file path,
 * scaled to fit the control. When FullPath names an existing file, the Image getter, PaintContent
 * and CalculateImageSize decode the file through GetImageFile, which can keep the file bytes in
 * memory when Buffering is on; otherwise the embedded image field is used. CalculateImageSize
 * derives the drawn size from MaxHeight, the container width and the cached pixel size of the
 * source, and it writes MaxHeight and SizeMode back as a side effect. GetImagePosition aligns that
 * size inside the content rectangle, and Render copies the properties onto a fresh control for the
 * production page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.IO;
namespace rensaFen.Reporting
{
	//
	// Summary:
	//     Represents an image control.
    [ToolboxImage(typeof(Picture))]
    [DefaultBindingProperty("FullPath")]
	public class AdvancedPicture : Box
	{
        /// <summary>
        /// Holds the file bytes while buffering is on. Every image decoded by GetImageFile reads
        /// from its own copy of these bytes.
        /// </summary>
        private MemoryStream imageStream = null;
        /// <summary>
        /// Path whose bytes are currently held in imageStream; only buffered loads in GetImageFile
        /// set it. CalculateImageSize compares it with fullPath to decide whether the cached
        /// original size is still current, so while it is unset a file-backed picture is measured
        /// again on each call.
        /// </summary>
        private string oldStreamPath;
        /// <summary>
        /// Starts as an empty string, but the FullPath setter stores null for any path that is
        /// empty or names no existing file, so the code tests it with IsNullOrEmpty.
        /// </summary>
        private string fullPath = "";
		
		/// <summary>
		/// Height of the last zoomed result in the internal unit, written by CalculateImageSize.
		/// </summary>
		private double useAsRenderHeight;

        [XSerializable]
        [Category("Dynamic Picture")]
        [DefaultValue("")]
        [GarteTo.Reporting.DOM.ReportBindable]
        [Description("Filepath including the Picture")]
        public string FullPath
        {
            get { return fullPath; }
            set {
                // The file is checked only at assignment; a file deleted later keeps its path
                // here, and ImageAvailable and GetImageFile check again.
                if (!string.IsNullOrEmpty(value) && System.IO.File.Exists(value))
                {
                    fullPath = value;
                }
                else
                {
                    fullPath = null;
                }
            }
        }

		private ContentAlignment imageAlign = ContentAlignment.MiddleCenter;

        /// <summary>
        /// The field changes only through the SizeMode setter, which stores ZoomImage for the two
        /// snap modes.
        /// </summary>
        private PictureSizeMode pictureSizeMode = PictureSizeMode.ZoomImage;

        /// <summary>
        /// Pixel size of the source image cached by CalculateImageSize; Vector.Empty means it must
        /// be measured again, and the Image setter resets it to that.
        /// </summary>
        private Vector originalImageSize = Vector.Empty;
		
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Picture.ImageAlign", "Indicates the image alignment.")]
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[ReportBindable]
		public ContentAlignment ImageAlign
		{
			get
			{
				return imageAlign;
			}
			set
			{
				imageAlign = value;
			}
		}

        /// <summary>
        /// Embedded image, used whenever fullPath is null or empty.
        /// </summary>
        private Image image;

        [Category("Dynamic Picture")]
        [DefaultValue(0.0)]
        [XSerializable]
        [GarteTo.Reporting.DOM.ReportBindable]
        [Description("Maximum Height. Adjust the Picture Size dynamically by Keeping its Ratio. X Dimension is given by the Control. X by this Value here. (Set it to 0 when you would like to use Stretch Image Mode")]
        public double MaxHeight
        {
            // The limit is in the document's metric unit; CalculateImageSize converts it to pixels
            // and may raise it to the container height.
            get { return maxHeight; }
            set { maxHeight = value; }
        }

        [XSerializable]
        [Category("Dynamic Picture")]
        [DefaultValue(false)]
        [GarteTo.Reporting.DOM.ReportBindable]
        [Description("Set to TRUE to buffer the pictures from the hard-drive. Uses more RAM but does increase render speed.")]
        public bool Buffering
        {
            get { return buffering; }
            set { buffering = value; }
        }

        /// <summary>
        /// Copies settings onto the production control. Order matters: SizeMode is set before
        /// MaxHeight because assigning StretchImage clears maxHeight, and the later MaxHeight
        /// assignment then carries the source's value over. FullPath goes through its setter, so a
        /// file missing by now leaves the copy with null.
        /// </summary>
        protected override void PopulateProperties(ReportControl production)
        {
            base.PopulateProperties(production);
            AdvancedPicture picture = production as AdvancedPicture;
            // The field is copied rather than the getter, so a file-backed picture is not decoded
            // here.
            picture.Image = image;
            picture.ImageAlign = imageAlign;
            picture.SizeMode = pictureSizeMode;
            picture.FullPath = fullPath;
            picture.MaxHeight = maxHeight;
            picture.Buffering = buffering;
        }

        [XSerializable]
        [ReportBindable]
        [DefaultValue(PictureSizeMode.ZoomImage)]
        [Category("Appearance")]
        [LocalizableDescription("Reporting.Descriptions", "Picture.SizeMode", "Indicates the picture scaling mode.")]
        public PictureSizeMode SizeMode
        {
            get
            {
                // The two snap modes are reported as ZoomImage, matching what the setter stores
                // for them.
                if (pictureSizeMode == PictureSizeMode.SnapToImageSize ||
                    pictureSizeMode == PictureSizeMode.ZoomWarpToImageSize)
                    return PictureSizeMode.ZoomImage;

                return pictureSizeMode;
            }
            set
            {
                if (value != PictureSizeMode.SnapToImageSize &&
                    value != PictureSizeMode.ZoomWarpToImageSize)
                    pictureSizeMode = value;
                else pictureSizeMode = PictureSizeMode.ZoomImage;

                // Stretching ignores any height limit, so choosing it resets maxHeight to 0;
                // CalculateImageSize in turn forces ZoomImage whenever MaxHeight is non-zero.
                if (value == PictureSizeMode.StretchImage)
                {
                    maxHeight = 0;
                }
            }
        }
		
		
		[DefaultValue(null)]
		[XSerializable]
		[ReportBindable]
		[LocalizableDescription("Reporting.Descriptions", "Picture.Image", "Determines the image.")]
        [Editor(typeof(ImageEditor), typeof(UITypeEditor))]
		[Category("Appearance")]
		public Image Image
		{
			get
			{
                // A file-backed picture is decoded anew on every read and tagged with this
                // control; NeedDispose tells the caller that it owns the result and has to dispose
                // it.
                if (!string.IsNullOrEmpty(fullPath))
                {
                    Image bmp = GetImageFile(fullPath);
                    // GetImageFile returns null when the file is gone or cannot be decoded; a
                    // decode failure also clears FullPath, so later reads fall back to the
                    // embedded image.
                    if (bmp == null)
                    {
                        return null;
                    }
                    else
                    {
                        bmp.Tag = this;
                        return bmp;
                    }
                }

                return image;
			}
			set
			{
				// Replacing the image invalidates the cached pixel size, so the next size
				// calculation measures the new one.
				image = value;
				originalImageSize = Vector.Empty;
			}
		}

        public bool NeedDispose
        {
            get
            {
                // True when the Image getter decodes from the file instead of returning the field.
                return !string.IsNullOrEmpty(fullPath);
            }
        }

        public bool ImageAvailable
        {
            get
            {
                // The file's existence is checked on each call, not only when FullPath was set.
                return (
                    (image != null) ||
                    (!string.IsNullOrEmpty(fullPath) && System.IO.File.Exists(fullPath))
                );
            }
        }

        /// <summary>
        /// Builds the file-dialog filter used by RunPropertyDesigner: the entry for this editor,
        /// followed by one entry for each extender type, joined with '|'.
        /// </summary>
        private class FilterString : ImageEditor
        {
            public string GetFilterString()
            {
                string text = ImageEditor.CreateFilterEntry(this);
                for (int i = 0; i < base.GetImageExtenders().Length; i++)
                {
                    // Each extender type is instantiated, non-public constructors included, only
                    // to ask it for its filter entry; entries are added only for instances derived
                    // from UITypeEditor that are not UITypeEditor itself.
                    ImageEditor o = (ImageEditor)Activator.CreateInstance(base.GetImageExtenders()[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.CreateInstance, null, null, null);
                    Type typeFromHandle = typeof(UITypeEditor);
                    Type type = o.GetType();
                    if (!typeFromHandle.Equals(type) && o != null && typeFromHandle.IsInstanceOfType(o))
                    {
                        text = text + "|" + ImageEditor.CreateFilterEntry(o);
                    }
                }
                return text;
            }
        }

        /// <summary>
        /// Redraws the source at width by height with high-quality bicubic settings and returns the
        /// new bitmap, which the caller owns. The source is disposed on success; on any exception
        /// null is returned and this method does not dispose the source.
        /// </summary>
        protected Image GenerateThumbNail(Image oImg, int width, int height) {
        
            try
            {
                Bitmap oBitmap = new Bitmap(width, height);
                Graphics graphLI = Graphics.FromImage(oBitmap);

                graphLI.CompositingQuality = CompositingQuality.HighQuality;
                graphLI.SmoothingMode=SmoothingMode.HighQuality;
                graphLI.InterpolationMode=InterpolationMode.HighQualityBicubic;
                graphLI.PixelOffsetMode=PixelOffsetMode.HighQuality;

                Rectangle rectDestination = new Rectangle(0, 0, width, height);

                graphLI.DrawImage( oImg, rectDestination );
                
                oImg.Dispose();

                return oBitmap;
                        
            } catch (Exception) {
                return null;
            }
        }

		
		/// <summary>
		/// Returns (0,0) when there is neither an embedded image nor an existing file; otherwise it
		/// sizes the picture against the control's Size.
		/// </summary>
		public Vector GetImageSize()
		{
            if (!ImageAvailable)
            {
                return new Vector(0, 0);
            }
            else
            {
                return CalculateImageSize(Size.Width, Size.Height);
            }
		}

        private double maxHeight = 0;
        private bool buffering = false;
        /// <summary>
        /// Computes the drawn size in the internal unit. It may change SizeMode and MaxHeight on
        /// the way, so repeated calls see the values left by earlier ones.
        /// </summary>
        protected Vector CalculateImageSize(double containerWidth, double containerHeight)
        {
            // Any height limit implies proportional zooming, so the mode is switched to ZoomImage
            // before the stretch test below.
            if (MaxHeight != 0)
            {
                SizeMode = PictureSizeMode.ZoomImage;
            }

            if (SizeMode == PictureSizeMode.StretchImage)
            {
                return new Vector(containerWidth, containerHeight);
            }
            // Container height in the document's metric unit, rounded to 4 places. When it exceeds MaxHeight by
            // more than 0.001, or no limit is set, MaxHeight is raised to it. MaxHeight is
            // therefore never below the container height after this step.
            double x = System.Math.Round(GarteTo.Framework.Drawing.Unit.Convert(containerHeight, GarteTo.Framework.Drawing.Unit.InternalUnit, base.Document.MetricUnit),4);
            if (x - MaxHeight > 0.001 || MaxHeight == 0)
            {

                MaxHeight = x;
            }
            // After the step above, MaxHeight is positive whenever the container height rounds to
            // a positive value, so this zoom branch handles almost every case, file-backed or
            // embedded.
            if (!string.IsNullOrEmpty(fullPath) || MaxHeight > 0)
            {



                // The source pixel size is measured only when the cache is empty or the path
                // differs from the last buffered one; a file that fails to decode yields (0,0).
                if (this.originalImageSize == Vector.Empty || oldStreamPath != this.fullPath)
                {
                    if (!string.IsNullOrEmpty(FullPath))
                    {
                        // The image is decoded only to read its dimensions and is disposed right
                        // after.
                        using (Image image = GetImageFile(fullPath))
                        {
                            if (image == null)
                            {
                                return new Vector(0, 0);
                            }
                            this.originalImageSize = new Vector(image.Width, image.Height);
                        }
                    }
                    else
                    {
                        // Reached when fullPath is empty, so the getter returns the embedded
                        // image.
                        if (Image == null)
                        {
                            return new Vector(0, 0);
                        }
                        this.originalImageSize = new Vector(Image.Width, Image.Height);
                    }
                }
                // Reached with maxHeight 0 only when the container height rounds to 0.
                double newHoehe = maxHeight;
                // Falls back to the unrounded container height and stores it as the new limit.
                if (maxHeight == 0)
                {
                    newHoehe = GarteTo.Framework.Drawing.Unit.Convert(containerHeight, GarteTo.Framework.Drawing.Unit.InternalUnit, base.Document.MetricUnit);
                    maxHeight = newHoehe; 
                }

                //Mein Bild sollte in den Vorgegebenen Muss-Dimensionen bleiben. 
                //Image über Dateinamen 
                int maxPixelHeight = (int)GarteTo.Framework.Drawing.Unit.Convert(newHoehe, base.Document.MetricUnit, GarteTo.Framework.Drawing.Unit.Pixel);
                int imageSourceHeight = (int)originalImageSize.Height;
                int imageSourceWidth = (int)originalImageSize.Width;
                // The height limit is applied first, keeping the aspect ratio with integer
                // arithmetic. Example: an 800x600 px source with a 300 px limit becomes 400x300.
                if (imageSourceHeight > maxPixelHeight)
                {
                    imageSourceWidth = imageSourceWidth * maxPixelHeight / imageSourceHeight;
                    imageSourceHeight = maxPixelHeight;
                }

                //So das Bild darf max. die Containergrösse haben 
                int widthOfContainer = (int)GarteTo.Framework.Drawing.Unit.Convert(containerWidth, GarteTo.Framework.Drawing.Unit.InternalUnit, GarteTo.Framework.Drawing.Unit.Pixel);
                // Then the result is shrunk to the container width. Continuing the example with a
                // 200 px wide container: height 300*200/400 = 150 and width 200. Neither step
                // enlarges the image.
                if (imageSourceWidth > widthOfContainer)
                {
                    imageSourceHeight = (int)((imageSourceHeight * widthOfContainer) / imageSourceWidth);
                    imageSourceWidth = (int)(widthOfContainer);
                }

                // The pixel result is converted back to the internal unit, and its height is also
                // kept in useAsRenderHeight.
                Vector vector_NewSize = new Vector(GarteTo.Framework.Drawing.Unit.Convert((double)((int)imageSourceWidth),GarteTo.Framework.Drawing.Unit.Pixel, GarteTo.Framework.Drawing.Unit.InternalUnit), GarteTo.Framework.Drawing.Unit.Convert((double)((int)imageSourceHeight),GarteTo.Framework.Drawing.Unit.Pixel, GarteTo.Framework.Drawing.Unit.InternalUnit));
                useAsRenderHeight = vector_NewSize.Height;
                return vector_NewSize;
            }

            // Reached only when there is no file path and MaxHeight is not positive after the
            // steps above.
            if (Image == null)
            {
                return new Vector(0, 0);
            }
            // The size is the physical dimension divided by the resolution, then multiplied by
            // 300. Example: 600x300 at 96 per unit of resolution gives 1875x937.5.
            Vector physicalSize = (Vector)Image.PhysicalDimension;
            physicalSize.X /= Image.HorizontalResolution;
            physicalSize.Y /= Image.VerticalResolution;
            physicalSize *= 300.0;
            return physicalSize;
        }

		
		
		
		/// <summary>
		/// Render height is the computed image height, so a zoomed picture reports the height it
		/// will be drawn at rather than the box height.
		/// </summary>
		protected override void CalculateRenderHeight()
		{
			base.RenderHeight = GetImageSize().Height;
		}

        /// <summary>
        /// Places the computed size inside ContentRectangle according to ImageAlign. Example:
        /// content X 10, width 100 and image width 40 give a centred X of 40. An image larger than
        /// the content area starts before the content origin, and an alignment not listed leaves
        /// the default vector.
        /// </summary>
        public Vector GetImagePosition()
        {


            Vector vector_ImagePosition = new Vector();
            Vector vector_ImageSize = GetImageSize();
            switch (ImageAlign)
            {
                case ContentAlignment.BottomCenter:
                    vector_ImagePosition.X = ContentRectangle.X + (ContentRectangle.Width - vector_ImageSize.Width) / 2.0;
                    vector_ImagePosition.Y = ContentRectangle.Y + ContentRectangle.Height - vector_ImageSize.Height;
                    break;
                case ContentAlignment.BottomLeft:
                    vector_ImagePosition.X = ContentRectangle.X;
                    vector_ImagePosition.Y = ContentRectangle.Y + ContentRectangle.Height - vector_ImageSize.Height;
                    break;
                case ContentAlignment.BottomRight:
                    vector_ImagePosition.X = ContentRectangle.X + ContentRectangle.Width - vector_ImageSize.Width;
                    vector_ImagePosition.Y = ContentRectangle.Y + ContentRectangle.Height - vector_ImageSize.Height;
                    break;
                case ContentAlignment.MiddleCenter:
                    vector_ImagePosition.X = ContentRectangle.X + (ContentRectangle.Width - vector_ImageSize.Width) / 2.0;
                    vector_ImagePosition.Y = ContentRectangle.Y + (ContentRectangle.Height - vector_ImageSize.Height) / 2.0;
                    break;
                case ContentAlignment.MiddleLeft:
                    vector_ImagePosition.X = ContentRectangle.X;
                    vector_ImagePosition.Y = ContentRectangle.Y + (ContentRectangle.Height - vector_ImageSize.Height) / 2.0;
                    break;
                case ContentAlignment.MiddleRight:
                    vector_ImagePosition.X = ContentRectangle.X + ContentRectangle.Width - vector_ImageSize.Width;
                    vector_ImagePosition.Y = ContentRectangle.Y + (ContentRectangle.Height - vector_ImageSize.Height) / 2.0;
                    break;
                case ContentAlignment.TopCenter:
                    vector_ImagePosition.X = ContentRectangle.X + (ContentRectangle.Width - vector_ImageSize.Width) / 2.0;
                    vector_ImagePosition.Y = ContentRectangle.Y;
                    break;
                case ContentAlignment.TopLeft:
                    vector_ImagePosition.X = ContentRectangle.X;
                    vector_ImagePosition.Y = ContentRectangle.Y;
                    break;
                case ContentAlignment.TopRight:
                    vector_ImagePosition.X = ContentRectangle.X + ContentRectangle.Width - vector_ImageSize.Width;
                    vector_ImagePosition.Y = ContentRectangle.Y;
                    break;
            }
            return vector_ImagePosition;
        }
		/// <summary>
		/// Produces a separate control on the production page: a blank AdvancedPicture receives the
		/// copied properties and the rendered location before it is added.
		/// </summary>
		public override void Render()
		{
			AdvancedPicture picture = (AdvancedPicture)this.CreateBlankControl();
            PopulateProperties(picture);
            RenderLocation(picture);
			base.Engine.ProductionPage.Controls.Add(picture);
		}


        /// <summary>
        /// Embedded images go through PaintImageContent and follow SizeMode; file-backed images are
        /// decoded for this paint only, drawn at the aligned computed size and disposed afterwards.
        /// </summary>
        protected override void PaintContent(PaintArguments args, System.Drawing.RectangleF contentRectangle)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                this.PaintImageContent(args, contentRectangle);
            }
            else
            {
                using (Image image = GetImageFile(this.fullPath))
                {
                    if (image == null)
                    {
                        return;
                    }

                    Graphics graphics = args.Graphics;

                    double epsilon = 0.001;

                    VectorRectangle imageBounds = new VectorRectangle(this.GetImagePosition(), this.GetImageSize());
                    // A size at or below 0.001 in either direction is not drawn.
                    if ((Math.Abs(imageBounds.Width) > epsilon) && (Math.Abs(imageBounds.Height) > epsilon))
                    {
                        try
                        {
                            // A GDI+ failure while drawing is swallowed and leaves the area blank.
                            graphics.DrawImage(image, (System.Drawing.RectangleF)imageBounds);
                        }
                        catch (ExternalException)
                        {
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Draws only the embedded image field, clipped to the image bounds intersected with the
        /// content rectangle. A clone is drawn and disposed, so the field itself is not passed to
        /// DrawImage.
        /// </summary>
        protected void PaintImageContent(PaintArguments args, System.Drawing.RectangleF contentRectangle)
        {
            if (image == null) return;

            VectorRectangle imageBounds = VectorRectangle.Empty;

            switch (pictureSizeMode)
            {
                case PictureSizeMode.StretchImage:
                    imageBounds = (VectorRectangle)contentRectangle;
                    break;
                case PictureSizeMode.ZoomImage:
                    imageBounds = new VectorRectangle(GetImagePosition(), GetImageSize());
                    break;
                case PictureSizeMode.SnapToImageSize:
                    imageBounds = new VectorRectangle(GetImagePosition(), GetImageSize());
                    // This mode resizes the control to the image plus margins, then takes the new
                    // content rectangle for clipping.
                    Size = new Vector(imageBounds.Width + Margins.Left + Margins.Right, imageBounds.Height + Margins.Top + Margins.Bottom);
                    contentRectangle = (System.Drawing.RectangleF)ContentRectangle;
                    break;
            }

            if (Math.Abs(imageBounds.Width) <= 0.001 || Math.Abs(imageBounds.Height) <= 0.001)
            {
                return;
            }
            Graphics g = args.Graphics;
            GraphicsPath p = new GraphicsPath();
            p.AddRectangle((System.Drawing.RectangleF)imageBounds);
            g.SetClip(p);
            g.IntersectClip(contentRectangle);


            Image img = (Image)image.Clone();
            try
            {
                g.DrawImage(img, (System.Drawing.RectangleF)imageBounds);

                g.ResetClip();
            }
            catch (ExternalException)
            { }
            finally 
            {
                if (img != null)
                    img.Dispose();
            }
        }

        /// <summary>
        /// Returns a new Image decoded from the file at path, or null when the path is empty, the
        /// file is missing or decoding fails. Each Image is built over its own MemoryStream, which
        /// GDI+ needs for the image's lifetime, so the stream is not closed here; colour management
        /// and data validation are turned off.
        /// </summary>
        protected Image GetImageFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                return null;
            }
            try
            {
                if (buffering == true)
                {
                    // The file is read once per path. Every call still returns a new Image over
                    // its own copy of the buffered bytes, which the caller has to dispose.
                    if (imageStream == null || oldStreamPath != path)
                    {
                        imageStream = new MemoryStream(File.ReadAllBytes(path));
                        oldStreamPath = path;
                    }
                    return Image.FromStream(new MemoryStream(imageStream.ToArray()), false, false);
                }

                return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)), false, false);
            }
            catch (Exception)
            {
                // On failure the buffer is dropped and FullPath is cleared through its setter, so
                // the control falls back to the embedded image until a new path is set.
                imageStream = null;
                FullPath = null;
                return null;
            }
        }

		protected override ReportControl CreateBlankControl()
		{
			// Render uses this to create the production copy.
			return new AdvancedPicture();
		}

		//
		// Summary:
		//     Runs a designer to edit a localizable property of the object in the designer.
		//
		// Parameters:
		//   service:
		//     An IDesignerService instance through which some designer operations may be performed.
		public override void RunPropertyDesigner(IReportDesignerService service)
		{
            // Lets the designer pick an image file, reads it whole into memory and assigns it as
            // the embedded image.
            LayoutHelper.FileDialogWrapper fileDialogWrapper = new LayoutHelper.FileDialogWrapper(LayoutHelper.FileDialogWrapper.DialogType.ForOpening);

			fileDialogWrapper.Filter = new FilterString().GetFilterString();
			if (fileDialogWrapper.ShowDialog())
			{
				// The file is read fully and closed before decoding, so the Image depends only on
				// the MemoryStream and the file is not held open.
				FileStream fileStream = new FileStream(fileDialogWrapper.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				byte[] array = new byte[fileStream.Length];
				fileStream.Read(array, 0, (int)fileStream.Length);
				fileStream.Close();
				MemoryStream stream = new MemoryStream(array);
				Image image = Image.FromStream(stream);
				if (service != null)
				{
					// The command records the new image and the current Image value as the old
					// one; for a file-backed picture that old value is a freshly decoded file
					// image. It is registered before the property changes.
					service.AddCommand(new ChangePropertyCommand(this, "Image", image, Image));
				}
				Image = image;
			}
		}
	}
}
