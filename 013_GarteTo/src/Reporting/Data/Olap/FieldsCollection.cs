using System;
using System.Collections;
using GarteTo.Framework;

namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>Represents a collection of <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> objects.</summary>
	public class FieldsCollection : CollectionBase
	{
        /// <summary>
        /// Represents the method that will handle the <see cref="CollectionChanged"/> event.
        /// </summary>
        /// <param name="sender">The original <see cref="object"/>.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        public delegate void CollectionChangeEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GarteTo.Reporting.Data.Olap.FieldsCollection"/> class.
		/// </summary>
		public FieldsCollection()
		{
		}

		/// <summary>
		/// Gets the <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> object with the specified value.
		/// </summary>
		public Field this[int index] 
		{
			get
			{
				return (Field)List[index];
			}
			// CollectionBase's set path raises no CollectionChanged; only insert and remove do.
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> object with the specified value.
		/// </summary>
		public Field this[string caption] 
		{
			get
			{
				// Exact, case-sensitive match on Caption. With duplicate captions the first one
				// wins, and null means no match.
				foreach(Field field in this)
				{
					if(field.Caption == caption)
						return field;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the same instance so the call can be chained.
		/// </summary>
		public Field Add(Field value)
		{
			List.Add ((object)value);
			return value;
		}

		/// <summary>
		/// Adds an array of <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> objects to the collection.
		/// </summary>
		/// <param name="values">An array of <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> objects
		/// to add to the collection.</param>
		public void AddRange(Field[] values)
		{
			// Each element goes through List.Add, so CollectionChanged fires once per element.
			for (int i=0; i<values.Length; i++) 
			{
				List.Add ((object)values[i]);
			}
		}

		/// <summary>
		/// Adds the contents of another <see cref="T:GarteTo.Reporting.Data.Olap.FieldsCollection"/> to the end of
		/// the collection.
		/// </summary>
		/// <param name="values">A <see cref="T:GarteTo.Reporting.Data.Olap.FieldsCollection"/> containing the <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> objects
		/// objects to add to the collection.</param>
		public void AddRange(FieldsCollection values)
		{
			for (int i=0; i < values.Count; i++) 
			{
				List.Add ((object)values[i]);
			}
		}

		/// <summary>
		/// Inserts a <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> object into the collection at the specified index.
		/// </summary>
		public void Insert(int index, Field value)
		{
			// CollectionBase checks the index; outside 0..Count it throws
			// ArgumentOutOfRangeException.
			List.Insert (index,value);
		}

		/// <summary>
		/// Removes the specified <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> object from the collection.
		/// </summary>
		public void Remove(Field value)
		{
			List.Remove ((object)value);
		}

		/// <summary>
		/// Determines if the specified <see cref="T:GarteTo.Reporting.Data.Olap.Field"/> object is in the collection.
		/// </summary>
		public bool Contains(Field value)
		{
			// Matches by reference, while IndexOf and Remove go through IList and use Equals.
			foreach(object item in this.List)
			{
				if(item == value)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the index within the collection of the specified <see cref="T:GarteTo.Reporting.Data.Olap.Field"/>
		/// object.
		/// </summary>
		public int IndexOf(Field value)
		{
			return List.IndexOf (value);
		}

		
		/// <summary>
		/// Raises when collection changed by adding or removing fields.
		/// </summary>
		public event CollectionChangeEventHandler CollectionChanged;

        ///<exclude/>
		[ExcludeDocumentation]
		protected override void OnInsertComplete(int index, object value)
		{
			// Raised after every Add, Insert and AddRange element. Clear and index assignment do
			// not raise it.
			base.OnInsertComplete(index, value);
			if(CollectionChanged != null)
				CollectionChanged(this, new EventArgs());
		}
        ///<exclude/>
        [ExcludeDocumentation]
        protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			if(CollectionChanged != null)
				CollectionChanged(this, new EventArgs());
		}

	}
}
