namespace GarteTo.Framework.Windows.Forms

{
	/// <summary>

	/// Specifies a pair of the value and its name for a list item.

	/// </summary>

	[ExcludeDocumentation]

	[System.Runtime.InteropServices.ComVisible(true)]

	public struct ListItem<ValueType>

	{

		private ValueType value;

		private string name;



		/// <summary>

		/// Initializes a new instance of the ListItem class.

		/// </summary>

		/// <param name="value">The value.</param>

		/// <param name="name">A string that describes the value.</param>

		/// <exception cref="ArgumentNullException">Throws if value is null.</exception>

		/// <exception cref="ArgumentNullException">Throws if name is null.</exception>

		public ListItem(ValueType value, string name)

		{

			// For a value type, comparing with null is always false, so this check rejects only
			// null references.
			if (value == null) { throw ExceptionBuilder.ArgumentNull("value"); }

			if (name == null) { throw ExceptionBuilder.ArgumentNull("name"); }

			this.value = value;

			this.name = name;

		}

		

		/// <summary>

		/// An item value.

		/// </summary>

		public ValueType Value { get { return value; } }

			

		/// <summary>

		/// The name of the value.

		/// </summary>

		public string Name { get { return name; } }



		/// <summary>

		/// Tests whether the object is equivalent to the current instance.

		/// </summary>

		/// <param name="obj">The object to test.</param>

		/// <returns>true if the object is a ListItem and the value of the object is equivalent to the item value; otherwise, false.</returns>

		public override bool Equals(object obj)

		{

			if (obj is ListItem<ValueType>)

			{

				ListItem<ValueType> item = (ListItem<ValueType>)obj;

				// Equality and the hash code depend on Value alone. Two items with the same value
				// but different names are equal.
				return this.Value.Equals(item.Value);

			}

			else { return false; }

		}

		

		/// <summary>

		/// Returns the hash code for this instance.

		/// </summary>

		public override int GetHashCode()

		{

			return this.Value.GetHashCode();

		}

		

		/// <summary>

		/// Converts this instance to a string.

		/// </summary>

		public override string ToString()

		{

			// Returns Name, so list controls show the name rather than the value.
			return this.Name;

		}

	}

}
