#region Using directives

using GarteTo.Framework.Utilities;
using System;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using GarteTo.Framework.Expressions;
using GarteTo.Charts.Design;
using GarteTo.Instrumentation.Model;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// The current series use this collection to store values.

	/// </summary>

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class SeriesValueCollection: SwapCollectionBase {

		/// <summary>

		/// Adds specified value to the collection.

		/// </summary>

		public SeriesValueBase Add(SeriesValueBase value) {

			// Returns the same instance it was given, so a caller can add a value and keep working
			// with it in one expression.
			List.Add(value);

			return value;

		}

		/// <summary>

		/// Adds specified range of values to the collection.

		/// </summary>

		public void AddRange(SeriesValueBase[] values) {

			// Each value goes through Add, so each one raises its own change notification. A null
			// array throws before anything is added.
			foreach(SeriesValueBase value in values) Add(value);

		}

		/// <summary>

		/// Removes the specified <see cref="SeriesValue"/> from the collection.

		/// </summary>

		public void Remove(SeriesValueBase value) {

			List.Remove(value);

		}

		/// <summary>

		/// Inserts the specified value to the collection. 

		/// </summary>

		public void Insert(int index, SeriesValueBase value) {

			List.Insert(index, value);

		}

		/// <summary>

		/// Gets whether the collection contains the specified <see cref="SeriesValue"/>.

		/// </summary>

		public bool Contains(SeriesValueBase value) {

			return List.Contains(value);

		}

		/// <summary>

		/// Gets the index of the specified <see cref="SeriesValue"/>.

		/// </summary>

		public int IndexOf(SeriesValueBase value) {

			return List.IndexOf(value);

		}

		/// <summary>

		/// Gets or sets the element with specified index.

		/// </summary>

		public SeriesValueBase this[int index] {

			// The "as" cast gives null instead of throwing when a slot holds something other than
			// a SeriesValueBase.
			get { return List[index] as SeriesValueBase; }

			set { List[index] = value; }

		}

		/// <summary>

		/// Performs additional custom processes after inserting a new element into the Collection instance. 

		/// </summary>

		/// <param name="index">The zero-based index at which to insert value.</param>

		/// <param name="value">The new value of the element at index.</param>

		protected override void OnInsertComplete(int index, object value) {

			// Listeners are notified before the base hook runs, and by then the collection already
			// holds the new value.
			OnCollectionChanged();

			base.OnInsertComplete(index, value);

		}

		/// <summary>

		/// Performs additional custom processes after removing an element from the Collection instance. 

		/// </summary>

		/// <param name="index">The zero-based index at which value can be found. </param>

		/// <param name="value">The value of the element to remove from index.</param>

		protected override void OnRemoveComplete(int index, object value) {

			OnCollectionChanged();

			base.OnRemoveComplete(index, value);

		}

		/// <summary>

		/// Occurs when the collection changes. 

		/// </summary>

		public event EventHandler CollectionChanged;

		/// <summary>

		/// Processes CollectionChanged event. 

		/// </summary>

		protected override void OnCollectionChanged() {

			// The event carries no detail of what changed, so handlers have to read the collection
			// again.
			if(CollectionChanged != null) CollectionChanged(this, new EventArgs());

		}


	}

}
