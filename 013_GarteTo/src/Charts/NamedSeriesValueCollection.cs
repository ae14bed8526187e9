using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a <see cref="SeriesValueCollection"/> together with its series key.
	/// </summary>
	[ComVisible(true)]
	public class NamedSeriesValueCollection
	{
		/// <summary>
		/// Both values are fixed at construction. The key is whatever BindPoints grouped by: a
		/// splitter result, DefaultSeriesName, "[Null]", or, under a DataMember without a splitter,
		/// the parent row itself.
		/// </summary>
		private SeriesValueCollection collection;
		/// <summary>
		/// Gets the collection of series values.
		/// </summary>
		public SeriesValueCollection Collection
		{
			get { return collection; }
		}

		private object key;
		/// <summary>
		/// Gets the series key.
		/// </summary>
		public object Key
		{
			get { return key; }
		}

		/// <summary>
		/// To create new <see cref="NamedSeriesValueCollection"/> object.
		/// </summary>
		/// <param name="collection">The collection of series values.</param>
		/// <param name="key">The series key.</param>
		public NamedSeriesValueCollection(SeriesValueCollection collection, object key)
		{
			this.collection = collection;
			this.key = key;
		}
	}
}
