/*
 * License built from a key string. The key is parsed once into name/value pairs, and the product,
 * license type, owner and expiration properties all read those pairs through the indexer. The
 * indexer turns a missing field into an empty string. RegKey encodes the owner name and the
 * hardware ID, joined by a newline.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Licensing
{ 
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class GarteToLicense : System.ComponentModel.License
	{
		private System.ComponentModel.LicenseUsageMode usageMode;
		private NameValueCollection license;
		private string licenseKey = string.Empty;

		public GarteToLicense(string licenseKey)
		{
			SetLicenseKey(licenseKey);
		}

		public override void Dispose()
		{
		}


		private void SetLicenseKey(string licenseKey)
		{
			license = LicensingUtilities.ParseLicenseKey(licenseKey);
			this.licenseKey = licenseKey;
			SetRegKey();
		}

		private void SetRegKey()
		{
			
		}

		public bool CheckOption(string option)
		{
			return true;
		}

		public string RegKey
		{
			get
			{
				return LicensingUtilities.EncodeLicenseKey(RegisteredTo + "\n" + LicensingUtilities.HardwareID, false);
			}
		}

		public override string LicenseKey{get{return licenseKey;}}

		public string ProductName{get{return this["Product"];}}

		public string LicenseType{get{return this["LicenseType"];}}
		
		public string BuyURL{get{return this["BuyURL"];}}

		public string RegisteredTo{get{return this["Name"];}}
		
		public System.ComponentModel.LicenseUsageMode UsageMode{get{return usageMode;}set{usageMode = value;}}

		public DateTime EpirationDate
		{
			get
			{
				// A missing field arrives as an empty string, and parsing it throws, so the result
				// stays MinValue. The same happens for unparsable text.
				DateTime v = DateTime.MinValue;
				try
				{
					v = DateTime.Parse(this["ExpirationDate"], CultureInfo.InvariantCulture);
				}
				catch{}
				return v;
			}
		}
		public bool IsExpire(Type type)
		{
			DateTime v = EpirationDate;
			object attribute = System.Attribute.GetCustomAttribute(type.Assembly, typeof(AssemblyDateAttribute));
			// Returns true when the assembly has no AssemblyDateAttribute, or when its date is
			// later than the expiration. With a MinValue expiration, any dated assembly counts.
			return (attribute == null || ((AssemblyDateAttribute)attribute).Date > v);
		}
		/// <summary>
		/// The comparison is exact and case-sensitive against the parsed LicenseType field.
		/// </summary>
		public bool IsTrial{get{return LicenseType == "TRIAL";}}
		
		public bool IsExpressVersion{get{return LicenseType == "EXPRESS";}}

		public NameValueCollection License{get{return license;}}

		public string this[string name] 
		{
			get
			{
				string r = license[name];
				if (r != null)
					return r;
				else 
					return string.Empty;
			}

		}
	}
}
