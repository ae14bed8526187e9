using GarteTo.Reporting.DOM.Design;
using System.Collections;

namespace GarteTo.Reporting.Designer
{
    /// <summary>
    /// Strongly typed collection of report wizards.
    /// </summary>
	public class IDesignerToolCollection : CollectionBase
	{
        /// <summary>
        /// Adds the specified <see cref="IDesignerTool"/> value to 
        /// the current collection.
        /// </summary>
        /// <param name="value">The <see cref="IDesignerTool"/>
        /// which is being added.</param>
        /// <returns>The added <see cref="IDesignerTool"/> instance.</returns>
        /// <example>
        /// <code>
        /// IDesignerToolCollection wizards =
        ///     new IDesignerToolCollection();
        /// // adding a wizard object
        /// wizards.Add(new CrosstabWizard());
        /// </code>
        /// </example>
		public IDesignerTool Add(IDesignerTool value)
		{
			// Returns the same instance so the call can be used inline. CollectionBase rejects
			// null with ArgumentNullException, but duplicates are accepted.
			List.Add(value);
			return value;
		}

        /// <summary>
        /// Adds the specified <see cref="IDesignerTool"/> values to
        /// the current collection.
        /// </summary>
        /// <param name="values">The array of <see cref="IDesignerTool"/>
        /// elements which is being added.</param>
        /// <example>
        /// <code>
        /// IDesignerToolCollection wizards =
        ///        new IDesignerToolCollection();
        /// // adding an array of wizard objects
        /// wizards.Add(new IDesignerTool[] { new CrosstabWizard(), 
        ///     new DataGridWizard() });
        /// </code>
        /// </example>
		public void Add(IDesignerTool[] values)
		{
			// Items are added one at a time. If the array contains a null, the items before it
			// stay in the collection when the exception is thrown. A null array throws before
			// anything is added.
			foreach (IDesignerTool item in values)
			{
				Add(item);
			}
		}

        /// <summary>
        /// Removes the specified <see cref="IDesignerTool"/> value 
        /// from the collection.
        /// </summary>
        /// <param name="value">The <see cref="IDesignerTool"/>
        /// which is being removed.</param>
        /// <example>
        /// <code>
        /// IDesignerToolCollection wizards =
        ///        new IDesignerToolCollection();
        /// // add a wizard
        /// wizards.Add(new CrosstabWizard());
        /// // remove a wizard
        /// wizards.Remove(new CrosstabWizard());
        /// </code>
        /// </example>
		public void Remove(IDesignerTool value)
		{
			// Matching uses Equals. If the value is not in the collection, CollectionBase throws
			// ArgumentException.
			List.Remove(value);
		}

        /// <summary>
        /// Inserts a <see cref="IDesignerTool"/> instance to
        /// the specified <paramref name="index"/> position in the 
        /// collection.
        /// </summary>
        /// <param name="index">An <see cref="int"/> value specifies the
        /// index position in the collection at which a
        /// <see cref="IDesignerTool"/> object should be inserted.</param>
        /// <param name="value">The added <see cref="IDesignerTool"/>.</param>
        /// <example>
        /// <code>
        /// IDesignerToolCollection wizards =
        ///     new IDesignerToolCollection();
        /// // inserting an item to the beginning of collection
        /// wizards.Insert(0, new CrosstabWizard());
        /// </code>
        /// </example>
		public void Insert(int index, IDesignerTool value)
		{
			// Index must be between 0 and Count inclusive; any other index throws
			// ArgumentOutOfRangeException. Null is rejected as in Add.
			List.Insert(index, value);
		}

        /// <summary>
        /// Determines whether the specified <see cref="IDesignerTool"/>
        /// object is in the current collection.
        /// </summary>
        /// <param name="value">The specified <see cref="IDesignerTool"/>.</param>
        /// <returns>
        /// If the specified <see cref="IDesignerTool"/> object is in the
        /// collection - <see langword="true"/>, otherwise -
        /// <see langword="false"/>.</returns>
		public bool Contains(IDesignerTool value)
        {
			return List.Contains(value);
		}

        /// <summary>
        /// Returns the index of the specified <see cref="IDesignerTool"/>
        /// instance in the collection.
        /// </summary>
        /// <param name="value">The specified <see cref="IDesignerTool"/>.</param>
        /// <returns>The index of the specified
        /// <see cref="IDesignerTool"/> instance.</returns>
		public int IndexOf(IDesignerTool value)
		{
			// Returns -1 when the value is not in the collection.
			return List.IndexOf(value);
        }

        /// <summary>
        /// Represents an instance of the <see cref="IDesignerTool"/>
        /// at the specified <paramref name="index"/> position in the collection.
        /// </summary>
        /// <param name="index">The specified index positioin in the collection.</param>
        /// <returns>The instance of the <see cref="IDesignerTool"/>.</returns>
		public IDesignerTool this[int index]
		{
			get
			{
                // The cast with "as" yields null if an item of another type was stored through the
                // untyped IList interface.
                return List[index] as IDesignerTool;
			}
			set
			{
				// Replacing an item goes through the same validation as Add, so null is rejected.
				List[index] = value;
			}
		}
	}
}
