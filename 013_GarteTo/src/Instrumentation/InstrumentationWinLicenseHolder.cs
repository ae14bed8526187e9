/*
 * Supplies the licensing base class with this module's product name, purchase link and license
 * agreement text. The agreement is read from an embedded License.rtf resource beside this type on
 * first request, then kept in memory.
 */
using System;
using System.IO;
using GarteTo.Framework.Licensing;

namespace GarteTo.Instrumentation
{
#pragma warning disable 1591

	/// <summary>
	/// Summary description for InstrumentationWinLicenseHolder.
	/// </summary>
	/// <exclude />
	[GarteTo.Framework.ExcludeDocumentation]
	class InstrumentationWinLicenseHolder: LicenseHolder
	{
		string LicenseText = String.Empty;

		public override string LicenseAgreement
		{
			get
			{
				// An empty string marks the text as not yet loaded, so the resource is read only
				// on first access. A resource with empty content would be re-read on every call.
				if (LicenseText == String.Empty)
					using (var stream = typeof(InstrumentationWinLicenseHolder).Assembly.GetManifestResourceStream(typeof(InstrumentationWinLicenseHolder), "License.rtf"))
					{
						// A missing resource throws instead of returning empty text.
						if (stream == null)
							throw new NullReferenceException("License.rtf is missing.");
						using (var reader = new StreamReader(stream))
							LicenseText = reader.ReadToEnd();
					}
				return LicenseText;
			}
		}
		
		public override string ProductName { get { return "Instrumentation ModelKit"; } }
		public override string BuyLink { get { return "http://shop.example/Product.aspx?lang=en&pid=22&tid=imkpricelist"; } }
	}
#pragma warning restore 1591
}
