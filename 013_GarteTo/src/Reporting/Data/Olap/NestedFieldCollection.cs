/*
 * A typed list of NestedField objects built on CollectionBase; the indexer casts stored items and
 * Add appends.
 */
using System.Collections;
using System.Drawing.Design;

namespace GarteTo.Reporting.Data.Olap
{
	public class NestedFieldCollection : System.Collections.CollectionBase
	{

		public NestedField this[int index]
		{
			get
			{
				return ((NestedField)(this.List[index]));
			}
		}
		public void Add(NestedField value)
		{
			this.List.Add(value);
		}
	}
}
