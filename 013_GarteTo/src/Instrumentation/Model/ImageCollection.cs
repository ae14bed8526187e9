using System;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Model;
using Rectangle = GarteTo.Framework.Drawing.VectorRectangle;

namespace GarteTo.Instrumentation.Model
{
	using GarteTo.Framework.Licensing;

	/// <summary>
	/// Represents the collection of <see cref="ImageWrap"/> objects.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ImageCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Represents the delegate to the method. 
		/// It is called when changed a collection.
		/// </summary>
		public delegate void CollectionChanged(ImageWrap image);

		#region Publics
		/// <summary>
		/// Add <see cref="ImageWrap"/> to collection.
		/// </summary>
		public ImageWrap Add(ImageWrap value)
		{
			// CollectionBase runs OnValidate, OnInsert and OnInsertComplete here, so non-ImageWrap
			// values are rejected and subscribers are notified.
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Add an array of <see cref="ImageWrap"/> objects to collection.
		/// </summary>
		public void AddRange(ImageWrap[] values)
		{
			// Each item is added and announced separately; a failure midway leaves the earlier
			// items in place, and a null array throws.
			foreach (ImageWrap i in values)
			{
				Add(i);
			}
		}

		/// <summary>
		/// Remove <see cref="ImageWrap"/> from collection.
		/// </summary>
		public void Remove(ImageWrap value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Insert <see cref="ImageWrap"/> to collection.
		/// </summary>
		public void Insert(int index, ImageWrap value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Find the <see cref="ImageWrap"/> object in collection.
		/// </summary>
		public bool Contains(ImageWrap value)
		{
			return (List.Contains(value));
		}

		/// <summary>
		/// Returns index of <see cref="ImageWrap"/> object.
		/// </summary>
		public int IndexOf(ImageWrap value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Returns the <see cref="ImageWrap"/> object by index.
		/// </summary>
		public ImageWrap this[int index]
		{
			// OnValidate admits only ImageWrap, so a stored item never casts to null.
			get { return List[index] as ImageWrap; }
			// Replacing goes through OnValidate, but OnSetComplete is not overridden, so no
			// ImageWrapChanged is raised; Clear raises none either.
			set { List[index] = value; }
		}

		#endregion
		#region Protected events
		/// <summary>
		/// Occurs when inserting in the collection.
		/// </summary>
		/// <param name="index">index of added object.</param>
		/// <param name="value">object for inserting.</param>
		protected override void OnInsert(int index, object value)
		{
			base.OnInsert(index, value);
		}
		/// <summary>
		/// Occurs when the collection has been changed.
		/// </summary>
		/// <param name="index">index of added object.</param>
		/// <param name="value">object added in collection.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			// Raised after the item is in the list, with the added item.
			if (dcm != null)
				dcm((ImageWrap) value);
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// Occurs when an object has been removed from the collection.
		/// </summary>
		/// <param name="index">index of removed object.</param>
		/// <param name="value">removed object.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			// Raised after removal, with the removed item.
			if (dcm != null)
				dcm((ImageWrap) value);
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// Occurs when the object set in collection.
		/// </summary>
		/// <param name="value">object for validation.</param>
		protected override void OnValidate(object value)
		{
			// Null and any other type are refused before insert or replace.
			if (!(value is ImageWrap))
				throw GarteTo.Framework.ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof(ImageWrap));
			base.OnValidate(value);
		}

		#endregion
		/// <summary>
		/// The event arises when the collection is changed.
		/// </summary>
		public event CollectionChanged ImageWrapChanged
		{
			// Lock-free subscribe: the combined delegate is stored only if dcm still holds the one
			// read, otherwise the loop retries, so concurrent subscriptions are not lost.
			add
			{
				CollectionChanged current = dcm;
				CollectionChanged changed;
				do
				{
					changed = current;
					CollectionChanged newchanged = (CollectionChanged) Delegate.Combine(changed, value);
					current = System.Threading.Interlocked.CompareExchange(ref dcm, newchanged, changed);
				} while (!ReferenceEquals(current, changed));
			}
			// Same retry loop for removal; removing a handler that was never added leaves dcm as
			// it was.
			remove
			{
				CollectionChanged current = dcm;
				CollectionChanged changed;
				do
				{
					changed = current;
					CollectionChanged newchanged = (CollectionChanged) Delegate.Remove(changed, value);
					current = System.Threading.Interlocked.CompareExchange(ref dcm, newchanged, changed);
				} while (!ReferenceEquals(current, changed));
			}
		}

		/// <summary>
		/// Null until a handler subscribes.
		/// </summary>
		private CollectionChanged dcm;
	}
}
