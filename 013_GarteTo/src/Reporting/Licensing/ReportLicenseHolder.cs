/*
 * Supplies license details by overriding the base license holder. The agreement text is read from
 * an embedded RTF resource on every access, and the product name and purchase link are fixed
 * strings.
 */
using System.IO;

namespace GarteTo.Reporting.Licensing
{
	[GarteTo.Framework.ExcludeDocumentation]
	public class ReportLicenseHolder : GarteTo.Framework.Licensing.LicenseHolder
	{
		public override string LicenseAgreement
		{
			get { return GetLicenseText(); }
		}

		private string GetLicenseText()
		{
			string result = string.Empty;
			try
			{
				using (Stream licenseStream = GetType().Assembly.GetManifestResourceStream("GarteTo.Reporting.Licensing.License.rtf"))
				{
					using (StreamReader reader = new StreamReader(licenseStream))
					{
						result = reader.ReadToEnd();
					}
				}
			}
			catch
			{
				// A missing resource gives a null stream, which makes the StreamReader constructor
				// throw. That failure, and any read failure, ends here with a minimal RTF
				// placeholder, so the property returns text instead of throwing.
				result = "{\\rtf License text not found}";
			}
			return result;
		}

		public override string ProductName
		{
			get { return "Report Sharp-Shooter"; }
		}

		public override string BuyLink
		{
			get { return "http://vendor.example/Product.aspx?lang=en&pid=21&tid=rsspricelist"; }
		}
	}
}
