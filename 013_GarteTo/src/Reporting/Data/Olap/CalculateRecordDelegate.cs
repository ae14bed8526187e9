using System.Collections;

namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// Computes the field values of the data site's current record, keyed by expression text.
	/// </summary>
	public delegate Hashtable CalculateRecordDelegate();
}
