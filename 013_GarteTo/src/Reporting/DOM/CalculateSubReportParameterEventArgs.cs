namespace GarteTo.Reporting.DOM {

	using System.Collections;

	/// <summary>
	/// Responses for the SubReport.CalculateSubReportParameter event.
	/// </summary>
	public class CalculateSubReportParameterEventArgs {

		/// <summary>
		/// Keys compare case-sensitively, so names that differ only in case are kept as separate
		/// parameters.
		/// </summary>
		Hashtable subReportParameterValues = new Hashtable();

		/// <summary>
		/// Initializes a new instance of the <see cref="CalculateSubReportParameterEventArgs"/> class.
		/// </summary>
		public CalculateSubReportParameterEventArgs() {
		}

		/// <summary>
		/// Add a SubReport Parameter name and value to collection.
		/// </summary>
		/// <param name="name">Name of the report parameter.</param>
		/// <param name="value">Value of the report parameter.</param>
		public void Add(string name, object value) {
			// The indexer, unlike Hashtable.Add, overwrites an existing name instead of throwing.
			// A null name throws ArgumentNullException.
			ParameterValues[name] = value;
		}

		/// <summary>
		/// Collection of the report parameters and their valuse. 
		/// </summary>
		/// <value>Collection of the report parameters and their valuse.<see cref="System.Collections.Hashtable"/></value>
		public Hashtable ParameterValues {
			get { return subReportParameterValues; }
		}
	}
}
