/*
 * Supplies licensing details for the Windows Forms chart: the agreement text is read from an
 * embedded License.rtf resource on first use and then kept in a field.
 */
using System.IO;

using GarteTo.Framework.Licensing;
using GarteTo.Framework;

namespace GarteTo.Charts.Windows.Forms {
	[ExcludeDocumentation()]
	internal class ChartWinLicenseHolder : LicenseHolder {
		private string LicenseText = string.Empty;

		public override string LicenseAgreement {
			get {
				// The empty string marks the text as not yet loaded, so later calls return the
				// cached copy.
				if(LicenseText == string.Empty) {
					using(Stream stream = typeof(ChartWinLicenseHolder).Assembly.GetManifestResourceStream(typeof(ChartWinLicenseHolder), "License.rtf")) {
						if(stream == null) {
							throw new System.NullReferenceException("License.rtf is missing.");
						}

						using(StreamReader reader = new StreamReader(stream)) {
							LicenseText = reader.ReadToEnd();
						}
					}
				}

				return LicenseText;
			}
		}

		public override string ProductName {
			get {
				return "Chart ModelKit";
			}
		}

		public override string BuyLink {
			get {
				return "http://www.vendor.example/Product.aspx?lang=en&pid=42&tid=chartpricelist";
			}
		}
	}
}
