/*
 * Gives ColoredPalette seven colors in rainbow order, from red through violet, through GetColors.
 */
#region Using directives

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using WinColor = System.Drawing.Color;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Palette made of the rainbow colors.

	/// </summary>

	[ComVisible(true)]
	public class PaletteRainbow: ColoredPalette  {

		/// <summary>

		/// Gets the set of colors for the palette.

		/// </summary>

		protected override WinColor[] GetColors() {

			// The same array instance is returned on every call, not a copy.
			return colors;

		}

		/// <summary>
		/// This is an instance field, so each palette object owns a separate seven-entry array.
		/// </summary>
		private WinColor[] colors = new WinColor[]{

										WinColor.Red,

										WinColor.Orange,

										WinColor.Yellow,

										WinColor.Green,

										WinColor.LightBlue,

										WinColor.Navy,

										WinColor.Violet

									};

	}

}
