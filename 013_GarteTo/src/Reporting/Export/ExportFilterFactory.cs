using System;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export
{
	/// <summary>
	/// Creates the export filter of one format and describes it (name, format, file extension).
	/// </summary>
	[ComVisible(true)]
	public abstract class ExportFilterFactory
	{
		public abstract ExportFilter CreateFilter();

		public abstract string GetFilterFormat();

		public abstract string GetFilterFileExtension();

		/// <summary>
		/// The name shown to the user: the format followed by the extension pattern.
		/// </summary>
		public virtual string GetFilterName()
		{
			return GetFilterFormat() + " (*." + GetFilterFileExtension() + ")";
		}

		public override string ToString()
		{
			return GetFilterName();
		}
	}
}
