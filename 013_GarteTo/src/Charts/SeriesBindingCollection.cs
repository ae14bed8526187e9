/*
 * Wraps CollectionBase as a list typed for SeriesBinding. It raises SeriesBindingCollectionChanged
 * after each insert or remove that goes through the inner List. Replacing an item through the int
 * indexer and clearing go through other CollectionBase hooks, which this class does not override.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represent the strongly typed colleciton of <see cref="SeriesBinding"/>.
	/// </summary>
	[ComVisible(true)]
	public class SeriesBindingCollection : CollectionBase
	{
		#region Collection interface

		/// <exclude/>
		public SeriesBinding Add(SeriesBinding value)
		{
			// The same instance is returned, so a caller can create and add a binding in one
			// expression.
			List.Add(value);
			return value;
		}

		/// <exclude/>
		public void AddRange(SeriesBinding[] values)
		{
			// Each item is added on its own, so the change event fires once per element, and a
			// null array throws in foreach.
			foreach (SeriesBinding s in values)
				Add(s);
		}

		/// <exclude/>
		public void Remove(SeriesBinding value)
		{
			List.Remove(value);
		}

		/// <exclude/>
		public void Insert(int index, SeriesBinding value)
		{
			List.Insert(index, value);
		}

		/// <exclude/>
		public bool Contains(SeriesBinding value)
		{
			return List.Contains (value);
		}

		/// <exclude/>
		public int IndexOf(SeriesBinding value)
		{
			return List.IndexOf(value);
		}

		/// <exclude/>
		public SeriesBinding this[int index]
		{
			get
			{
				return List[index] as SeriesBinding;
			}
			set
			{
				List[index] = value;
			}
		}

		/// <exclude/>
		public SeriesBinding this[string seresValueName]
		{
			get
			{
				// Linear scan with ordinal string equality. It returns the first binding whose
				// SeriesValueName matches, or null when none does or the collection is empty.
				foreach(SeriesBinding binding in this)
				{
					if (binding.SeriesValueName == seresValueName)
						return binding;
				}
				return null;
			}
		}
		
	
		#endregion

		#region SeriesBindingCollectionChanged event.

		/// <summary>
		/// Occurs after seriesbinding collection changed.
		/// </summary>
		public event EventHandler SeriesBindingCollectionChanged;
		
		/// <summary>
		/// Does the collectioon change work.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			// The event fires before the base hook runs, and the item is already in the list, so
			// handlers see the updated contents.
			if (SeriesBindingCollectionChanged != null)
				SeriesBindingCollectionChanged(this, new EventArgs());
			
			base.OnInsertComplete (index, value);

		}

		/// <summary>
		/// Does the collectioon change work.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			if (SeriesBindingCollectionChanged != null)
				SeriesBindingCollectionChanged(this, new EventArgs());
			
			base.OnRemoveComplete (index, value);
		}
		#endregion
	}
}
