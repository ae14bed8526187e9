/*
 * Converts chart series values to and from display text. A string becomes a number when it parses
 * as one, otherwise a date-time, and anything else passes through unchanged.
 */
namespace GarteTo.Charts.Design {

	/// <exclude />
	[System.Runtime.InteropServices.ComVisible( true )]
	public class ObjectSeriesValueBasePropertyConverter : System.ComponentModel.TypeConverter {

		/// <exclude />
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type type) {

			// Every type is reported as convertible. For any destination other than string,
			// ConvertTo returns the value unchanged.
			return true;
		}

		/// <exclude />
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType) {

			if( destinationType == typeof( string ) && value != null ) {
				return value.ToString();
			}
			return value;
		}

		/// <exclude />
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type type) {

			return true;
		}

		/// <exclude />
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {

			if( value is string ) {
				string t = value as string;
				double i = 0;
				// Numbers are tried first, with any number style in the current culture, so
				// numeric text becomes a double before date parsing is tried. The culture argument
				// is not consulted.
				if( double.TryParse( t, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.CurrentInfo, out i ) ) {
					return i;
				} else {
					try {
						// Date parsing uses the invariant culture. A FormatException is swallowed,
						// and the original string is then returned at the end.
						System.DateTime d = System.DateTime.Parse( t, System.Globalization.DateTimeFormatInfo.InvariantInfo );
						return d;
					} catch( System.FormatException ) {
					}
				}
			}
			return value;
		}
	}
}
