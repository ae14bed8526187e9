using System;
using System.Collections;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Serialization;



namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Collection of measure variables.
	/// </summary>
	/// <language>C#</language>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ParameterCollection: CollectionBase
	{
		#region Member Functions
		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="value">The Parameter to be added to the collection.</param>
		/// <returns>The position into which the new element was inserted.</returns>
		/// <language>C#</language>
		public Parameter Add(Parameter value)
		{
			// Returns the argument itself, not its index. Null is refused by the base validation,
			// but duplicates are accepted.
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Adds the elements of an array to the end of the collection.
		/// </summary>
		/// <param name="values">The array of Parameter to add to the collection..</param>
		/// <language>C#</language>
		public void AddRange(Parameter[] values)
		{
			// Items are added one at a time, so a failure partway leaves the earlier items in
			// place. A null array throws.
			for ( int i = 0; i < values.Length; i++ )
			{
				Add( values[i] );
			}
		}

		/// <summary>
		/// Removes a specific item from the Parameter.
		/// </summary>
		/// <param name="value">The Parameter to remove from the collection.</param>
		/// <exception cref="ArgumentException"> The value parameter is not found in the Collection.</exception>
		/// <language>C#</language>
		public void Remove(Parameter value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Inserts an element to the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert the Parameter.</param>
		/// <param name="value">The Parameter to insert into the collection.</param>
		/// <language>C#</language>
		public void Insert(int index, Parameter value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Indicates whether the collection contains the specified Parameter.
		/// </summary>
		/// <param name="value">The Parameter sought in the collection.</param>
		/// <returns><c>true</c> if the value specified is found in the collection; false otherwise.</returns>
		/// <language>C#</language>
		public bool Contains(Parameter value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Returns the zero-based index of the specified Parameter.
		/// </summary>
		/// <param name="value">The Parameter sought to the collection.</param>
		/// <returns>The zero-based index of the value parameter in the collection; -1 if not found.</returns>
		/// <language>C#</language>
		public int IndexOf(Parameter value)
		{
			return List.IndexOf(value);
		}
		#endregion
		#region Indexers
		/// <summary>
		/// Represents the Parameter at the specified the zero-based index.
		/// </summary>
		/// <language>C#</language>
		public Parameter this[int index]
		{
			get
			{
				return List[index] as Parameter;
			}
		}

		/// <summary>
		/// Represents the Parameter with the specified name. Returns null, if it does not exist.
		/// </summary>
		/// <language>C#</language>
		public Parameter this[string name]
		{
			get
			{
				// Linear, case-sensitive search. When names repeat, the first match wins. Returns
				// null when nothing matches.
				foreach (Parameter variable in this)
					if (variable.Name == name)
						return variable;
				return null;
			}
		}

		#endregion
	}
}
