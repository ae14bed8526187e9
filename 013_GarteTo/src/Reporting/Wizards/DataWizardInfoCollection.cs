using System;
using System.Collections;

namespace GarteTo.Reporting.Wizards
{
	/// <summary>
	/// Collection class that is derived from the <see cref="CollectionBase"/> class. 
	/// </summary>
	public class DataWizardInfoCollection : CollectionBase
	{
		/// <summary>
		/// Adds an object to the end of the collection.
		/// </summary>
		/// <param name="value">The object to be added to the end of the collection.</param>
		/// <returns>The added value.</returns>
		public DataWizardInfo Add(DataWizardInfo value)
		{
			// Goes through CollectionBase.List, so its OnValidate and OnInsert hooks run. Returns
			// the argument unchanged.
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Adds the elements of an array to the end of the <see cref="DataWizardInfoCollection"/> instance.		/// </summary>
		/// <param name="values">An array of type <see cref="DataWizardInfo"/> containing the objects to add to the collection.</param>
		public void AddRange(DataWizardInfo[] values)
		{
			// Items are added one at a time. A null array throws.
			foreach (DataWizardInfo c in values)
			{
				Add(c);
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="DataWizardInfoCollection"/> instance.		/// </summary>
		/// <param name="value">The object to remove from the collection.</param>
		public void Remove(DataWizardInfo value)
		{
			// CollectionBase.List.Remove throws ArgumentException when the value is not in the
			// collection.
			List.Remove(value);
		}

		/// <summary>
		/// Inserts an element into the <see cref="DataWizardInfoCollection"/> instance at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The object to insert.</param>
		public void Insert(int index, DataWizardInfo value)
		{
			List.Insert(index, value);
		}



		/// <summary>
		/// Indicates whether a specific object is in the <see cref="DataWizardInfoCollection"/> instance.		/// </summary>
		/// <param name="value">The object to locate in the <see cref="DataWizardInfoCollection"/> instance.</param>
		/// <returns>
		/// <list type="bullet">
		/// <item>
		/// <description><see langword="true"/> if value is found in the <see cref="DataWizardInfoCollection"/> instance;</description>
		/// </item>
		/// <item>
		/// <description><see langword="false"/> otherwise.</description>
		/// </item>
		/// </list>
		/// </returns>
		public bool Contains(DataWizardInfo value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Gets the <see cref="DataWizardInfo"/> at the given index in the collection.
		/// </summary>
		public DataWizardInfo this[int index]
		{
			// A stored element that is not a DataWizardInfo yields null. An index outside the
			// range throws.
			get { return List[index] as DataWizardInfo; }
		}

		/// <summary>
		/// Return the zero-based index of the first occurrence of a specific value
		/// in the <see cref="DataWizardInfoCollection"/> instance.
		/// </summary>
		public int IndexOf(DataWizardInfo value)
		{
			// Returns -1 when the value is absent.
			return List.IndexOf(value);
		}

	}
}
