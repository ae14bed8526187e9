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
using GarteTo.Framework.Expressions;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Palette made of the "chemical" set of colors.

	/// </summary>

	[ComVisible(true)]
	public class PaletteChemical: ColoredPalette  {

		/// <summary>

		/// Gets the set of colors for the palette.

		/// </summary>

		protected override WinColor[] GetColors() {

			// Returns this instance's own array, not a copy, so changing an element changes the
			// palette's colours.
			return colors;

		}

		/// <summary>

		/// Initializes a new instance of the <see cref="PaletteChemical"/> class.

		/// </summary>

		public PaletteChemical() {

		}

		/// <summary>
		/// Ten colours given as red, green and blue. FromArgb with three arguments makes each one
		/// fully opaque. The order sets the colour for each palette index.
		/// </summary>
		private WinColor[] colors = new WinColor[]{

										WinColor.FromArgb(162, 233, 82),

										WinColor.FromArgb(55, 55, 55),

										WinColor.FromArgb(143, 188, 139),

										WinColor.FromArgb(150, 150, 150),

										WinColor.FromArgb(231, 141, 107),

										WinColor.FromArgb(147, 205, 82),

										WinColor.FromArgb(141, 87, 61),

										WinColor.FromArgb(88, 88, 88),

										WinColor.FromArgb(219, 219, 36),

										WinColor.FromArgb(97, 139, 165)

									};

	}

}
