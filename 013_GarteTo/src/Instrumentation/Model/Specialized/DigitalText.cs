using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Specialized.Design;

namespace GarteTo.Instrumentation.Model.Specialized
{
	/// <summary>
	/// Represents simple text in segmented digital style.
	/// </summary>
	[ComVisible(true)]
	[ToolboxImage(typeof(DigitalText))]
	[Designer(typeof(DigitalTextDesigner), typeof(ElementDesigner))]
	public class DigitalText : RectangleElement
	{
		private string text = "Digital Text";
		private byte[] matrix;
		private Vector segmentSize = new Vector(10, 10);
		private Vector segmentSpaces = new Vector(2, 2);
		private FontDescriptor font;
		private Color activeColor = Color.Lime;
		private Color inactiveColor = Color.DarkSlateGray;
		private bool digitalBackgroundVisible;
		private int textVerticalOffset;
		private int textHorizontalOffset;

		/// <summary>
		/// Initializes a new instance of the <see cref="DigitalText"/> class 
		/// with default parameters.
		/// </summary>
		public DigitalText()
			: base()
		{
		}

		#region Private methods

        /// <summary>
        /// Without a font nothing is drawn, not even the inactive segments.
        /// </summary>
        private void PaintString(GraphicStream stream, Vector position)
		{
			if (Font == null)
				return;
			// Each cell is one segment with a space on both sides. With the defaults that is 2*2 +
			// 10 = 14 pixels per cell.
			int segmentWidthBound =
				(int)(2 * SegmentSpaces.Width + SegmentSize.Width);
			int segmentHeightBound =
				(int) (2 * SegmentSpaces.Height + SegmentSize.Height);
			// Integer division drops a partial cell, so a width of 100 gives 7 whole cells of 14.
			int horizontalSegmentsCount = (int) (Bounds.Width / segmentWidthBound);
			int verticalSegmentsCount = (int) (Bounds.Height / segmentHeightBound);
			// The text bitmap is rendered at twice the font height and gives each character a
			// square of that height. The same formula is in GetMatrix, so the two must stay in
			// step.
			int fontHeight;
			using (Font gdiFont = Font.GetFont())
				fontHeight = 2 * gdiFont.Height;
			int fontWidth = fontHeight * Text.Length;
			// The matrix is cached until Text, Font or Calculate drops it. It stays null for empty
			// text, but then fontWidth is 0, the range test below never passes, and the matrix is
			// never indexed.
			if (matrix == null)
				matrix = GetMatrix();
			for (int i = 0; i < horizontalSegmentsCount; i++)
			{
				for (int j = 0; j < verticalSegmentsCount; j++)
				{
					// Every bitmap pixel maps to one cell, shifted by the offsets in cells. Cells
					// outside the text rectangle are only drawn as inactive.
					if (i >= TextHorizontalOffset && i < fontWidth + TextHorizontalOffset
						&& j >= TextVerticalOffset && j < fontHeight + TextVerticalOffset)
					{
						// The matrix holds 4 bytes per pixel, row by row, fontWidth pixels wide.
						// For example, row 1 and column 2 with fontWidth 40 start at byte
						// 4*(1*40+2) = 168.
						Color matrixColor = Color.FromArgb(
							matrix[4 * ((j - TextVerticalOffset) * fontWidth + i - TextHorizontalOffset) + 3],
							matrix[4 * ((j - TextVerticalOffset) * fontWidth + i - TextHorizontalOffset)],
							matrix[4 * ((j - TextVerticalOffset) * fontWidth + i - TextHorizontalOffset) + 1],
							matrix[4 * ((j - TextVerticalOffset) * fontWidth + i - TextHorizontalOffset) + 2]
							);
						// Only "not opaque black" matters here. The bitmap is filled black and the
						// text is drawn white without antialiasing, so every pixel is one or the
						// other.
						if ((matrixColor.R != Color.Black.R) ||
							(matrixColor.G != Color.Black.G) ||
							(matrixColor.B != Color.Black.B) ||
							(matrixColor.A != Color.Black.A)
							)
							stream.FillRectangle(
								new SolidFill(ActiveColor),
								new VectorRectangle(
									position.X + segmentWidthBound * i + SegmentSpaces.Width,
									position.Y + segmentHeightBound * j + SegmentSpaces.Height,
									SegmentSize.Width,
									SegmentSize.Height
								)
							);
						else if (DigitalBackgroundVisible)
							stream.FillRectangle(
								new SolidFill(InactiveColor),
								new VectorRectangle(
									position.X + segmentWidthBound * i + SegmentSpaces.Width,
									position.Y + segmentHeightBound * j + SegmentSpaces.Height,
									SegmentSize.Width,
									SegmentSize.Height
								)
							);
					}
					else if (DigitalBackgroundVisible)
						stream.FillRectangle(
							new SolidFill(InactiveColor),
							new VectorRectangle(
								position.X + segmentWidthBound * i + SegmentSpaces.Width,
								position.Y + segmentHeightBound * j + SegmentSpaces.Height,
								SegmentSize.Width,
								SegmentSize.Height
							)
						);
				}
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Resets the cached matrix bits and recalculates the element.
		/// </summary>
		protected override void Calculate()
		{
			// The font can come from the style, and style changes never pass through the Font
			// setter. Dropping the cache here makes the next paint render the text again.
			ResetMatrix();
			base.Calculate();
		}

		#endregion

		#region Private methods

		private byte[] GetMatrix()
		{
			// These must match PaintString's sizes, because it indexes the matrix with the same
			// fontWidth.
			int fontHeight;
			using (Font gdiFont = Font.GetFont())
				fontHeight = 2 * gdiFont.Height;
			int fontWidth = fontHeight * Text.Length;
			// Empty text or a zero font height gives no bitmap, and null is returned.
			if ((fontWidth > 0) && (fontHeight > 0)) 
			{
				// A Bitmap built from width and height alone is 32 bits per pixel. Its rows are
				// therefore exactly width*4 bytes, which the single flat copy below relies on.
				Bitmap matrix = new Bitmap(fontWidth, fontHeight);
				Graphics graphics = Graphics.FromImage(matrix);
				graphics.FillRectangle(Brushes.Black, 0, 0, fontWidth, fontHeight);
				// Single-bit rendering keeps pixels purely black or white, so each one maps
				// cleanly to lit or unlit.
				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
				using (Font font = Font.GetFont())
				{
					graphics.DrawString(Text, font, Brushes.White, 0, 0);
				}
				System.Drawing.Rectangle bitmapPixelsDataRectangle = new System.Drawing.Rectangle(0, 0, matrix.Width, matrix.Height);
				System.Drawing.Imaging.BitmapData matrixData = matrix.LockBits(
					bitmapPixelsDataRectangle, System.Drawing.Imaging.ImageLockMode.ReadWrite, matrix.PixelFormat);
				IntPtr matrixPointer = matrixData.Scan0;
				int totalPixels = fontWidth * fontHeight * 4;
				byte[] bitmapPixels = new byte[totalPixels];
				System.Runtime.InteropServices.Marshal.Copy(
					matrixPointer, bitmapPixels, 0, totalPixels);
				matrix.UnlockBits(matrixData);
				graphics.Dispose();
				matrix.Dispose();
				return bitmapPixels;
			}
			return null;
		}

		private void ResetMatrix()
		{
			matrix = null;
		}

		#endregion

		#region override methods

		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			VectorRectangle bounds = new VectorRectangle(Bounds.Location, Bounds.Size);
			Vector position = new Vector(Bounds.Location.X, Bounds.Location.Y);
			args.Stream.FillRectangle(fill, bounds);
			args.Stream.DrawRectangle(stroke, bounds);
			// Segments are painted clipped to the element, and the clip is replaced with an empty
			// rectangle right after.
			args.Stream.ClipRectangle(bounds);
			PaintString(args.Stream, position);
			args.Stream.ClipRectangle(VectorRectangle.Empty);
		}

		#endregion

		/// <summary>
		/// Gets or sets a value indicating text displayed on the element.
		/// </summary>
		[XSerializable]
		[Category("Geometry")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.Text",
			"Determines the displayed text.")]
		[System.ComponentModel.DefaultValue("Digital Text")]
		[Calculable]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				if (text != value)
				{
					text = value;

					ResetMatrix();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating segment size.
		/// </summary>
		[XSerializable]
		[Category("Geometry")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.SegmentSize",
			"Determines the segment size.")]
		[Calculable]
		public Vector SegmentSize
		{
			get
			{
				return segmentSize;
			}
			set
			{
				if (segmentSize != value)
				{
					// Size, spacing, colors and offsets only change how the matrix is laid out, so
					// the cached matrix is kept.
					segmentSize = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating spaces between the segments.
		/// </summary>
		[XSerializable]
		[Category("Geometry")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.SegmentSpaces",
			"Determines spaces between the segments.")]
		[Calculable]
		public Vector SegmentSpaces
		{
			get
			{
				return segmentSpaces;
			}
			set
			{
				if (segmentSpaces != value)
				{
					segmentSpaces = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font used to display text in the element.
		/// </summary>
		/// <value>
		/// The font used to display text in the element.
		/// If property is not set, font is taken from the element style.
		/// </value>
		/// <remarks>
		/// Default value is <see langword="null"/> reference.
		/// </remarks>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.Font",
			"The font used to display text in the DigitalText.")]
		public FontDescriptor Font
		{
			get
			{
				// When no font is set, the style's font is used and the field stays null.
				if (font == null)
				{
					GarteTo.Instrumentation.Styles.Style captionStyle = GetStyle();
					if (captionStyle != null)
						return captionStyle.Font;
				}
				return font;
			}
			set
			{
				// This compares references, so assigning an equal but distinct descriptor still
				// rebuilds the matrix.
				if (!ReferenceEquals(font, value))
				{
					font = value;

					ResetMatrix();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="Font"/> property should be persisted.
		/// </summary>
		/// <value>
		/// This method returns <see langword="false"/> if font is not set; 
		/// otherwise, <see langword="true"/>.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializeFont()
		{
			// This checks the field, not the property, so a font inherited from the style is never
			// persisted.
			return font != null;
		}

		/// <summary>
		/// Resets the <see cref="Font"/> property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetFont()
		{
			// This goes through the setter so the cached matrix is dropped and the style font
			// takes over.
			Font = null;
		}

		/// <summary>
		/// Gets or sets a value indicating color of the active segments.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.ActiveColor",
			"Determines the color of active segments.")]
		[System.ComponentModel.DefaultValue(typeof(Color), "Lime")]
		[Calculable]
		public Color ActiveColor
		{
			get
			{
				return this.activeColor;
			}
			set
			{
				if (activeColor != value)
				{
					activeColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating color of the inactive segments.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.InactiveColor",
			"Determines the color of inactive segments.")]
		[System.ComponentModel.DefaultValue(typeof(Color), "DarkSlateGray")]
		[Calculable]
		public Color InactiveColor
		{
			get
			{
				return this.inactiveColor;
			}
			set
			{
				if (inactiveColor != value)
				{
					inactiveColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the segments matrix should be drawn.
		/// </summary>
		[XSerializable]
		[Category("Appearance")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.DigitalBackgroundVisible",
			"Determines if the segments matrix should be drawn.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool DigitalBackgroundVisible
		{
			get
			{
				return this.digitalBackgroundVisible;
			}
			set
			{
				if (digitalBackgroundVisible != value)
				{
					digitalBackgroundVisible = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the text vertical offset in the 
		/// segments relatively to the top left corner.
		/// </summary>
		[XSerializable]
		[Category("Geometry")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.TextVerticalOffset",
			"Determines the text vertical offset in the segments relatively to the top left corner.")]
		[System.ComponentModel.DefaultValue(0)]
		[Calculable]
		public int TextVerticalOffset
		{
			get
			{
				return this.textVerticalOffset;
			}
			set
			{
				if (textVerticalOffset != value)
				{
					textVerticalOffset = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the text horizontal offset in the 
		/// segments relatively to the top left corner.
		/// </summary>
		[XSerializable]
		[Category("Geometry")]
		[LocalizableDescription(
			"Instrumentation.Model.Description",
			"DigitalText.TextHorizontalOffset",
			"Determines the text horizontal offset in the segments relatively to the top left corner.")]
		[System.ComponentModel.DefaultValue(0)]
		[Calculable]
		public int TextHorizontalOffset
		{
			get
			{
				return this.textHorizontalOffset;
			}
			set
			{
				if (textHorizontalOffset != value)
				{
					textHorizontalOffset = value;
					Invalidate();
				}
			}
		}
	}
}
