/*
 * Typed list of Action objects on CollectionBase. It rejects non-Action items and duplicates, and
 * raises ElementAdded or ElementRemoved after each insert or removal. The typed members go through
 * CollectionBase's List, whose hooks run these overrides. Event subscription uses a lock-free
 * compare-and-swap loop.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;

namespace GarteTo.Framework.Windows.Forms
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ActionCollection : CollectionBase
	{
		public event CollectionChanged ElementAdded
		{
			add
			{
				CollectionChanged tmp;
				CollectionChanged prev;
				CollectionChanged cur = elementAdded;
				do
				{
					// Builds a combined delegate from the snapshot and stores it only if the field
					// still holds that snapshot. Otherwise another thread changed it, and the loop
					// retries with the value found.
					prev = cur;
					tmp = prev + value;
					cur = Interlocked.CompareExchange(ref elementAdded, tmp, prev);
				} while ((object)cur != (object)prev);
			}
			remove
			{
				CollectionChanged tmp;
				CollectionChanged prev;
				CollectionChanged cur = elementAdded;
				do
				{
					prev = cur;
					tmp = prev - value;
					cur = Interlocked.CompareExchange(ref elementAdded, tmp, prev);
				} while ((object)cur != (object)prev);
			}
		}
		public event CollectionChanged ElementRemoved
		{
			add
			{
				CollectionChanged tmp;
				CollectionChanged prev;
				CollectionChanged cur = elementRemoved;
				do
				{
					prev = cur;
					tmp = prev + value;
					cur = Interlocked.CompareExchange(ref elementRemoved, tmp, prev);
				} while ((object)cur != (object)prev);
			}
			remove
			{
				CollectionChanged tmp;
				CollectionChanged prev;
				CollectionChanged cur = elementRemoved;
				do
				{
					prev = cur;
					tmp = prev - value;
					cur = Interlocked.CompareExchange(ref elementRemoved, tmp, prev);
				} while ((object)cur != (object)prev);
			}
		}

		private CollectionChanged elementAdded;
		private CollectionChanged elementRemoved;

		public Action Add(Action value)
		{
			List.Add(value);
			return value;
		}

		public void AddRange(Action[] values)
		{
			foreach(Action d in values)
				Add(d);
		}

		public void Remove(Action value)
		{
			List.Remove(value);
		}

		public void Insert(int index, Action value)
		{
			List.Insert(index, value);
		}

		public bool Contains(Action value)
		{
			return List.Contains(value);
		}

		public int IndexOf(Action value)
		{
			return List.IndexOf(value);
		}

		public Action this[int index]
		{
			get { return List[index] as Action; }
			set { List[index] = value; }
		}

		protected override void OnInsert(int index, object value)
		{
			// The duplicate check runs for Add and Insert. Replacing through the indexer goes
			// through OnSet instead, so it skips this check and raises no events.
			if (Contains(value as Action))
				throw ExceptionBuilder.AddElementTwice();
			base.OnInsert(index, value);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			// Fired after the item is stored, so handlers see the updated collection.
			if (elementAdded != null) elementAdded(value as Action);
			base.OnInsertComplete(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			// Clear goes through OnClear rather than this hook, so clearing raises no
			// ElementRemoved events.
			if (elementRemoved != null) elementRemoved(value as Action);
			base.OnRemoveComplete(index, value);
		}	

		protected override void OnValidate(object value)
		{
			if (!(value is Action))
				throw ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof(Action));
			base.OnValidate(value);
		}

		public delegate void CollectionChanged(Action action);
	}
}
