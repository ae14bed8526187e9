using System;
using System.Collections;
using System.Runtime.InteropServices;




namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Collection of NeedlePoints.
	/// </summary>
	/// <language>C#</language>
	[ComVisible(true)]
	public class NeedlePointCollection: CollectionBase
	{
		#region Member Functions

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="value">The NeedlePoint to be added to the collection.</param>
		/// <returns>The position into which the new element was inserted.</returns>
		/// <language>C#</language>
		public NeedlePoint Add(NeedlePoint value)
		{
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Adds the elements of an array to the end of the collection.
		/// </summary>
		/// <param name="values">The array of NeedlePoint to add to the collection..</param>
		/// <language>C#</language>
		public void AddRange(NeedlePoint[] values)
		{
			for ( int i = 0; i < values.Length; i++ )
			{
				Add( values[i] );
			}
		}

		/// <summary>
		/// Removes a specific item from the collection.
		/// </summary>
		/// <param name="value">The NeedlePoint to remove from the collection.</param>
		/// <exception cref="ArgumentException"> The value parameter is not found in the Collection.</exception>
		/// <language>C#</language>
		public void Remove(NeedlePoint value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Inserts an element to the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert the NeedlePoint.</param>
		/// <param name="value">The NeedlePoint to insert into the collection.</param>
		/// <language>C#</language>
		public void Insert(int index, NeedlePoint value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Indicates whether the collection contains the specified NeedlePoint.
		/// </summary>
		/// <param name="value">The NeedlePoint sought in the collection.</param>
		/// <returns><c>true</c> if the value specified is found in the collection; false otherwise.</returns>
		/// <language>C#</language>
		public bool Contains(NeedlePoint value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Returns the zero-based index of the specified NeedlePoint.
		/// </summary>
		/// <param name="value">The NeedlePoint sought to the collection.</param>
		/// <returns>The zero-based index of the value parameter in the collection; -1 if not found.</returns>
		/// <language>C#</language>
		public int IndexOf(NeedlePoint value)
		{
			return List.IndexOf(value);
		}
		#endregion
		#region Indexers
		/// <summary>
		/// Gets or sets a NeedlePoint at the specified index.
		/// </summary>
		/// <language>C#</language>
		public NeedlePoint this[int index]
		{
			get
			{
				return List[index] as NeedlePoint;
			}

			set
			{
				// Replacing an item through the indexer does not go through OnInsert. It is not
				// checked for duplicates and does not raise CollectionChanged.
				List[index] = value;
			}
		}

		#endregion

		#region Overrides

		///<summary>
		///Called before the new data item is inserted.
		///</summary>
		///<param name="index">The index at which to insert the new value.</param>
		///<param name="value">The new value.</param>
		///<exception cref="GarteTo.Framework.ArgumentException">The value is already added to the collection.</exception>
		///<category>Behaviour</category>
		///<language>C#</language>
		protected override void OnInsert(int index, object value)
		{
			// Runs before the item is stored, so a rejected insert leaves the collection
			// unchanged. Contains compares with Equals, so "duplicate" follows NeedlePoint
			// equality.
			if (Contains(value as NeedlePoint))
				throw GarteTo.Framework.ExceptionBuilder.AddElementTwice();

			base.OnInsert (index, value);
		}


		#region CollectionChanged event routine
		///<summary>
		///Called when a data item has been inserted.
		///</summary>
		///<param name="index">The index where the new value has been inserted.</param>
		///<param name="value">The new value.</param>
		///<category>Behaviour</category>
		///<language>C#</language>
		protected override void OnInsertComplete(int index, object value)
		{
			// Handlers receive only the inserted point, not its index, and they run before the
			// base completion call.
			if (collectionChangedHandler != null)
				collectionChangedHandler(value as NeedlePoint);
			
			base.OnInsertComplete (index, value);
		}


		///<summary>
		///Called when a data item has been removing.
		///</summary>
		///<param name="index">The index from which the value is removed.</param>
		///<param name="value">The removed value.</param>
		///<category>Behaviour</category>
		///<language>C#</language>
		protected override void OnRemoveComplete(int index, object value)
		{
			// Removals notify with the removed point. Clear does not pass through here, so
			// clearing raises no CollectionChanged.
			if (collectionChangedHandler != null)
				collectionChangedHandler(value as NeedlePoint);
			
			base.OnRemoveComplete (index, value);
		}

		#endregion

		///<summary>
		///Called before any value is changed.
		///</summary>
		///<param name="value">The value to validate.</param>
		///<category>Behaviour</category>
		///<language>C#</language>
		protected override void OnValidate(object value)
		{
			// Runs before inserts, removals and sets, so any non-NeedlePoint value, including
			// null, is rejected with an exception.
			if (!(value is NeedlePoint))
				throw GarteTo.Framework.ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof (NeedlePoint));

			base.OnValidate(value);
		}

		#endregion

		#region Events

		///<summary>
		///Represents the method that handles collection changing event.
		///</summary>
		///<param name="needlePoint">The value which indicates the changes.</param>
		///<language>C#</language>
		public delegate void CollectionChangedEventHandler(NeedlePoint needlePoint);


		private CollectionChangedEventHandler collectionChangedHandler;

		///<summary>
		///Occurs when the collection has been changed.
		///</summary>
		///<language>C#</language>
		public event CollectionChangedEventHandler CollectionChanged
		{
			add
			{
				CollectionChangedEventHandler localHandler, wasHandler;

				// Lock-free subscribe. The new list is built from a snapshot and published only if
				// the field still holds that snapshot. Otherwise the loop retries with the newer
				// value, so concurrent subscriptions are not lost.
				localHandler = collectionChangedHandler;
				do
				{
					wasHandler = localHandler;
					CollectionChangedEventHandler newHandler = (CollectionChangedEventHandler)System.Delegate.Combine(wasHandler, value);
					localHandler = System.Threading.Interlocked.CompareExchange(ref collectionChangedHandler, newHandler, wasHandler);
				}
				while (localHandler != wasHandler);
			}
			remove
			{
				CollectionChangedEventHandler localHandler, wasHandler;

				localHandler = collectionChangedHandler;
				do
				{
					wasHandler = localHandler;
					// Removing a handler that is not subscribed leaves the list unchanged.
					// Removing the last one leaves null, which both notify paths check for.
					CollectionChangedEventHandler newHandler = (CollectionChangedEventHandler)System.Delegate.Remove(wasHandler, value);
					localHandler = System.Threading.Interlocked.CompareExchange(ref collectionChangedHandler, newHandler, wasHandler);
				}
				while (localHandler != wasHandler);
			}
		}
		#endregion
	}
}
