using System;
using System.IO;
using System.Reflection;

namespace GarteTo.Reporting.Components.Design
{
	/// <summary>
	/// The version and build date of the report engine assembly, for the about box.
	/// </summary>
	internal static class ReportingVersionManager
	{
		public static string AssemblyVersion
		{
			get { return typeof(ReportingVersionManager).Assembly.GetName().Version.ToString(); }
		}

		/// <summary>
		/// The date the assembly file was written, in the current culture's short date format.
		/// </summary>
		public static string AssemblyBuildDate
		{
			get
			{
				string location = typeof(ReportingVersionManager).Assembly.Location;
				DateTime date = string.IsNullOrEmpty(location) ? DateTime.Now : File.GetLastWriteTime(location);
				return date.ToShortDateString();
			}
		}
	}
}
