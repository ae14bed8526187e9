using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Describes the rectangle element.
	/// </summary>
	[ToolboxImage(typeof(GarteTo.Instrumentation.Model.Rectangle))]
	[ComVisible(true)]
	public class Rectangle : RectangleElement
	{
		/// <summary>
		/// Draws the rectangle.
		/// </summary>
		/// <param name="args">Arguments for drawing process.</param>
		/// <param name="fill">Fill object, containing drawing information.</param>
		/// <param name="stroke">Strok object, containing drawing information.</param>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			// The fill goes first so the outline is not painted over.
			args.Stream.FillRectangle(fill, Bounds);
			args.Stream.DrawRectangle(stroke, Bounds);
		}
	}

	/// <summary>
	/// Describes the rectangle element containg image from file or resource
	/// </summary>
	[ToolboxImage(typeof(GarteTo.Instrumentation.Model.Picture))]
	[ComVisible(true)]
	[Designer(typeof(SpecificRecangleDesigner), typeof(ElementDesigner))]
	
	public class Picture : RectangleElement
	{
		private Image image;

		/// <summary>
		/// This property is not usefull for this class and its value will be ignored.
		/// Use <see cref="Image"/> property instead.
		/// </summary>
		[Browsable(false)]
		public new Fill Fill
		{
			// A picture is drawn only from Image. Fill and Stroke always read null and ignore
			// assignments, and are hidden from the property grid.
			get { return null; }
			set { }
		}

		/// <summary>
		/// This property is not usefull for this class and its value will be ignored.
		/// </summary>
		[Browsable(false)]
		public new Stroke Stroke
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets the image used by the picture.
		/// </summary>
		/// <remarks>
		/// This is the only property that determines the appearance of <c>Picture</c> element.
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// <para>In C# code image resource could be by following way:</para>
		/// <code>picture1.Image = new Bitmap(GetType(), "Bitmap");</code>
		/// <para>
		/// <c>GetType()</c> is called to get the namespace and to reference 
		/// resources ("Bitmap" in this case) that are in the same namespace.
		/// </para>
		/// </note></example>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "Picture.Image", "The image displayed in the picture.")]
		[XSerializable]
		[Calculable]
		[Editor(typeof(System.Drawing.Design.ImageEditor),
			typeof(System.Drawing.Design.UITypeEditor))]
		public Image Image
		{
			get
			{
				// With no image of its own, the element shows its style's image, so this getter
				// can return non-null while the field is null.
				if (image == null)
				{
					GarteTo.Instrumentation.Styles.Style style = GetStyle();
					if (style != null)
						return style.Image;
				}
				return image;
			}
			set
			{
				if (image != value)
				{
					image = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]	
		public bool ShouldSerializeImage()
		{
			// Checks the field rather than the property, so an image supplied by the style is not
			// serialized.
			return image != null;
		}

		/// <summary>
		/// For internal use only.
		/// </summary>		
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetImage()
		{
			// Clearing the element's own image lets the style image show again.
			Image = null;
		}

		/// <summary>
		/// Draws the picture.
		/// </summary>
		/// <param name="args">Arguments for drawing process.</param>
		/// <param name="fill">Fill object, containing drawing information.</param>
		/// <param name="stroke">Strok object, containing drawing information.</param>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			// Nothing is drawn when neither the element nor its style supplies an image.
			if (Image != null)
			{
				args.Stream.DrawImage(Image, Bounds);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && image != null)
				image.Dispose();

			base.Dispose(disposing);
		}
	}

	/// <exclude/>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class Parameter
	{
		public Parameter()
		{ }

		[XSerializable]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[XSerializable]
		public string ElementName
		{
			get { return elementName; }
			set { elementName = value; }
		}

		[XSerializable]
		public string PropertyName
		{
			get { return propertyName; }
			set { propertyName = value; }
		}

		/// <summary>
		/// The names start as empty strings, so the getters return null only after null has been
		/// assigned.
		/// </summary>
		private string name = string.Empty;
		private string elementName = string.Empty;
		private string propertyName = string.Empty;
	}
}
