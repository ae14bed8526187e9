using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model.Design;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents the label element that is to display text. 
	/// </summary>
	[Designer(typeof(LabelDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(GarteTo.Instrumentation.Model.Label))]
	[ComVisible(true)]
	public class Label : RectangleElement
	{
		/// <summary>
		/// Gets or sets a value indicating how much space is between edge of the 
		/// label frame and the area where text is drawn.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "Label.Margins", "Determines element margins.")]
		[XSerializable]
		public Margins Margins
		{
			get { return margins; }
			set
			{
				if (margins != value)
				{
					margins = value;
					Invalidate();
				}
			}
		}

		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public bool ShouldSerializeMargins()
		{
			// Only non-empty margins are written out. ResetMargins goes back to Margins.Empty.
			return !margins.IsEmpty;
		}

		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetMargins()
		{
			Margins = Margins.Empty;
		}

		/// <summary>
		/// Gets or sets the alignment of the displaying text relative to the label's frame.
		/// </summary>
		/// <value>
		/// The text alignment represented by <see cref="System.Drawing.ContentAlignment"/>
		/// </value>
		/// <remarks><para>This is a property of common use. It is a way of determining the alignment
		/// of the text. This property serves as an alternative to complicated calculation 
		/// of a text position within the label rectangle: you don't have to manually calculate 
		/// coordinates, but define only the relative position, such as "MiddleCenter",
		/// "BottomRight" and so on. See the sample code to the right.</para></remarks>
		/// <example>
		/// <code>label1.TextAlign = ContentAlignment.TopCenter;</code>
		/// </example>
		[DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleCenter")]
		[Category("Appearance")]
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "Label.TextAlign", "Determines the position of the text within the label.")]
		public System.Drawing.ContentAlignment TextAlign
		{
			get { return textAlign; }
			set
			{
				if (textAlign != value)
				{
					textAlign = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font used to display text in the label.
		/// </summary>
		[Category("Appearance")]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "Label.Font", "The font used to display text in the label.")]
		[XSerializable]
		public FontDescriptor Font
		{
			get
			{
				// With no font of its own, the label uses its style's font. ShouldSerializeFont
				// checks the field, so an inherited font is not saved.
				if (font == null)
				{
					GarteTo.Instrumentation.Styles.Style style = GetStyle();
					if (style != null)
						return style.Font;
				}
				return font;
			}
			set
			{
				if (font != value)
				{
					font = value;
					Invalidate();
				}
			}
		}

		/// <exclude/>
		[ExcludeDocumentation]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFont()
		{
			return font != null;
		}

		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetFont()
		{
			// Clearing the label's own font lets the style font apply again.
			Font = null;
		}

		/// <summary>
		/// Gets or sets the text associated with this <see cref="Label"/>.
		/// </summary>
		/// <value>
		/// The <see cref="System.String"/> associated with this <c>Label</c> object.
		/// </value>
		[Category("Geometry")]
		[XSerializable]
		[DefaultValue("")]
		[Calculable]
		[Editor(typeof(GarteTo.Instrumentation.Model.Design.TextEditor),
			typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizableDescription("Instrumentation.Model.Description",
			 "Label.Text", "The text contained in the label.")]
		public string Text
		{
			get { return text; }
			set
			{
				if (value != text)
				{
					// Unlike the other setters, a text change also calls Recalculate, and does so
					// before the repaint request.
					text = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Draws the label with the specifiedt formattings.
		/// </summary>
		/// <param name="args">Arguments for drawing process.</param>
		/// <param name="fill">Fill object, containing drawing information.</param>
		/// <param name="stroke">Strok object, containing drawing information.</param>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			// When neither the label nor its style gives a font, the text is skipped but the frame
			// is still stroked.
			if (Font != null)
			{
				VectorRectangle bounds;
				VectorRectangle frame = Bounds;
				// The text area is Bounds inset by Margins. Example: 100 x 40 bounds with margins
				// of 5 on every side leave 90 x 30, starting 5 in from the left and top.
				bounds = new VectorRectangle(
					frame.Left + Margins.Left,
					Bounds.Top + Margins.Top,
					Bounds.Width - Margins.Left - Margins.Right,
					Bounds.Height - Margins.Top - Margins.Bottom);
				// Here the fill paints the text, not a background.
				using (Font gdiFont = Font.GetFont())
					args.Stream.DrawText(Text, gdiFont, fill,
						bounds, TextAlign);
			}
			// The frame is stroked after the text, and whether or not any text was drawn.
			args.Stream.DrawRectangle(stroke, Bounds);
		}

		#region Private fields

		private FontDescriptor font;
		private Margins margins = new GarteTo.Framework.Drawing.Margins(0);
		/// <summary>
		/// This must stay equal to the DefaultValue attribute on TextAlign.
		/// </summary>
		private System.Drawing.ContentAlignment textAlign = System.Drawing.ContentAlignment.MiddleCenter;
		private string text = string.Empty;
		#endregion
	}
}
