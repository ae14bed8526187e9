/*
 * Typed list of SeriesValueInfo over CollectionBase that raises CollectionChanged after each
 * insert and each removal.
 */
using System;
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	public class SeriesValueInfoCollection : System.Collections.CollectionBase 
	{
		public SeriesValueInfo Add(SeriesValueInfo value)
		{
			List.Add(value);
			return value;
		}

		public void AddRange(SeriesValueInfo[] values)
		{
			foreach(SeriesValueInfo value in values)
				Add(value);
		}

		public void Remove(SeriesValueInfo value)
		{
			List.Remove(value);
		}

		public void Insert(int index, SeriesValueInfo value)
		{
			List.Insert(index, value);
		}

		public bool Contains(SeriesValueInfo value)
		{
			return (List.Contains(value));
		}

		public int IndexOf(SeriesValueInfo value)
		{
			return(List.IndexOf(value));
		}

		public SeriesValueInfo this[int index]
		{
			get
			{
				// Uses as, so an entry that is not a SeriesValueInfo reads as null. Setting an
				// entry raises no CollectionChanged, because only the insert and remove hooks are
				// overridden. Clear raises none either.
				return (List[index] as SeriesValueInfo);
			}
			set	
			{
				List[index] = value;
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			// The event fires before the base completion handler runs.
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new EventArgs());
			}

			base.OnInsertComplete (index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new EventArgs());
			}

			base.OnRemoveComplete (index, value);
		}

		public event EventHandler CollectionChanged;
	}
}
