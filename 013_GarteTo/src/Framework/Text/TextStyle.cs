using System.Runtime.InteropServices;

using System.Drawing;

using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Text
{
	/// <summary>
	/// Describes the graphic style for write string.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class TextStyle
	{
		private Color textColor;
		private Color backgroundColor;
		private FontDescriptor font;
		FontStyleMode underline;

		/// <summary>
		/// Creates a new font style.
		/// </summary>
		/// <param name="font">Font</param>
		/// <param name="textColor">Text Color</param>
		/// <param name="backgroundColor">Color of the text background</param>
		public TextStyle(FontDescriptor font, Color textColor, Color backgroundColor)
		{
			// The style works on its own copy of the font.
			this.font = new FontDescriptor(font);
			// The underline of the given font is kept in Underline, and the copy's underline is
			// switched off. Font.Underline then holds only underline set after construction. When
			// copying a style, the value comes from the source's Font, not from its Underline
			// property.
			underline = font.Underline;
			Font.Underline = FontStyleMode.Off;
			this.textColor = textColor;
			this.backgroundColor = backgroundColor;
		}

		/// <summary>
		/// Creates a new font style.
		/// </summary>
		/// <param name="font">Font</param>
		/// <param name="textColor">Text color</param>
		public TextStyle(FontDescriptor font, Color textColor):this(font, textColor, defaultBackgroundColor)
		{
		}


		/// <summary>
		/// Creates a new font style.
		/// </summary>
		/// <param name="font">Font</param>
		public TextStyle(FontDescriptor font):this(font, defaultTextColor, defaultBackgroundColor)
		{
		}
		
		/// <summary>
		/// Creates a copy of existing style.
		/// </summary>
		/// <param name="textStyle">The original style.</param>
		public TextStyle(TextStyle textStyle):this(new FontDescriptor(textStyle.Font), textStyle.TextColor, textStyle.BackgroundColor)
		{
		}
		
		
		private static Color defaultTextColor = Color.Black;
		/// <summary>
		/// Alpha 0 gives a transparent background by default.
		/// </summary>
		private static Color defaultBackgroundColor = Color.FromArgb(0, Color.White);
		
		/// <summary>
		/// The text color.
		/// </summary>
		public Color TextColor
		{
			get{ return textColor; }
			set{ textColor = value; }
		}
		
		/// <summary>
		/// The color of the text background.
		/// </summary>
		public Color BackgroundColor
		{
			get{ return backgroundColor; }
			set{ backgroundColor = value; }
		}
		
		/// <summary>
		/// The font.
		/// </summary>
		public FontDescriptor Font
		{
			get{ return font; }
			set{ font = value; }
		}

		/// <summary>
		/// The underline mode of the original font.
		/// </summary>
		public FontStyleMode Underline
		{
			// Read-only; fixed when the style is constructed.
			get{ return underline;	}
		}
	}
}
