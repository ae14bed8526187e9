using System.ComponentModel;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// A nested data source of the pivot table's data source (a path below it, e.g. a relation),
	/// walked together with it: every combination of a record and its nested records is one row of
	/// the cube.
	/// </summary>
	public class NestedField
	{
		private string path = string.Empty;

		[XSerializable]
		[DefaultValue("")]
		public string Path
		{
			get { return path; }
			set { path = value; }
		}

		public override string ToString()
		{
			return path;
		}
	}
}
