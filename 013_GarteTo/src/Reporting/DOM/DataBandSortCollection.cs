namespace GarteTo.Reporting.DOM {

	using System.Collections.ObjectModel;
	using System.Drawing.Design;
	using GarteTo.Reporting.DOM.Design;

	/// <summary>
	/// Represents collection of the DataBandSort class instances.
	/// </summary>
	[System.ComponentModel.Editor(typeof(DesignerCollectionEditor), typeof(UITypeEditor))]
	public class DataBandSortCollection : Collection<DataBandSort> {

		/// <summary>
		/// Initializes a new instance of the <see cref="DataBandSortCollection"/> class.
		/// </summary>
		public DataBandSortCollection() {
		}
	}
}
