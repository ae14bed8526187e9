using System;
using System.Drawing;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Represents element, displaying one of loaded images.
    /// </summary>
    [ToolboxImage(typeof(PictureSet))]
    [Designer(typeof(Design.SpecificRecangleDesigner), typeof(ElementDesigner))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PictureSet : RectangleElement
	{
        /// <summary>
        /// The collection belongs to this element, and its images are disposed in Dispose.
        /// </summary>
        private ImageCollection images = new ImageCollection();

        /// <summary>
        /// -1 means no image is shown, which matches the DefaultValue on ImageIndex.
        /// </summary>
        private int imageIndex = -1;

        /// <summary>
        /// Collection of loaded images.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "PictureSet.ImageCollection", "Collection of Images one of which is used by the element.")]
        [XSerializable]
        [Category("Appearance")]
        public ImageCollection Images
        {
            get { return images; }
        }

        /// <summary>
        /// Index of the displaying image.
        /// </summary>
        [XSerializable]
        [Category("Appearance")]
        [LocalizableDescription("Instrumentation.Model.Description", "PictureSet.ImageIndex", "Index of the displayed Image.")]
        [Calculable]
        [DefaultValue(-1)]
        public int ImageIndex
        {
            get { return imageIndex; }
            set
            {
                // Assigning the same index skips recalculation and repaint.
                if (imageIndex != value)
                {
                    imageIndex = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Not using.
        /// </summary>
        [Browsable(false)]
        public new string Style
        {
            // Style, Fill and Stroke are hidden and inert. The getters return null and the setters
            // discard the value, because the element draws only an image.
            get { return null; }
            set {} 
        }

        /// <summary>
        /// Not using.
        /// </summary>
        /// <exclude/>
        [ExcludeDocumentation]
        [Browsable(false)]
        public new Fill Fill
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Not using.
        /// </summary>
        [Browsable(false)]
        public new Stroke Stroke
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Draws the image selected by <see cref="ImageIndex"/> within the element bounds.
        /// </summary>
        /// <param name="args">The paint arguments.</param>
        /// <param name="fill">Not used.</param>
        /// <param name="stroke">Not used.</param>
        protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
        {
            // An out-of-range index, including -1, or an empty slot draws nothing instead of
            // throwing. The image is stretched to Bounds.
            if ( (ImageIndex >= 0) && (ImageIndex < Images.Count) && (Images[ImageIndex].Image != null))
                args.Stream.DrawImage(Images[ImageIndex].Image, Bounds);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Indicates to free only the managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Null entries are skipped. Any ImageWrap still referenced elsewhere is disposed
                // too.
                foreach (ImageWrap element in images)
                    if (element != null)
                        element.Dispose();                    
            }
            base.Dispose(disposing);
        }
    }
}
