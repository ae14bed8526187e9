using System;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents a collection of Aggregate objects.
	/// </summary>
	[Editor(typeof(DesignerCollectionEditor), typeof(UITypeEditor))]
	[Serializable]
	public class AggregateCollection : CollectionBase
	{
		/// <summary>
		/// Adds a <see cref="Aggregate"/> object to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="Aggregate"/> object to be added to the end of the collection</param>
		public Aggregate Add(Aggregate value)
		{
			// Returns the same object so calls can be chained. CollectionBase rejects null with
			// ArgumentNullException.
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Adds the elements of an array to the end of the collection.
		/// </summary>
		/// <param name="values">The array of values to add to the collection.</param>
		public void AddRange(Aggregate[] values)
		{
			// Items are added in array order. If one fails, the earlier ones stay added, and a
			// null array throws.
			foreach (Aggregate item in values)
				this.Add(item);
		}

		/// <summary>
		/// Removes the specified <see cref="Aggregate"/>  from the collection.
		/// </summary>
		/// <param name="value">The <see cref="Aggregate"/> to remove from the collection.</param>
        public void Remove(Aggregate value)
		{
			// CollectionBase throws ArgumentException when the value is not in the collection.
			List.Remove(value);
		}

		/// <summary>
		/// Inserts a <see cref="Aggregate"/> into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where the <see cref="Aggregate"/> should be inserted.</param>
		/// <param name="value">The <see cref="Aggregate"/> to insert.</param>
		public void Insert(int index, Aggregate value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Determines whether the collection includes a specific <see cref="Aggregate"/>.
		/// </summary>
		/// <param name="value">The <see cref="Aggregate"/> to locate in the collection.</param>
		/// <returns>true if value is found in the collection; otherwise, false.</returns>
        public bool Contains(Aggregate value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Retrieves the zero-based index of the passed object in the collection. If the object was not found the -1 value is returned.
		/// </summary>
		/// <param name="value">The <see cref="Aggregate"/> to locate in the collection.</param>
		/// <returns></returns>
		public int IndexOf(Aggregate value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Indexed property, that returns the <see cref="Aggregate"/> object at the specified index.
		/// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
		public Aggregate this[int index]
		{
			get
			{
				// Returns null if a non-Aggregate was stored through the untyped IList.
				return List[index] as Aggregate;
			}
            set
            {
                List[index] = value;
            }
		}
        /// <summary>
        /// Indexed property, that returns the <see cref="Aggregate"/> object with specified name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Aggregate this[string name] 
        {
            get 
            {
                // This is a linear, case-sensitive search. The first match wins among duplicates,
                // and null is returned when no name matches.
                foreach (Aggregate aggregate in this)
                {
                    if (aggregate.Name == name) return aggregate;
                }
                return null;
            }

        }
	}
}
