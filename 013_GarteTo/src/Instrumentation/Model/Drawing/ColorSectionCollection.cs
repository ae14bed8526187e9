using System;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model.Drawing
{
	/// <summary>
	/// Represents a collection of color sections to LayeredLevelElement.
	/// </summary>
	[System.ComponentModel.Editor(typeof(GarteTo.Framework.Windows.Forms.Design.CollectionEditor),
		 typeof(System.Drawing.Design.UITypeEditor))]
	[ComVisible(true)]
	public class ColorSectionCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Raised with the affected section after an insert or a remove. Setting through the
		/// indexer and Clear raise nothing.
		/// </summary>
		public delegate void CollectionChangedEventHandler(ColorSection colorSection);

		public event CollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Add the new ColorSection to collection.
		/// </summary>
		/// <param name="value">New ColorSection.</param>
		/// <returns>The ColorSection object added to the collection.</returns>
		public ColorSection Add(ColorSection value)
		{
			// Returns the same instance that was added.
			this.List.Add(value);
			return value;
		}

		/// <summary>
		/// Add the new ColorSections to collection form sequence.
		/// </summary>
		/// <param name="values">The array with new ColorSections.</param>
		public void AddRange(ColorSection[] values)
		{
			// Stops at the first item that fails, and earlier items stay added.
			foreach (ColorSection v in values)
				Add(v);
		}

		/// <summary>
		/// Remove the ColorSection from collection.
		/// </summary>
		/// <param name="value">The ColorSection object to remove.</param>
		public void Remove(ColorSection value)
		{
			this.List.Remove(value);
		}

		/// <summary>
		/// Insert the new ColorSection to collection.
		/// </summary>
		/// <param name="index">Index of element in the collection.</param>
		/// <param name="value">New ColorSection.</param>
		public void Insert(int index, ColorSection value)
		{
			this.List.Insert(index, value);
		}

		/// <summary>
		/// Identify whether the collection contains the ColorSection transfered.
		/// </summary>
		/// <param name="value">The ColorSection object searching in collection.</param>
		/// <returns><b>true</b> if the ColorSection transfered is
		/// contained by the collection, <b>false</b> - if there is no such ColorSection.</returns>
		public bool Contains(ColorSection value)
		{
			return this.List.Contains(value);
		}

		/// <summary>
		/// Returns index of item in the collection.
		/// </summary>
		/// <param name="value">The ColorSection object searching in collection.</param>
		/// <returns>Index of item in the collection.</returns>
		public int IndexOf(ColorSection value)
		{
			return this.List.IndexOf(value);
		}

		/// <summary>
		/// Item - to return the ColorSection from the collection by ordinal number.
		/// </summary>
		public ColorSection this[int index]
		{
			get { return this.List[index] as ColorSection; }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Overridden OnInsert method.
		/// </summary>
		/// <param name="index">Index of inserted item.</param>
		/// <param name="value">Inserted item.</param>
		protected override void OnInsert(int index, object value)
		{
			// Rejects a section already in the list, compared with Equals. The indexer setter does
			// not pass through this check.
			if (Contains(value as ColorSection))
				throw (ExceptionBuilder.AddElementTwice());
			base.OnInsert(index, value);
		}

		/// <summary>
		/// Overridden OnInsertComplete method.
		/// </summary>
		/// <param name="index">Index of inserted item.</param>
		/// <param name="value">Inserted item.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			if (CollectionChanged != null)
				CollectionChanged((ColorSection)value);
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// Overridden OnRemoveComplete method.
		/// </summary>
		/// <param name="index">Index of removed item.</param>
		/// <param name="value">Removed item.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			if (CollectionChanged != null)
				CollectionChanged((ColorSection)value);
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// Overridden OnValidate method.
		/// </summary>
		/// <param name="value">Existing item.</param>
		protected override void OnValidate(object value)
		{
			// Null and other types are rejected here, before OnInsert runs.
			if (!(value is ColorSection))
				throw (ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof(ColorSection)));
			base.OnValidate(value);
		}
	}
}
