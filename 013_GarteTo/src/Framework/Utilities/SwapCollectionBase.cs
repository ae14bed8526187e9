using System.Collections;



namespace GarteTo.Framework.Utilities

{

	/// <summary>

	/// This class provides a base implementation for a collection allowing to swap its elements.

	/// </summary>

	[ExcludeDocumentation]

	[System.Runtime.InteropServices.ComVisible(true)]

	public abstract class SwapCollectionBase : CollectionBase

	{

        /// <summary>

        /// Raises the CollectionChanged event.

        /// </summary>

        protected abstract void OnCollectionChanged();



        /// <summary>

        /// Initializes a new instance of the SwapCollectionBase class.

        /// </summary>

        protected SwapCollectionBase()

        {



        }

		/// <summary>

		/// Swaps two collection elements.

		/// </summary>

		/// <param name="index1">The index of the element to swap.</param>

		/// <param name="index2">The index of the element to swap.</param>

		public virtual void SwapItems(int index1, int index2)

		{

			// Equal indices return before any range check, so an out-of-range pair of equal
			// indices is accepted.
			if (index1 == index2) return;

			if ((index1 >= List.Count) || (index1 < 0)) { throw ExceptionBuilder.ArgumentOutOfRange("index1"); }

			if ((index2 >= List.Count) || (index2 < 0)) { throw ExceptionBuilder.ArgumentOutOfRange("index2"); }

			int tmp;

			// Orders the indices so index1 < index2. Removing the later element then leaves index1
			// unchanged.
			if (index1 > index2)

			{

				tmp = index1;

				index1 = index2;

				index2 = tmp;

			}

			object obj1 = List[index1];

			object obj2 = List[index2];

			// Example: swapping 0 and 2 in [A,B,C,D] gives [A,B,D], then [C,B,D], then [C,B,A,D].
			List.RemoveAt(index2);

			List[index1] = obj2;

			List.Insert(index2, obj1);

		}
	}

}
