/*
 * Holds an ordered, typed list of page-info collections built on CollectionBase, reachable by
 * position or, through a second index, down to one page info.
 */
namespace GarteTo.Reporting.Rendering
{
	internal class CrossPageCollection : System.Collections.CollectionBase
	{
		public PageInfoCollection Add(PageInfoCollection value)
		{
			List.Add(value);
			// Returns the argument so an add can be chained.
			return value;
		}

		public void AddRange(PageInfoCollection[] values)
		{
			foreach(PageInfoCollection item in values)
				Add(item);
		}

		public void Remove(PageInfoCollection value)
		{
			List.Remove(value);
		}

		public void Insert(int index, PageInfoCollection value)
		{
			List.Insert(index, value);
		}

		public bool Contains(PageInfoCollection value)
		{
			return List.Contains(value);
		}

		public int IndexOf(PageInfoCollection value)
		{
			return List.IndexOf(value);
		}

		public PageInfoCollection this[int index]
		{
			get	{ return (PageInfoCollection)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Looks up collection i first, then entry j within it; this indexer is read-only.
		/// </summary>
		public PageInfo this[int i, int j]
		{
			get	{ return this[i][j]; }
		}
	}
}
