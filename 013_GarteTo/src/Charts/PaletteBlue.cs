/*
 * Supplies ColoredPalette with a fixed list of eighteen blue shades, returned by GetColors.
 * DarkSlateBlue sits at indexes 3 and 13 and LightSkyBlue at 2 and 15, so those positions give the
 * same color.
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

	/// Palette made of blue colors.

	/// </summary>

	[ComVisible(true)]
	public class PaletteBlue: ColoredPalette  {

		/// <summary>

		/// Gets the set of colors for the palette.

		/// </summary>

		protected override WinColor[] GetColors() {

			// Returns the field itself rather than a copy, so any change made to the array's
			// entries shows in this palette instance.
			return colors;

		}

		/// <summary>
		/// This is an instance field, so each PaletteBlue object builds and owns its own array.
		/// </summary>
		private WinColor[] colors = new WinColor[]{

										WinColor.Blue,

										WinColor.Navy, 

										WinColor.LightSkyBlue, 

										WinColor.DarkSlateBlue, 

										WinColor.RoyalBlue, 

										WinColor.DodgerBlue, 

										WinColor.LightBlue, 

										WinColor.DarkBlue, 

										WinColor.SkyBlue,

										WinColor.Lavender,

										WinColor.MediumBlue,

										WinColor.SlateBlue,

										WinColor.PowderBlue,

										WinColor.DarkSlateBlue,

										WinColor.MidnightBlue,

										WinColor.LightSkyBlue,

										WinColor.MediumSlateBlue,

										WinColor.DeepSkyBlue

									};

	}

}
