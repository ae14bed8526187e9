using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Creates hatch fill.
	/// </summary>
	[ComVisible(true)]
	public class HatchFill: Fill 	
	{
		#region Fields
		/// <summary>
		/// These defaults must stay in step with the DefaultValue attributes on ForeColor,
		/// BackColor and Style.
		/// </summary>
		private Color foreColor = Color.Black;
		private Color backColor = Color.White;
		private HatchStyle style = HatchStyle.BackwardDiagonal;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the HatchFill class.
		/// </summary>
		public HatchFill(): base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the HatchFill class.
		/// </summary>
		/// <param name="foreColor">The foreground color.</param>
		/// <param name="backColor">The background color.</param>
		/// <param name="style">The hatch style.</param>
		[DesignConstructor]
		public HatchFill(Color foreColor, Color backColor, HatchStyle style): base()
		{
			// The constructor writes the fields directly and never calls CheckMutable.
			this.backColor = backColor;
			this.foreColor = foreColor;
			this.style = style;
		}
		#endregion 

		#region Properties
		/// <summary>
		/// Gets or sets the foreground color.
		/// </summary>
		[LocalizableDescription("Framework.Desriptions", "HatchFill.ForeColor", "Indicates the foreground color.")]
		[Description("Foreground color")]
		[XSerializable]
		[DefaultValue(typeof(Color), "Black")]
		public Color ForeColor
		{
			get 
			{
				return foreColor;
			}
			set 
			{
				// Every setter calls CheckMutable first, so a field changes only after that check
				// returns.
				CheckMutable();
				foreColor = value;
            }
		}

		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		[LocalizableDescription("Framework.Desriptions", "HatchFill.BackColor", "Indicates the background color.")]		
		[XSerializable]
        [DefaultValue(typeof(Color), "White")]
		public Color BackColor
		{
			get 
			{
				return backColor;
			}
			set 
			{
				CheckMutable();
				backColor = value;
            }
		}

		/// <summary>
		/// Gets or sets the hatch style.
		/// </summary>
		[LocalizableDescription("Framework.Desriptions", "HatchFill.Style", "Indicates the hatch fill style.")]		
		[XSerializable]
		[Editor(typeof(HatchStyleEditor), typeof(UITypeEditor))]
		[DefaultValue(HatchStyle.BackwardDiagonal)]
		public HatchStyle Style
		{
			get 
			{
				return style;
			}
			set 
			{
				CheckMutable();
				style = value;
            }
		}
		#endregion 

		/// <summary>
		/// Creates HatchBrush with the hatch fill parameters.
		/// </summary>
		/// <param name="rect">The fill interior.</param>
		/// <returns>Gdi+ hatch brush.</returns>
		public override Brush CreateBrush(VectorRectangle rect)
		{
			// The rectangle is not used because a hatch pattern does not depend on the filled
			// area. The caller owns the new brush and must dispose it.
			return new HatchBrush(style, foreColor, backColor);
		}

		/// <summary>
		/// Gets the color to replace given color.
		/// </summary>
		/// <returns>The color.</returns>
		public override Color GetReplaceColor()
		{
			return GraphicsUtilites.MiddleColor(backColor, foreColor);
		}

		#region Cloning
		/// <summary>
		/// Creates a new Fill that is a copy of the current Fill instance.
		/// </summary>
		/// <returns>A new Fill that is a copy of this instance.</returns>
		public override object Clone()
		{
			// The copy is built through the constructor, so it carries only the two colors and the
			// style.
			return new HatchFill(this.ForeColor, this.BackColor, this.Style);
		}
		#endregion 

		#region equality
		/// <summary>
		/// Determines whether the specified Object is equal to the current HatchFill.
		/// </summary>
		/// <param name="obj">The Object to compare the current HatchFill with.</param>
		/// <returns>true if the specified Objects are equal; otherwise, false.</returns>
		public override bool Equals( Object obj )
		{
			// An exact type match is required, so an instance of a class derived from HatchFill
			// never equals a plain HatchFill.
			if (obj == null || this.GetType() != obj.GetType())
				return false;

			HatchFill other = (HatchFill)obj;

			// Colors are compared by ARGB value, so a named color equals an unnamed color with the
			// same components.
			return other.BackColor.ToArgb() == this.BackColor.ToArgb() &&
				other.ForeColor.ToArgb() == this.ForeColor.ToArgb() &&
				other.Style == this.Style;
		}

		/// <summary>
		/// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode() 
		{
			return this.BackColor.ToArgb() ^ (this.ForeColor.ToArgb() * 31) ^ ((int)this.Style * 397);
		}
		#endregion
	}
}
