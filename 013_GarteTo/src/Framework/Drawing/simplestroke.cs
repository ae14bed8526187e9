using System;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Utilities;
using System.ComponentModel;
using System.Drawing;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Defines a simple stroke.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SimpleStroke : Stroke
	{
		/// <summary>
		/// These initial values must match the DefaultValue attributes on the properties, because
		/// the designer treats a property equal to its DefaultValue as unchanged and does not
		/// persist it.
		/// </summary>
		private double width = 1;
		private Color color = Color.Black;
		private LineStyle style = LineStyle.Solid;
		private float dashLenght = 5;
		private float dotLenght = 1;
		private float spaceLenght = 2;

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleStroke"/> class.
		/// </summary>
		public SimpleStroke() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleStroke"/> class with the specified style, color and width.
		/// </summary>
		/// <param name="style">The line style of the stroke.</param>
		/// <param name="color">The line color of the stroke.</param>
		/// <param name="width">The line width of the stroke.</param>
		public SimpleStroke(LineStyle style, Color color, double width)
		{
			this.style = style;
			this.color = color;
			this.width = width;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleStroke"/> class with the specified style, color, width, dash, dot and space lengths.
		/// </summary>
		/// <param name="style">The line style of the stroke.</param>
		/// <param name="color">The line color of the stroke.</param>
		/// <param name="width">The line width of the stroke.</param>
		/// <param name="dashLenght">The length of the dash.</param>
		/// <param name="dotLenght">The length of the dot.</param>
		/// <param name="spaceLenght">The length of the space.</param>
		[DesignConstructor]
		public SimpleStroke(LineStyle style, Color color, double width, float dashLenght, float dotLenght, float spaceLenght)
		{
			this.style = style;
			this.color = color;
			this.width = width;
			this.dashLenght = dashLenght;
			this.dotLenght = dotLenght;
			this.spaceLenght = spaceLenght;
		}

		/// <summary>
		/// Gets or sets the line width of the stroke.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Exception is thrown if value is NaN, Infinity, negative or greather than 1000. </exception>
		/// <exception cref="InvalidOperationException">Exception is thrown on attempts to modify immutable instance.</exception>
		[LocalizableDescription("Framework.Desriptions", "SimpleStroke.Width", "Determines the line width of the stroke.")]
		[DefaultValue(1)]
		[XSerializable]
		public override double Width
		{
			get
			{
				return this.width;
			}
			set
			{
				// Both the NaN and Infinity check and the range check run before CheckMutable, so
				// an invalid value is rejected with an argument exception even on an immutable
				// instance.
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					throw ExceptionBuilder.ArgumentNaNOrInfinity("value");
				}
				if (value > 1000 || value < 0)
				{
					throw ExceptionBuilder.ArgumentOutOfSpecificRange("value", 0, 1000);
				}
				// Checked after validation and before assignment, so a rejected call leaves the
				// width unchanged.
				CheckMutable();
				this.width = value;
			}
		}

		/// <summary>
		/// Gets or sets the line color of the stroke.
		/// </summary>
		/// <exception cref="InvalidOperationException">Exception is thrown on attempts to modify immutable instance.</exception>
		[LocalizableDescription("Framework.Desriptions", "SimpleStroke.Color", "Determines the line color of the stroke.")]
		[XSerializable]
		[DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				CheckMutable();
				this.color = value;
			}
		}

		/// <summary>
		/// Gets or sets the line style of the stroke.
		/// </summary>
		/// <exception cref="InvalidOperationException">Exception is thrown on attempts to modify immutable instance.</exception>
		[LocalizableDescription("Framework.Desriptions", "SimpleStroke.Style", "Determines the line style of the stroke..")]
		[Editor(typeof(LineStyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(LineStyle.Solid)]
		[XSerializable]
		public LineStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				CheckMutable();
				this.style = value;
			}
		}

		/// <summary>
		/// Gets or sets the length of the dash.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Exception is thrown if value is NaN, Infinity, negative or greather than 1000. </exception>
		/// <exception cref="InvalidOperationException">Exception is thrown on attempts to modify immutable instance.</exception>
		[DefaultValue(5f)]
		[LocalizableDescription("Framework.Desriptions", "SimpleStroke.DashLenght", "Determines dash lenth.")]
		[XSerializable]
		public float DashLenght
		{
			get
			{
				return this.dashLenght;
			}
			set
			{
				// The float is widened to double for these checks, so float NaN and Infinity are
				// still caught.
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					throw ExceptionBuilder.ArgumentNaNOrInfinity("value");
				}
				if (value > 1000 || value < 0)
				{
					throw ExceptionBuilder.ArgumentOutOfSpecificRange("value", 0, 1000);
				}
				CheckMutable();
				this.dashLenght = value;
			}
		}

		/// <summary>
		/// Gets or sets the length of the dot in the dash-dot.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Exception is thrown if value is NaN, Infinity, negative or greather than 1000. </exception>
		/// <exception cref="InvalidOperationException">Exception is thrown on attempts to modify immutable instance.</exception>
		[LocalizableDescription("Framework.Desriptions", "SimpleStroke.DotLenght", "Determines points' length.")]
		[XSerializable]
		[DefaultValue(1f)]
		public float DotLenght
		{
			get
			{
				return this.dotLenght;
			}
			set
			{
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					throw ExceptionBuilder.ArgumentNaNOrInfinity("value");
				}
				if (value > 1000 || value < 0)
				{
					throw ExceptionBuilder.ArgumentOutOfSpecificRange("value", 0, 1000);
				}
				CheckMutable();
				this.dotLenght = value;
			}
		}

		/// <summary>
		/// Gets or sets the length of the space in dashes, dots or dash-dot.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Exception is thrown if value is NaN, Infinity, negative or greather than 1000. </exception>
		/// <exception cref="InvalidOperationException">Exception is thrown on attempts to modify immutable instance.</exception>
		[LocalizableDescription("Framework.Desriptions", "SimpleStroke.SpaceLenght", "Determines space's length.")]
		[XSerializable]
		[DefaultValue(2f)]
		public float SpaceLenght
		{
			get
			{
				return this.spaceLenght;
			}
			set
			{
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					throw ExceptionBuilder.ArgumentNaNOrInfinity("value");
				}
				if (value > 1000 || value < 0)
				{
					throw ExceptionBuilder.ArgumentOutOfSpecificRange("value", 0, 1000);
				}
				CheckMutable();
				this.spaceLenght = value;
			}
		}

		/// <summary>
		/// Creates a pen for the stroke.
		/// </summary>
		/// <returns>The <see cref="Pen"/> for the stroke.</returns>
		public override Pen CreatePen()
		{
			// None yields no pen at all, so callers must handle null before drawing or disposing.
			if (style == LineStyle.None)
			{
				return null;
			}
			Pen pen;
			// A GDI+ pen of width 0 draws lines one device pixel wide whatever the transform.
			if (width == 0)
			{
				pen = new Pen(color, 0);
			}
			else
			{
				pen = new Pen(color, (float)width);
			}
			// Solid and any other style not listed keep the pen's default solid dash style.
			switch (style)
			{
				case LineStyle.Dot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					// GDI+ scales dash pattern entries by the pen width, so with width 2, dot 1
					// and space 2 the drawn dot is 2 units and the gap is 4.
					pen.DashPattern = new float[] { DotLenght, SpaceLenght };
					break;
				case LineStyle.Dash:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					pen.DashPattern = new float[] { DashLenght, SpaceLenght };
					break;
				case LineStyle.DashDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					// The gap is repeated after both the dash and the dot, giving dash, gap, dot,
					// gap before the pattern restarts.
					pen.DashPattern = new float[] { DashLenght, SpaceLenght, DotLenght, SpaceLenght };
					break;
				case LineStyle.DashDotDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					// Defaults give 5, 2, 1, 2, 1, 2, so one repeat spans 13 times the pen width.
					pen.DashPattern = new float[] { DashLenght, SpaceLenght, DotLenght, SpaceLenght, DotLenght, SpaceLenght };
					break;
			}
			return pen;
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to the current one. Returns <b>true</b> if it is a <see cref="SimpleStroke"/> with the same settings. Otherwise it returns <b>false</b>.
		/// </summary>
		/// <param name="obj">The object to compare with the current one.</param>
		/// <returns>Returns <b>true</b> if the specified object is the same as the current one, otherwise returns <b>false</b>.</returns>
		public override bool Equals(object obj)
		{
			// An exact type match is required, so an instance of a derived type never equals a
			// base SimpleStroke.
			if ((obj == null) || (obj.GetType() != this.GetType()))
			{
				return false;
			}
			SimpleStroke t = (SimpleStroke)obj;
			// Colours are compared by ARGB value, so a named colour equals an unnamed colour with
			// the same components.
			return t.style == this.style && t.width == this.width && t.color.ToArgb() == this.color.ToArgb() && t.SpaceLenght == this.SpaceLenght && t.DotLenght == this.DotLenght && t.DashLenght == this.DashLenght;
		}

		/// <summary>
		/// Returns the hash code.
		/// </summary>
		/// <returns>Hash code.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Clone the stroke.
		/// </summary>
		/// <returns>The cloned stroke.</returns>
		public override object Clone()
		{
			// The copy is built through the six-argument constructor, which assigns the fields
			// directly without the range checks of the property setters.
			return new SimpleStroke(Style, Color, Width, DashLenght, DotLenght, SpaceLenght);
		}
	}
}
