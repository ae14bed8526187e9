/*
 * Holds compile-time constants for the per-product links, the price list and renewal links, the
 * sales mail address and the trial-period switch.
 */
using System.Runtime.InteropServices;

namespace GarteTo.Framework
{
	/// <summary>
	/// Summary description for VersionSettings.
	/// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
	public class VersionSettings
	{
		/// <summary>
		/// Because these are const fields, their values are copied into every assembly that reads
		/// them when that assembly is compiled. Changing one means rebuilding those assemblies as
		/// well.
		/// </summary>
		public const string ReportingLinks = "http://www.vendor.example/?from=RSS";
		public const string ChartLinks = "http://www.vendor.example/?from=Chart";
		public const string InstrumentationLinks = "http://www.vendor.example/?from=imk";
		public const string OlapLinks = "http://www.vendor.example/?from=Olap";

		public const string BuyAllProductLink = "http://www.vendor.example/PriceList.aspx?lang=en";
        public const string RenewLicenseAllProductLink = "http://www.vendor.example/View.aspx?lang=en&text=renewalcenter";
        public const string SalesMail = "sales@vendor.example";
		
		public const string BuyRSSLink = "http://vendor.example/Product.aspx?lang=en&pid=21&tid=rsspricelist";
		public const string BuyIMKLink = "http://vendor.example/Product.aspx?lang=en&pid=22&tid=imkpricelist";
		public const string BuyChartLink = "http://vendor.example/Product.aspx?lang=en&pid=42&tid=chartpricelist";
		public const string BuyOlapLink = "http://vendor.example/Product.aspx?lang=en&pid=32&tid=olappricelist";

		/// <summary>
		/// As a const true, any check of this flag is fixed when the calling code is compiled, not
		/// at run time.
		/// </summary>
		public const bool CheckTrialPeriod = true;
	}
}
