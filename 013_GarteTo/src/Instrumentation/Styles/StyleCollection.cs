using System;
using System.Collections;

using GarteTo.Framework;

namespace GarteTo.Instrumentation.Styles
{
    /// <summary>
    /// Represents a strongly typed <see cref="Style"/> objects collection.
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class StyleCollection : System.Collections.CollectionBase
	{
        /// <summary>
        /// The delegate which describes the method will be an event handler if the collection is changed.
        /// </summary>
		public delegate void CollectionChanged(Style style);

		/// <summary>
		/// Backing delegates for StyleAdded and StyleRemoved. They stay null until a handler is
		/// attached, which is why the raise sites check for null.
		/// </summary>
		private CollectionChanged colAdded;
		private CollectionChanged colRemoved;

        /// <summary>
        /// Adds the specified value to the end of the collection.
        /// </summary>
        /// <remarks>The method returns the added value to change the added object without repeating constructions stuff.</remarks>
        /// <param name="value">The object to add to the end of the collection.</param>
        /// <returns>The <see cref="Style"/> object being added.</returns>
		public Style Add(Style value)
		{
			// List.Add goes through CollectionBase. It calls OnValidate and OnInsert before
			// storing and OnInsertComplete after, so a non-Style or a style already present throws
			// here, and StyleAdded fires once per successful add.
			List.Add(value);
			return value;
		}

        /// <summary>
        /// Adds the specified values to the end of the collection.
        /// </summary>
        /// <param name="values">The range of objects to add to the end of the collection.</param>
        public void AddRange(Style[] values)
		{
			// Styles are added one by one. If one fails, for example as a duplicate, the styles
			// before it stay in the collection.
			foreach(Style r in values)
				Add(r);
		}

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">The object to remove.</param>
        public void Remove(Style value)
		{
			// Removal raises StyleRemoved through OnRemoveComplete. CollectionBase throws
			// ArgumentException when the style is not in the collection.
			List.Remove(value);
		}

        /// <summary>
        /// Inserts the object into the specific place.
        /// </summary>
        /// <param name="index">The specific place to insert.</param>
        /// <param name="value">The object to be inserted.</param>
        public void Insert(int index, Style value)
		{
			List.Insert(index, value);
		}

        /// <summary>
        /// Determines whether a value is in the collection.
        /// </summary>
        /// <param name="value">The object to locate in the collection.</param>
        /// <returns><b>true</b> if value is found in the collection; otherwise, <b>false</b>.</returns>
		public bool Contains(Style value)
		{
			return List.Contains(value);
		}

        /// <summary>
        /// Returns the index of a specific value.
        /// </summary>
        /// <param name="value">The specified value.</param>
        /// <returns>The index of the value if found in the list; otherwise, -1.</returns>
		public int IndexOf(Style value)
		{
			return List.IndexOf(value);
		}

        /// <summary>
        /// Gets or sets the <see cref="Style"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <exception cref="System.IndexOutOfRangeException">The index is out of the collection range.</exception>
		public Style this[int index]
		{
			get { return List[index] as Style; }
			// Assigning by index runs OnValidate but not OnInsert. The duplicate check is skipped
			// here and neither event is raised.
			set { List[index] = value; }
		}

        /// <summary>
        /// Gets the element with the specified name.
        /// </summary>
        /// <param name="styleName">The name os the <b>Style</b>.</param>
		public Style this[string styleName]
		{
			get
			{
				// This is a linear, case-sensitive ordinal search. The first style with a matching
				// name wins, and null is returned when none matches.
				foreach(Style style in List)
					if(style.Name == styleName)
						return style;
				return null;
			}
		}

        /// <summary>
        /// Performs additional custom processes before inserting a new element into the Collection instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsert(int index, object value)
		{
			// The duplicate check runs before the item is stored, so the list is unchanged when it
			// throws.
			if(Contains(value as Style))
				throw ExceptionBuilder.AddElementTwice();

			base.OnInsert(index, value);
		}

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the CollectionBase instance. 
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsertComplete(int index, object value)
		{
			// The handler runs after the style is stored, so IndexOf and Contains already see it.
			if(colAdded != null)
				colAdded(value as Style);

			base.OnInsertComplete(index, value);
		}

        /// <summary>
        /// Performs additional custom processes after removing an element from the Collection. 
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove from index.</param>
        protected override void OnRemoveComplete(int index, object value)
		{
			if(colRemoved != null)
				colRemoved(value as Style);

			base.OnRemoveComplete(index, value);
		}

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        /// <exception cref="ArgumentException">The value parameter is not a <b>Style</b>.</exception>
        protected override void OnValidate(object value)
		{
			// This also runs for set and remove. Null is rejected because null is not a Style.
			if(!(value is Style))
				throw ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof(Style));

			base.OnValidate(value);
		}

        /// <summary>
        /// Occurs after inserting in the collection.
        /// </summary>
        public event CollectionChanged StyleAdded
		{
			add { colAdded += value; }
			remove { colAdded -= value; }
		}

        /// <summary>
        /// Occurs after removing from the collection.
        /// </summary>
		public event CollectionChanged StyleRemoved
		{
			add { colRemoved += value; }
			remove { colRemoved -= value; }
		}
	}
}
