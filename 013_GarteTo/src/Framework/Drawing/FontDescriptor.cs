using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Describes a font by family, size in points and the style flags; GetFont makes the GDI+
	/// font. A flag left at Default is off.
	/// </summary>
	[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.FontDescriptorConverter))]
	[Editor(typeof(GarteTo.Framework.Drawing.Design.FontDescriptorEditor), typeof(UITypeEditor))]
	[ComVisible(true)]
	public class FontDescriptor
	{
		private string familyName = "Arial";
		private float size = 10;
		private FontStyleMode bold = FontStyleMode.Default;
		private FontStyleMode italic = FontStyleMode.Default;
		private FontStyleMode underline = FontStyleMode.Default;
		private FontStyleMode strikeout = FontStyleMode.Default;

		public FontDescriptor()
		{
		}

		public FontDescriptor(FontDescriptor font)
		{
			if(font == null)
				throw ExceptionBuilder.ArgumentNull("font");
			this.familyName = font.familyName;
			this.size = font.size;
			this.bold = font.bold;
			this.italic = font.italic;
			this.underline = font.underline;
			this.strikeout = font.strikeout;
		}

		public FontDescriptor(string familyName, float size)
		{
			this.familyName = familyName;
			this.size = size;
		}

		public FontDescriptor(string familyName, float size, FontStyleMode bold, FontStyleMode italic, FontStyleMode underline)
			: this(familyName, size)
		{
			this.bold = bold;
			this.italic = italic;
			this.underline = underline;
		}

		public FontDescriptor(string familyName, float size, FontStyleMode bold, FontStyleMode italic, FontStyleMode underline, FontStyleMode strikeout)
			: this(familyName, size, bold, italic, underline)
		{
			this.strikeout = strikeout;
		}

		public FontDescriptor(Font font)
			: this(font.FontFamily.Name, font.SizeInPoints,
				font.Bold ? FontStyleMode.On : FontStyleMode.Off, font.Italic ? FontStyleMode.On : FontStyleMode.Off,
				font.Underline ? FontStyleMode.On : FontStyleMode.Off, font.Strikeout ? FontStyleMode.On : FontStyleMode.Off)
		{
		}

		[LocalizableDescription("Framework.Desriptions", "FontDescriptor.FamilyName", "Indicates the font family name.")]
		[TypeConverter(typeof(GarteTo.Framework.Drawing.Design.FontDescriptorFamilyNameConverter))]
		[XSerializable]
		public string FamilyName
		{
			get { return familyName; }
			set { familyName = value; }
		}

		[LocalizableDescription("Framework.Desriptions", "FontDescriptor.Size", "Indicates the font size in points.")]
		[XSerializable]
		public double Size
		{
			get { return size; }
			set { size = (float)value; }
		}

		[XSerializable]
		[DefaultValue(FontStyleMode.Default)]
		public FontStyleMode Bold
		{
			get { return bold; }
			set { bold = value; }
		}

		[XSerializable]
		[DefaultValue(FontStyleMode.Default)]
		public FontStyleMode Italic
		{
			get { return italic; }
			set { italic = value; }
		}

		[XSerializable]
		[DefaultValue(FontStyleMode.Default)]
		public FontStyleMode Underline
		{
			get { return underline; }
			set { underline = value; }
		}

		[XSerializable]
		[DefaultValue(FontStyleMode.Default)]
		public FontStyleMode Strikeout
		{
			get { return strikeout; }
			set { strikeout = value; }
		}

		[Browsable(false)]
		public FontStyle Style
		{
			get
			{
				FontStyle style = FontStyle.Regular;
				if(bold == FontStyleMode.On) style |= FontStyle.Bold;
				if(italic == FontStyleMode.On) style |= FontStyle.Italic;
				if(underline == FontStyleMode.On) style |= FontStyle.Underline;
				if(strikeout == FontStyleMode.On) style |= FontStyle.Strikeout;
				return style;
			}
		}

		/// <summary>
		/// Makes the GDI+ font; the caller disposes it.
		/// </summary>
		/// <summary>
		/// Nothing is cached: each GetFont makes a font that its caller disposes.
		/// </summary>
		public void Dispose()
		{
		}

		public Font GetFont()
		{
			return new Font(familyName, size > 0 ? size : 1, Style, GraphicsUnit.Point);
		}

		public override bool Equals(object obj)
		{
			FontDescriptor other = obj as FontDescriptor;
			return other != null && other.familyName == familyName && other.size == size && other.bold == bold
				&& other.italic == italic && other.underline == underline && other.strikeout == strikeout;
		}

		public override int GetHashCode()
		{
			return (familyName ?? "").GetHashCode() ^ size.GetHashCode();
		}

		public override string ToString()
		{
			return familyName + "; " + size.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
		}
	}

	/// <summary>
	/// The four lines around a rectangle.
	/// </summary>
	[Editor(typeof(GarteTo.Framework.Drawing.Design.BorderEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	public class Border : Atom, ICloneable
	{
		private BorderLine topLine = new BorderLine(LineStyle.None, Color.Black, 1);
		private BorderLine bottomLine = new BorderLine(LineStyle.None, Color.Black, 1);
		private BorderLine leftLine = new BorderLine(LineStyle.None, Color.Black, 1);
		private BorderLine rightLine = new BorderLine(LineStyle.None, Color.Black, 1);

		public Border()
		{
		}

		public Border(BorderLine all)
		{
			All = all;
		}

		[XSerializable]
		public BorderLine TopLine { get { return topLine; } set { topLine = value; } }

		[XSerializable]
		public BorderLine BottomLine { get { return bottomLine; } set { bottomLine = value; } }

		[XSerializable]
		public BorderLine LeftLine { get { return leftLine; } set { leftLine = value; } }

		[XSerializable]
		public BorderLine RightLine { get { return rightLine; } set { rightLine = value; } }

		/// <summary>
		/// Reads the top line; setting it sets all four.
		/// </summary>
		[Browsable(false)]
		public BorderLine All
		{
			get { return topLine; }
			set { topLine = bottomLine = leftLine = rightLine = value; }
		}

		[Browsable(false)]
		public bool AllLinesSameStyle
		{
			get { return topLine.Equals(bottomLine) && topLine.Equals(leftLine) && topLine.Equals(rightLine); }
		}

		/// <summary>
		/// Draws the four lines on the edges of the rectangle; line widths are scaled by the unit.
		/// </summary>
		public void DrawBorder(Graphics g, RectangleF rect)
		{
			DrawBorder(g, rect, Unit.Document);
		}

		public void DrawBorder(Graphics g, RectangleF rect, Unit unit)
		{
			DrawLine(g, topLine, unit, rect.Left, rect.Top, rect.Right, rect.Top);
			DrawLine(g, bottomLine, unit, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
			DrawLine(g, leftLine, unit, rect.Left, rect.Top, rect.Left, rect.Bottom);
			DrawLine(g, rightLine, unit, rect.Right, rect.Top, rect.Right, rect.Bottom);
		}

		private static void DrawLine(Graphics g, BorderLine line, Unit unit, float x1, float y1, float x2, float y2)
		{
			using(Pen pen = line.CreatePen(unit))
			{
				if(pen != null)
					g.DrawLine(pen, x1, y1, x2, y2);
			}
		}

		public override object Clone()
		{
			Border clone = new Border();
			clone.topLine = topLine;
			clone.bottomLine = bottomLine;
			clone.leftLine = leftLine;
			clone.rightLine = rightLine;
			return clone;
		}

		public override bool Equals(object obj)
		{
			Border other = obj as Border;
			return other != null && other.topLine.Equals(topLine) && other.bottomLine.Equals(bottomLine)
				&& other.leftLine.Equals(leftLine) && other.rightLine.Equals(rightLine);
		}

		public override int GetHashCode()
		{
			return 0;
		}
	}
}
