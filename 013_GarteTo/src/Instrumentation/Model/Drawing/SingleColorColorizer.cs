using System.Drawing;

using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model.Drawing
{
    /// <summary>
    /// Simple colorizer, which puts the single color for all values.
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SingleColorColorizer : Colorizer
	{
		/// <summary>
		/// Black is the default. The value passed to GetColor is ignored, so every value gets this
		/// colour.
		/// </summary>
		private Color color = Color.Black;
		
		/// <summary>
		/// Represents the color, which will be returned for all values.
        /// </summary>
        [XSerializable]
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Puts a color, specified by the <see cref="Color"/> property regardless of the value.
        /// </summary>
        /// <param name="portion">Argument is ignored.</param>
        /// <returns>Color, specified by the Color property.</returns>
        public override Color GetColor(double portion)
		{
			// The current property value is read on each call, so a change to Color applies from
			// the next call.
			return Color;
		}
	}
}
