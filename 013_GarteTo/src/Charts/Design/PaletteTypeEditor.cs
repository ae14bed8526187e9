/*
 * Shortens the designer's display names for palette types by removing the first occurrence of
 * "Palette". For example, "RainbowPalette" would appear as "Rainbow"; other types keep the base
 * name.
 */
namespace GarteTo.Charts.Design {


	/// <exclude />
	[System.Runtime.InteropServices.ComVisible( true )]
	public class PaletteTypeEditor : GarteTo.Framework.Utilities.FactoryTypeEditor {

		private string paletteString = "Palette";

		/// <exclude />
		protected override string RepresentType(System.Type t) {

			string a = base.RepresentType( t );
			if( t.IsSubclassOf( typeof( GarteTo.Charts.Palette ) ) ) {
				int i = a.IndexOf( paletteString, 0 );
				if( i >= 0 ) {
					a = a.Remove( i, paletteString.Length );
				}
			}
			return a;

		}
	}
}
