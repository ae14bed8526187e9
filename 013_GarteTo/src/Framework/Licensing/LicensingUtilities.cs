using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace GarteTo.Framework.Licensing
{
	/// <summary>
	/// Reads and checks licence keys. A key is the licence text (lines "Name=Value") and its
	/// RSA/SHA-1 signature, both Base64, joined by '.'; the signature is checked with the public
	/// key in VersionInfo. A key that is not signed with the matching private key is refused.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public static class LicensingUtilities
	{
		/// <summary>
		/// Reads a licence key; throws LicenseException when it is malformed or its signature
		/// does not verify.
		/// </summary>
		public static NameValueCollection ParseLicenseKey(string licenseKey)
		{
			if(string.IsNullOrEmpty(licenseKey))
				throw new LicenseException(typeof(GarteToLicense), null, "No licence key.");
			string[] parts = licenseKey.Trim().Split('.');
			byte[] text, signature;
			try
			{
				if(parts.Length != 2)
					throw new FormatException();
				text = Convert.FromBase64String(parts[0]);
				signature = Convert.FromBase64String(parts[1]);
			}
			catch(FormatException)
			{
				throw new LicenseException(typeof(GarteToLicense), null, "The licence key is malformed.");
			}
			if(!Verify(text, signature))
				throw new LicenseException(typeof(GarteToLicense), null, "The licence key is not valid.");
			NameValueCollection license = new NameValueCollection();
			foreach(string line in Encoding.UTF8.GetString(text).Split('\n'))
			{
				int index = line.IndexOf('=');
				if(index > 0)
					license[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
			}
			return license;
		}

		private static bool Verify(byte[] data, byte[] signature)
		{
			try
			{
				using(RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
				{
					rsa.ImportCspBlob(GetPublicKeyBlob());
					return rsa.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
				}
			}
			catch(CryptographicException)
			{
				return false;
			}
		}

		/// <summary>
		/// The strong-name public key without its 12-byte header: a CryptoAPI public key blob.
		/// </summary>
		private static byte[] GetPublicKeyBlob()
		{
			string hex = VersionInfo.PublicKey;
			byte[] blob = new byte[hex.Length / 2 - 12];
			for(int i = 0; i < blob.Length; i++)
				blob[i] = byte.Parse(hex.Substring((i + 12) * 2, 2), NumberStyles.HexNumber);
			return blob;
		}

		/// <summary>
		/// Encodes a registration text as Base64; with compact, without padding.
		/// </summary>
		public static string EncodeLicenseKey(string text, bool compact)
		{
			string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
			return compact ? encoded.TrimEnd('=') : encoded;
		}

		/// <summary>
		/// Identifies this machine: a hash of its name and user domain.
		/// </summary>
		public static string HardwareID
		{
			get
			{
				using(SHA1 sha = SHA1.Create())
				{
					byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserDomainName));
					return BitConverter.ToString(hash, 0, 8).Replace("-", "");
				}
			}
		}

		/// <summary>
		/// Whether the licence already holds this key.
		/// </summary>
		public static bool ValidRegKey(GarteToLicense license, string regKey)
		{
			return license != null && !string.IsNullOrEmpty(regKey) && license.LicenseKey == regKey;
		}

		/// <summary>
		/// The licence of a new key when the key is valid; otherwise the licence stays.
		/// </summary>
		public static GarteToLicense CheckRegKey(GarteToLicense license, string regKey)
		{
			try
			{
				return new GarteToLicense(regKey);
			}
			catch(LicenseException)
			{
				return license;
			}
		}
	}

	/// <summary>
	/// Supplies the licence of a component: the key saved for the type at run time, or the key
	/// stored in the registry (Software\GarteTo\Licensing\&lt;type&gt;). Without a valid key there is
	/// no licence and LicenseManager.Validate throws.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class GarteToLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			string key = context != null ? context.GetSavedLicenseKey(type, null) : null;
			if(string.IsNullOrEmpty(key))
				key = GarteTo.Framework.Utilities.RegistryAccessor.GetValue(@"Licensing\" + type.FullName) as string;
			if(string.IsNullOrEmpty(key))
			{
				if(allowExceptions)
					throw new LicenseException(type, instance, "No licence is installed for " + type.Name + ".");
				return null;
			}
			try
			{
				GarteToLicense license = new GarteToLicense(key);
				license.UsageMode = context != null ? context.UsageMode : LicenseUsageMode.Runtime;
				return license;
			}
			catch(LicenseException)
			{
				if(allowExceptions)
					throw;
				return null;
			}
		}

		/// <summary>
		/// Checks a licence already loaded: none, or one expired for the type, throws.
		/// </summary>
		public static void ValidateLicense(GarteToLicense license, Type type)
		{
			if(license == null)
				throw new LicenseException(type);
			if(!license.IsTrial && license.IsExpire(type))
				throw new LicenseException(type, null, "The licence of " + type.Name + " has expired.");
		}
	}

	/// <summary>
	/// The build date of an assembly, compared with a licence's expiration date.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	[ExcludeDocumentation]
	[ComVisible(true)]
	public sealed class AssemblyDateAttribute : Attribute
	{
		private DateTime date;

		public AssemblyDateAttribute(string date)
		{
			this.date = DateTime.Parse(date, CultureInfo.InvariantCulture);
		}

		public DateTime Date
		{
			get { return date; }
		}
	}
}
