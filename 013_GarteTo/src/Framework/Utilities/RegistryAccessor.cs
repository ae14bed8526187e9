using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace GarteTo.Framework.Utilities
{
	/// <summary>
	/// Reads and writes the engine's settings in the current user's registry under
	/// Software\GarteTo. A path "a\b\c" is the value c of the key a\b.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public static class RegistryAccessor
	{
		private const string Root = @"Software\GarteTo";

		private static void Split(string path, out string key, out string name)
		{
			int index = path.LastIndexOf('\\');
			key = index < 0 ? Root : Root + "\\" + path.Substring(0, index);
			name = index < 0 ? path : path.Substring(index + 1);
		}

		public static object GetValue(string path)
		{
			string key, name;
			Split(path, out key, out name);
			using(RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(key))
				return registryKey == null ? null : registryKey.GetValue(name);
		}

		public static void SetValue(string path, object value)
		{
			string key, name;
			Split(path, out key, out name);
			using(RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(key))
				registryKey.SetValue(name, value);
		}

		public static void DeleteValue(string path)
		{
			string key, name;
			Split(path, out key, out name);
			using(RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(key, true))
			{
				if(registryKey != null)
					registryKey.DeleteValue(name, false);
			}
		}

		/// <summary>
		/// The value names under the path.
		/// </summary>
		public static string[] GetKeys(string path)
		{
			using(RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(Root + "\\" + path))
				return registryKey == null ? new string[0] : registryKey.GetValueNames();
		}
	}
}
