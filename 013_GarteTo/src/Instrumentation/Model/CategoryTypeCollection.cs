using System;
using System.Collections;
using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Collection that included class Element.Category
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class CategoryTypeCollection: CollectionBase
	{
		/// <summary>
		/// Add new Element.Category to list.
		/// </summary>
		/// <param name="value">Element.Category for add.</param>
		/// <returns>Element.Category added to collection.</returns>
		public Element.CategoryType Add(Element.CategoryType value)
		{
			// Every insertion path ends in OnInsertComplete, so CollectionChanged fires for each
			// item added.
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Adds the Element.Category list to the current collection.
		/// </summary>
		/// <param name="values">Element.Category items to add.</param>
		public void AddRange(Element.CategoryType[] values)
		{
			// A null array throws. Items are added one at a time, so CollectionChanged fires once
			// per item, not once for the whole range.
			for(int i = 0; i < values.Length; i++)
			{
				Add(values[i]);
			}
		}

		/// <summary>
		/// Remove specified Element.Category from collection.
		/// </summary>
		/// <param name="value">Element.Category to remove from collection.</param>
		public void Remove(Element.CategoryType value)
		{
			// CollectionBase throws ArgumentException when the value is not in the list.
			List.Remove(value);
		}

		/// <summary>
		/// Insert a new Element.Category into the specified position.
		/// </summary>
		/// <param name="index">Position for inserting.</param>
		/// <param name="value">Element.Category for inserting.</param>
		public void Insert(Int32 index, Element.CategoryType value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Determine the Element.Category into the current collection.
		/// </summary>
		/// <param name="value">Element.Category for determining.</param>
		/// <returns>True, if current collection contains specified Element.Category, else false.</returns>
		public bool Contains(Element.CategoryType value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Determine the index of specified Element.Category in current collection.
		/// </summary>
		/// <param name="value">Element.Category for searching.</param>
		/// <returns>Index of specified Element.Category in current collection.</returns>
		public Int32 IndexOf(Element.CategoryType value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Gets or sets Element.Category by specified index (integer).
		/// </summary>
		public Element.CategoryType this[Int32 index]
		{
			get { return ((Element.CategoryType)(List[index])); }
			// Replacing an item through the indexer goes through OnSetComplete, which is not
			// overridden here, so it raises no CollectionChanged. Clear raises none either.
			set { List[index] = value; }
		}

		/// <summary>
		/// Backing delegate for the explicit CollectionChanged accessors.
		/// </summary>
		event EventHandler collectionChanged = null; 

		/// <summary>
		/// Indicates the event fired after inserting element to collection.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(Int32 index, Object value)
		{
			// Runs after the item has been stored, so handlers see the collection including the
			// new item.
			OnCollectionChanged();
			base.OnInsertComplete (index, value);
		}

		/// <summary>
		/// Indicates the event fired after removing element from collection.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(Int32 index, Object value)
		{
			OnCollectionChanged();
			base.OnRemoveComplete (index, value);
		}

		/// <summary>
		/// Fires after inserting and removing elements in collection.
		/// </summary>
		public event EventHandler CollectionChanged
		{
			add 
			{
				collectionChanged += value;
			}
			remove 
			{
				collectionChanged -= value;
			}
		}

		/// <summary>
		/// Raises the event.
		/// </summary>
		protected void OnCollectionChanged()
		{
			// No subscribers leaves the delegate null.
			if( collectionChanged != null)
				collectionChanged( this , new EventArgs() );
		}
	}
}
