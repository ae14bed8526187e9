using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Represents a sphere gradient <see cref="GarteTo.Framework.Drawing.Fill"/> object.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SphericalFill : Fill
	{
		private double delta;
		private double angle;

		//start color - default
		private Color startColor = Color.Black;
		//end color - default
		private Color endColor = Color.White;

		/// <summary>
		/// Initializes a new instance of the <see cref="SphericalFill"/> class.
		/// </summary>
		public SphericalFill()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SphericalFill"/> class, using the specified start color, 
		/// end color and angle.
		/// </summary>
		/// <param name="startColor">A <see cref="Color"/> structure that indicates the start color for the gradient.</param>
		/// <param name="endColor">A <see cref="Color"/> structure that indicates the end color for the gradient.</param>
		/// <param name="angle">Indicates the gradient angle of the <see cref="SphericalFill"/>.</param>
		public SphericalFill(Color startColor, Color endColor, double angle)
		{
			this.startColor = startColor;
			this.endColor = endColor;
			this.angle = angle;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SphericalFill"/> class, using the specified start color, 
		/// end color, angle and delta.
		/// </summary>
		/// <param name="startColor">A <see cref="Color"/> structure that indicates the start color for the gradient.</param>
		/// <param name="endColor">A <see cref="Color"/> structure that indicates the end color for the gradient.</param>
		/// <param name="angle">Indicates the gradient angle of the <see cref="SphericalFill"/>.</param>
		/// <param name="delta">Indicates the center offset from the middle of the rectangle.</param>
		[DesignConstructor]
		public SphericalFill(Color startColor, Color endColor, double angle, double delta)
		{
			this.startColor = startColor;
			this.endColor = endColor;
			this.angle = angle;
			this.delta = delta;
		}

		/// <summary>
		/// Gets or sets the center offset from the middle of the rectangle.
		/// </summary>
		[LocalizableDescription("Framework.Desriptions", "SphericalFill.Delta", "Delta")]
		[DefaultValue(0.0)]
		[XSerializable]
		public double Delta
		{
			get { return this.delta; }
			set
			{
				this.CheckMutable();
				this.delta = value;
			}
		}

		/// <summary>
		/// Gets or sets the start color of the <see cref="SphericalFill"/>.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "SphericalFill.StartColor", "Determines the start color for the gradient fill.")]
		[DefaultValue(typeof(Color), "Black")]
		public Color StartColor
		{
			get { return this.startColor; }
			set
			{
				this.CheckMutable();
				this.startColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the end color of the <see cref="SphericalFill"/>.
		/// </summary>
		[LocalizableDescription("Framework.Desriptions", "SphericalFill.EndColor", "Determines the end color for the gradient fill.")]
		[XSerializable]
		[DefaultValue(typeof(Color), "White")]
		public Color EndColor
		{
			get { return this.endColor; }
			set
			{
				this.CheckMutable();
				this.endColor = value;
			}
		}
			
		/// <summary>
		/// Gets the color vector of the <see cref="SphericalFill"/>.
		/// </summary>
		[Browsable(false)]
		public GradientColorCollection Colors
		{
			get
			{
				GradientColorCollection s = new GradientColorCollection();
				// Same order as CreateBrush: end colour at 0.0, start colour at 1.0. A new
				// collection is built on every read, so editing it never changes the fill.
				s.Add(new GradientColor(this.endColor, 0.0));
				s.Add(new GradientColor(this.startColor, 1.0));
				return s;
			}
		}

		/// <summary>
		/// Gets or sets the gradient angle of the <see cref="SphericalFill"/>.
		/// </summary>
		[DefaultValue(0.0)]
		[XSerializable]
		[LocalizableDescription("Framework.Desriptions", "SphericalFill.Angle", "Idicate the gradient angle of the fill.")]
		public double Angle
		{
			get { return this.angle; }
			set
			{
				this.CheckMutable();
				this.angle = value;
			}
		}

		/// <summary>
		/// Creates the new <see cref="Brush"/>.
		/// </summary>
		/// <param name="rect">The rectangle used to calculate the coordinates of the <see cref="Brush"/>.</param>
		/// <returns>New <see cref="Brush"/> instance.</returns>
		public override Brush CreateBrush(VectorRectangle rect)
		{
			// An empty or inverted rectangle yields no brush, so callers must accept null here.
			if (rect.Width <= 0 || rect.Height <= 0) 
				return null;

			// Delta and Angle affect the brush only through this ellipse bounds rectangle.
			VectorRectangle fillRect = Fill.Utilities.GetFillRectangle(rect, this.Delta, this.Angle);

			GraphicsPath p = new GraphicsPath();
			p.AddEllipse((RectangleF)fillRect);
			PathGradientBrush brush = new PathGradientBrush(p);
			// The centre gets EndColor and the rim StartColor, so the fill runs from StartColor at
			// the edge to EndColor in the middle.
			brush.CenterColor = this.EndColor;
			brush.SurroundColors = new Color[]{this.StartColor};
			return brush;
		}

		/// <summary>
		/// Returns the most appropriate replace color for the fill object.
		/// </summary>
		/// <returns>The replace <see cref="Color"/>.</returns>
		public override Color GetReplaceColor()
		{
			// Only the two colours feed the replacement colour; angle and delta play no part.
			return GarteTo.Framework.Utilities.GraphicsUtilites.MiddleColor(this.startColor, this.endColor);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current fill object.
		/// </summary>
		/// <returns>The new <see cref="SphericalFill"/>.</returns>
		override public object Clone()
		{
			// Clone, Equals and GetHashCode must all list every stored value; a new field has to
			// be added to each.
			return new SphericalFill(this.StartColor, this.EndColor, this.Angle, this.Delta);
		}
		
		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">Object to compare with the current object.</param>
		/// <returns>True if the specified object equals the current object, otherwise false.</returns>
		override public bool Equals(object obj)
		{
			// The exact type check means an instance of a derived class never equals a plain
			// SphericalFill.
			if (obj == null || GetType() != obj.GetType())
				return false;

			SphericalFill s = (SphericalFill)obj;
			// Colours are compared by ARGB value, so a named colour equals an unnamed colour with
			// the same components. Angle and delta are compared as exact doubles.
			return s.StartColor.ToArgb() == this.StartColor.ToArgb() && s.EndColor.ToArgb() == this.EndColor.ToArgb() && s.angle == this.angle && s.delta == this.delta;
		}

		/// <summary>
		/// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>A hash code for the current <see cref="Object"/>.</returns>
		override public int GetHashCode()
		{
			unchecked
			{
				int h = this.startColor.ToArgb();
				h = h * 31 + this.endColor.ToArgb();
				h = h * 31 + (this.angle == 0 ? 0 : this.angle.GetHashCode());
				h = h * 31 + (this.delta == 0 ? 0 : this.delta.GetHashCode());
				return h;
			}
		}
	}
}
