namespace GarteTo.Reporting.DOM
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using GarteTo.Framework;
	using GarteTo.Framework.Drawing;
	using GarteTo.Framework.Localization;
	using GarteTo.Framework.Serialization;

	/// <summary>
	/// A report control that draws a shape with a fill, a shadow and a border line.
	/// </summary>
	[ToolboxImage(typeof(Shape))]
	public class Shape : VisualControl
	{ 
		#region fields

		private Fill fill;
		private Shadow shadow = new Shadow();
		private ShapeBase shapeStyle;
		private BorderLine line = new BorderLine( GarteTo.Framework.Drawing.LineStyle.Solid, Color.Black, 0);

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the fill pattern for the Shape object.
		/// </summary>
		[Category("Appearance")]
        [LocalizableDescription("Reporting.Descriptions", "Shape.Fill", "Determines the fill pattern for the shape.")]
		[XSerializable]
		[ReportBindable]
		public Fill Fill
		{
			get
			{
				// A locally set fill wins. Otherwise the fill comes from the style, and it is null
				// when there is neither.
				if (fill != null) 
					return fill;

				Style style = GetStyle();
				if (style != null)
					return style.Fill;

				return null;
			}
			set
			{
				fill = (Fill)Atom.GetImmutableOrNull(value);
			}
		}

		/// <summary>
		/// This method is used by the Visual Designer application to determine if the 
		/// Fill property should be serialized. The Microsoft(r) Visual Designer uses 
		/// naming conventions to automate its use of optional methods. 
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
		public bool ShouldSerializeFill()
		{
			// This is true only for a fill set on this shape. A fill taken from the style is not
			// saved, so the shape keeps following the style.
			return fill != null;
		}


		/// <summary>
		/// This method is used by the Visual Designer application to reset the 
		/// Fill property to its default value. The Microsoft(r) Visual Designer uses 
		/// naming conventions to automate its use of optional methods. 
		/// </summary>
        [ExcludeDocumentation]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFill()
		{
			fill = null;
		}

		/// <summary>
		/// Gets or sets the shadow for the Shape object.
		/// </summary>
		[Category("Appearance")]
		[ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "Shape.Shadow", "Determines the shape's shadow (see Shadow for more information).")]
        [XSerializable]
		public Shadow Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				if (shadow != value)
					shadow = (Shadow)Atom.GetImmutableOrNull(value);
			}
		}

		/// <summary>
		/// This method is used by the Visual Designer application to determine if the 
		/// Shadow property should be serialized. The Microsoft(r) Visual Designer uses 
		/// naming conventions to automate its use of optional methods. 
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
		public bool ShouldSerializeShadow()
		{
			// Only the offsets decide whether the shadow is saved. A zero offset means no shadow,
			// and OnPaint skips it.
			return (shadow.DX != 0 || shadow.DY != 0);
		}

		/// <summary>
		/// This method is used by the Visual Designer application to reset the 
		/// Shadow property to its default value. The Microsoft(r) Visual Designer uses 
		/// naming conventions to automate its use of optional methods. 
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ExcludeDocumentation]
		public void ResetShadow()
		{
			Shadow.DX = 0;
			Shadow.DY = 0;
		}

		/// <summary>
		/// Gets or sets the ShapeStyle value for this shape.
		/// </summary>
		[Category("Appearance")]
		[XSerializable]
		[ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "Shape.ShapeStyle", "Determines the style of the shape.")]
		public ShapeBase ShapeStyle
		{
			get { return shapeStyle; } 
			set 
			{
				shapeStyle = (ShapeBase)Atom.GetImmutableOrNull(value);
			}
		}

		/// <summary>
		/// Gets or sets the Line value for this shape.
		/// </summary>
		[Category("Appearance")]
		[ReportBindable]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Shape.Line", "Determines the line style for the shape's border.")]
		public BorderLine Line
		{
			get { return line; } 
			set { line = value; } 
		}

		#endregion

		#region public methods

		/// <summary>
		/// Instantiates a Shape object with default settings.
		/// </summary>
		public Shape() {}

		/// <summary>
		/// InitNew prepares the object for use. It sets the shape style to a rectangle.
		/// It should be called before inserting a new instance into the container.
		/// </summary>
		public override void InitNew() 
		{
			// The constructor leaves the style null, and OnPaint draws nothing until a style is
			// set, so InitNew gives new shapes a rectangle.
			this.shapeStyle = new RectangleShape();
		}
		#endregion

		#region inherited methods
		protected override void OnPaint( PaintArguments args ) 
		{
			if(ShapeStyle == null)
				return;

			Graphics graphics = args.Graphics;

			RectangleF rect = DisplayRectangle;
			
			//Go no further for lines
			if(rect.Width == 0 || rect.Height == 0) 
			{
				// With no width or height, only a LineShape draws anything. Since one side is
				// zero, the line is horizontal or vertical. Every other style draws nothing here.
				if(ShapeStyle.GetType() == typeof(LineShape)) 
				{
					BorderLine line = Line;
					using(Pen pen = line.CreatePen()) 
					{
						graphics.DrawLine(pen, rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
					}
				}
				return;
			}

			//Draw shadow
			if(shadow.DX != 0 || shadow.DY != 0) 
			{
				// Shrink the shape by the offset so that the shape and its shadow together fit the
				// original bounds. For a 100x50 rect with DX=-5 and DY=10, the shape is at (5,0)
				// and 95x40, and the shadow is at (0,10). Together they cover 0..100 by 0..50.
				rect.Width -= Math.Abs((float)shadow.DX);
				rect.Height -= Math.Abs((float)shadow.DY);

				// A negative offset puts the shadow left or above, so the shape moves right or
				// down by the same amount.
				if(shadow.DX < 0) rect.X -= (float)shadow.DX;
				if(shadow.DY < 0) rect.Y -= (float)shadow.DY;
				
				RectangleF shadowRec = rect;
				shadowRec.X += (float)shadow.DX;
				shadowRec.Y += (float)shadow.DY;

				// The shadow is painted before the shape so the shape covers the overlap.
				if(shapeStyle != null) 
				{
					shapeStyle.FillShape(new GDIPlusStream(graphics), Shadow.Fill, (VectorRectangle)shadowRec);
				}
			}

			//Draw shape and/or line
			
			if(shapeStyle != null) 
			{
				if(Fill != null) 
				{
					shapeStyle.FillShape(new GDIPlusStream(graphics), Fill, (VectorRectangle)rect);
				}

				if( Line.Style != GarteTo.Framework.Drawing.LineStyle.None ) 
				{
                    Stroke pen = new SimpleStroke(Line.Style, Line.Color, Line.Width * Unit.Pixel.K );
                    shapeStyle.DrawShape(new GDIPlusStream(graphics), pen, (VectorRectangle)rect);
				}
			}
		}

		/// <summary>
		/// PopulateProperties is used to assign the Shape properties to another Shape
		/// object.
		/// </summary>
		/// <remarks>It is used internally by functions that take a Shape by value.</remarks>
		/// <param name="production">A Shape object to populate.</param>
		protected override void PopulateProperties( ReportControl production ) 
		{
			base.PopulateProperties(production);

			Shape shape = production as Shape;

			// The fill is copied only when it was set locally. The copy then falls back to its own
			// style the same way this shape does.
			if (ShouldSerializeFill()) shape.Fill = (Fill)Fill.Clone();
			shape.Line = Line;

			if (this.shapeStyle != null)
				shape.ShapeStyle = (ShapeBase)this.shapeStyle.Clone();
			else
				shape.ShapeStyle = null;

			shape.Shadow = (Shadow)Shadow.Clone();
		}

		/// <summary>
		/// Adds a copy of the Shape to the production page.
		/// </summary>
		public override void Render()
		{
			Shape newShape = (Shape) CreateBlankControl();
			PopulateProperties(newShape);

			// Location is set after the properties are copied and before the copy joins the
			// production page.
			RenderLocation(newShape);

			Engine.ProductionPage.Controls.Add(newShape);
		}

		/// <summary>
		/// This method instantiates a Shape object.
		/// </summary>
		/// <remarks>
		/// It used interanlly by methods that populate an object of the same type.
		/// </remarks>
		protected override ReportControl CreateBlankControl() 
		{
			return new Shape();
		}

		#endregion
	}
}
