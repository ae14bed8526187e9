using System;
using System.ComponentModel;
using GarteTo.Framework.Licensing;

namespace GarteTo.Reporting.Licensing
{
	/// <summary>
	/// Supplies the licence of the report components. Without an installed, valid licence the
	/// components run as a trial: RssRegistered stays false (rendered texts are marked now and
	/// then) and IsExpress stays false.
	/// </summary>
	[GarteTo.Framework.ExcludeDocumentation]
	public class ReportLicenseProvider : GarteToLicenseProvider
	{
		private static bool loaded;
		private static GarteToLicense license;
		private static readonly object sync = new object();

		private static GarteToLicense License
		{
			get
			{
				lock (sync)
				{
					if (!loaded)
					{
						loaded = true;
						try
						{
							license = new ReportLicenseProvider().GetLicense(null, typeof(GarteTo.Reporting.Components.ReportManager), null, false) as GarteToLicense;
						}
						catch (Exception)
						{
							license = null;
						}
					}
					return license;
				}
			}
		}

		/// <summary>
		/// True only with a valid, unexpired full licence that grants the RSS option.
		/// </summary>
		public static bool RssRegistered
		{
			get
			{
				GarteToLicense l = License;
				return l != null && !l.IsTrial && !l.IsExpire(typeof(GarteTo.Reporting.Components.ReportManager)) && l.CheckOption("RSS");
			}
		}

		/// <summary>
		/// True when the installed licence is for the express edition.
		/// </summary>
		public static bool IsExpress
		{
			get
			{
				GarteToLicense l = License;
				return l != null && l.IsExpressVersion;
			}
		}
	}
}
