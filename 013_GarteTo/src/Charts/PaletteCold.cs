/*
 * Supplies ColoredPalette with a fixed list of ten cool-toned colors. GetColors returns the same
 * array instance on every call, so any change a caller makes to it persists.
 */
using System.Drawing;
using GarteTo.Framework.Drawing;
namespace GarteTo.Charts
{
	/// <summary>
	/// Палитра. Используются холодные тона.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PaletteCold : ColoredPalette
	{
		#region Методы

		protected override Color[] GetColors()
		{
			return colors;
		}

		#endregion

		#region Атрибуты

		private Color[] colors = new Color[] {Color.PaleGreen, Color.PaleTurquoise, Color.DeepSkyBlue, Color.LightSkyBlue, Color.DarkSlateGray, Color.Silver, Color.Turquoise, Color.SteelBlue, Color.LightSteelBlue, Color.DimGray};

		#endregion
	}
}
