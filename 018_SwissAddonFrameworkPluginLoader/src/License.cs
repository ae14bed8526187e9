using System;
using System.Collections;
using System.Reflection;

namespace SwissAddonFramework.License
{
	/// <summary>The installed licences, as the loader's LicenceManager holds them.</summary>
	public class License
	{
		private static IDictionary Licences()
		{
			Type manager = Type.GetType("privoRa.Licencing.LicenceManager, Loader", true);
			return (IDictionary)manager.GetMethod("GetLicences", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
		}

		public static void InitLiceneing()
		{
			Licences();
		}

		/// <summary>The licence of the module, or null when none is installed.</summary>
		public static object GetLicence(string moduleGuid)
		{
			IDictionary licences = Licences();
			return licences.Contains(moduleGuid) ? licences[moduleGuid] : null;
		}
	}
}
