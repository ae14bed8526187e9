using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Provides box capabilities for report document.
	/// </summary>
	[ToolboxBitmap(typeof(Box))]
	public class Box : VisualControl
	{
		/// <summary>
		/// Never null after construction, so ShouldSerializeMargins and ContentRectangle read it
		/// without a check.
		/// </summary>
		private Margins margins = new Margins();
		private int     angle;
		private Border  border;
		private Fill    fill;

		/// <summary>
		/// Indicates the angle of box rotation.
		/// </summary>
		[
		LocalizableDescription("Reporting.Descriptions", "Box.Angle", 
			"Indicates the angle of box rotation."),
		ReportBindable,
 		Category("Appearance"),
 		DefaultValue(0),
 		XSerializable
		]
		public int Angle
		{
			get { return angle; }
			// Snaps to the nearest multiple of 90 and keeps the result in 0..270. Adding 360
			// before the last modulo turns C#'s negative remainders positive: -100 gives -90, then
			// 270. Math.Round rounds halves to even, so 45 gives 0 and 135 gives 180.
			set { angle = (90*(int)Math.Round(value/90d, 0) % 360 + 360) % 360; }
		}

		/// <summary>
		/// Determines the control's border.
		/// </summary>
		[
		XSerializable,
		Category("Appearance"),
		LocalizableDescription("Reporting.Descriptions", "Box.Border", 
		"Determines the control's border."),
		ReportBindable
		]
		public Border Border
		{
			get
			{
				// With no local border this returns the style's border, so the getter can be
				// non-null while ShouldSerializeBorder is false.
				if (border != null) return border;
				else
				{
					Style st = GetStyle();
					if (st != null) return  st.Border;
					else return null;
				}
			}
			set { border = (Border)GarteTo.Framework.Atom.GetImmutableOrNull(value); }
		}

		/// <summary>
		/// Shold serialize border
		/// </summary>
		public bool ShouldSerializeBorder()
		{
			// Tests the field, not the property, so a border that only comes from the style is
			// neither serialized nor cloned.
			return (border != null);
		}

		/// <summary>
		/// Reset border
		/// </summary>
		public void ResetBorder()
		{ border = null;}

		/// <summary>
		/// Determines the control's background fill.
		/// </summary>
		[
		XSerializable,
		Category("Appearance"),
		LocalizableDescription("Reporting.Descriptions", "Box.Fill", 
			"Determines the control's background fill."),
		ReportBindable
		]
		public Fill Fill
		{
			get 
			{
				if (fill != null) return fill;
				else
				{
					Style st = GetStyle();
					if (st != null) return st.Fill;
					else return null;
				}
			}
			set 
			{ 
				fill = (Fill)GarteTo.Framework.Atom.GetImmutableOrNull(value);
				// Runs after the field is set, so overrides see the new fill.
				OnFillChanged();
			}
		}

		/// <summary>
		/// Called when the fill changed
		/// </summary>
		protected virtual void OnFillChanged()
		{
		}

		/// <summary>
		/// Shold serialize fill
		/// </summary>
		public bool ShouldSerializeFill()
		{
			return (fill != null);
		}

		/// <summary>
		/// Reset fill 
		/// </summary>
		public void ResetFill()
		{ fill = null;}


		/// <summary>
		/// Determines the control's margins.
		/// </summary>
		[
		XSerializable,
		Category("Appearance"),
		LocalizableDescription("Reporting.Descriptions", "Box.Margins", 
		"Determines the control's margins."),
		ReportBindable
		]
		public Margins Margins
		{
			get { return margins; }
			set { margins = value; }
		}

		/// <exclude/>
		public bool ShouldSerializeMargins()
		{ return !margins.IsEmpty;	}

		/// <exclude/>
		public void ResetMargins()
		{ Margins = Margins.Empty; }

		/// <summary>
		/// Determines the control's rectangle without borders which is only
		/// available at the design time. One should take care of this fact choosing
		/// size and location of the control.
		/// </summary>
		[Browsable(false)]
		public VectorRectangle ContentRectangle
		{
			get
			{
				Vector size = Size;
				// Placed inside the control at the left and top margins. A 100 x 50 size with
				// margins of 5 gives (5, 5, 90, 40). Margins wider than the size give a negative
				// width or height.
				return new VectorRectangle(
					margins.Left, margins.Top, 
					size.X - margins.Right - margins.Left, 
					size.Y - margins.Bottom - margins.Top);
			}
		}

		/// <summary>
		/// Paints the box's background.
		/// </summary>
		protected void PaintBackground(PaintArguments args)
		{
			Graphics g = args.Graphics;
			RectangleF rect = DisplayRectangle;

			// Reads the property, so a style fill is painted too; a null brush draws nothing.
			if (Fill != null)
				using(Brush brush = Fill.CreateBrush((VectorRectangle)rect))
				{
					if (brush != null) g.FillRectangle(brush, rect);
				}
		}

		/// <summary>
		/// Paints the box's border.
		/// </summary>
		protected void PaintBorder(PaintArguments args)
		{
			Graphics g = args.Graphics;
			RectangleF rect = DisplayRectangle;

			if (Border != null)
				Border.DrawBorder(g, rect);
		}

		/// <summary>
		/// Paints the content, should be redefined in derived classes.
		/// </summary>
		protected virtual void PaintContent(PaintArguments args, RectangleF contentRectangle) {}

		/// <summary>
		/// Paints the background, the content and the border.
		/// </summary>
		protected override void OnPaint(PaintArguments args)
		{
			//background should be painted without rotation
			PaintBackground(args);

			VectorRectangle contentRect = ContentRectangle;

			System.Drawing.Graphics g = args.Graphics;
			System.Drawing.Drawing2D.GraphicsContainer container = null;
			RectangleF contentRectangle = contentRect;

			//if control angle!=0 rotate graphics
			if (Angle!=0)
			{
				// The container keeps the page unit and the transforms local. EndContainer
				// restores them before the border is drawn unrotated.
				container = g.BeginContainer();
				g.PageUnit = GraphicsUnit.Document;
				contentRectangle = RotateGraphics(Angle, g, contentRect);
			}
			// For 90 and 270 derived classes get the content rectangle with width and height
			// swapped.
			PaintContent(args, contentRectangle);
			if (container != null) g.EndContainer(container);

			//border should be painted without rotation
			PaintBorder(args);

			base.OnPaint (args);
		}

		/// <summary>
		/// Gets rotated content rectangle.
		/// </summary>
		/// <param name="r">Normal content rectangle.</param>
		/// <returns>Rotated content rectangle.</returns>
		protected RectangleF GetRotatedContentRectangle(RectangleF r)
		{
			// Only 90 and 270 swap width and height; 0 and 180 return r unchanged, top-left kept.
			RectangleF rect = r;
			switch (Angle)
			{
				case 90:
					rect = new RectangleF(r.Left, r.Top, r.Height, r.Width);
					break;
				case 270:
					rect = new RectangleF(r.Left, r.Top, r.Height, r.Width);
					break;
			}
			return rect;
		}

		/// <summary>
		/// Perform graphics rotation
		/// </summary>
		/// <param name="a">Rotate angle</param>
		/// <param name="g">Graphics object</param>
		/// <param name="r">Normal content rectangle</param>
		/// <returns>Rotated content rectangle</returns>
		private RectangleF RotateGraphics(float a, Graphics g, RectangleF r)
		{
			RectangleF rect = r;
			// Moves the origin to the content corner, and for 90, 180 and 270 also to the opposite
			// edge. After the rotation the swapped rectangle then covers the same area. The final
			// translate lets callers keep using r.Left and r.Top.
			g.TranslateTransform(r.Left, r.Top);
			switch (Angle)
			{
				case 90:
					rect = new RectangleF(r.Left, r.Top, r.Height, r.Width);
					g.TranslateTransform(r.Width, 0);
					break;
				case 180:				
					g.TranslateTransform(r.Width, r.Height);						
					break;
				case 270:
					rect = new RectangleF(r.Left, r.Top, r.Height, r.Width);
					g.TranslateTransform(0, r.Height);
					break;
			}
			g.RotateTransform(a);
			g.TranslateTransform(-r.Left, -r.Top);
			return rect;
		}


		/// <summary>
		/// Makes control a deep copy of the prototype.
		/// </summary>
		protected override void PopulateProperties(ReportControl production)
		{
			base.PopulateProperties (production);

			Box Box = production as Box;

			Box.Angle = Angle;
			// Only locally set values are cloned; border and fill taken from the style are not
			// copied.
			if (ShouldSerializeBorder()) 
				Box.Border = (Border)Border.Clone();
			if (ShouldSerializeFill()) 
				Box.Fill = (Fill)Fill.Clone();
			
			// Empty margins are not copied, so the copy keeps its own.
			if (!margins.IsEmpty)
				Box.Margins = (Margins)Margins.Clone();
		}
	}
}
