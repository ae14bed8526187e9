using System;
using System.Collections;
using System.Runtime.InteropServices;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Represents a collection of elements.
    /// </summary>
    [ComVisible(true)]
    public class ElementCollection : CollectionBase, IElementList
    {
        /// <summary>
        /// For internal use only.
        /// </summary>
        void IElementList.Remove(IElement element)
        {
            // A non-Element becomes null here, and OnValidate rejects it before the list is
            // touched.
            Remove(element as Element);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        IElement IElementList.Add(IElement element)
        {
            // As with Remove, a non-Element arrives as null and OnValidate rejects it.
            return Add(element as Element);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        IElement IElementList.this[int index]
        {
            get { return this[index]; }
        }

        public delegate void CollectionChanged(Element element);
        private CollectionChanged elementAdded;
        private CollectionChanged elementRemoved;

        /// <summary>
        /// Occurs when the element is added to the collection
        /// </summary>
        public event CollectionChanged ElementAdded
        {
            add { elementAdded += value; }
            remove { elementAdded -= value; }
        }

        /// <summary>
        /// Occurs when the element is removed from the collection
        /// </summary>
        public event CollectionChanged ElementRemoved
        {
            add { elementRemoved += value; }
            remove { elementRemoved -= value; }
        }

        /// <summary>
        /// Adds the <see cref="Element"/> to the end of the <see cref="ElementCollection"/>.
        /// </summary>
        /// <returns>The <b>Element</b> object.</returns>
        public Element Add(Element value)
        {
            // CollectionBase runs OnValidate and OnInsert before storing and OnInsertComplete
            // after. Nulls, other types and duplicates therefore throw, and ElementAdded fires
            // only once the item is stored.
            List.Add(value);
            return value;
        }

        /// <summary>
        /// Adds a range of <see cref="Element"/> types to the end of the <see cref="ElementCollection"/>.
        /// </summary>
        public void AddRange(Element[] values)
        {
            // Elements are added one at a time. If one fails, those before it stay added and their
            // ElementAdded events have already fired. A null array throws before any add.
            foreach (Element element in values)
                Add(element);
        }

        /// <summary>
        /// Removes a specific <see cref="Element"/> from the <see cref="ElementCollection"/>.
        /// </summary>
        public void Remove(Element value)
        {
            // Passes through OnValidate first; CollectionBase throws if the element is not in the
            // list.
            List.Remove(value);
        }

        /// <summary>
        /// Inserts an <see cref="Element"/> into the <see cref="ElementCollection"/> at the specified index.
        /// </summary>
        public void Insert(int index, Element value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Determines whether a specified <see cref="Element"/> is in the <see cref="ElementCollection"/>.
        /// </summary>
        public bool Contains(Element value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Returns the index of a specified element in the <see cref="ElementCollection"/>.
        /// </summary>
        /// <remarks>
        /// If the element is not found, the return value is –1.
        /// </remarks>
        public int IndexOf(Element value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Gets or sets the <see cref="Element"/> at the specified index.
        /// </summary>
        /// <value>The Element at index.</value>
        /// <remarks>
        /// This property allows you to access a specific element in the <see cref="ElementCollection"/> by using the following
        /// syntax: <c>myCollection[2]</c>. 
        /// </remarks>
        public Element this[int index]
        {
            // OnValidate admits only Elements, so a stored item never casts to null.
            get { return List[index] as Element; }
            set { List[index] = value; }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            // Rejects the element before it is stored, so Add and Insert never place the same
            // element twice.
            if (Contains(value as Element))
                throw GarteTo.Framework.ExceptionBuilder.AddElementTwice();
            base.OnInsert(index, value);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            // Raised after the item is in the list, so handlers can already find it at its index.
            if (elementAdded != null)
                elementAdded(value as Element);
            base.OnInsertComplete(index, value);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Raised for Remove and RemoveAt after the item is gone. Clear and indexer assignment
            // go through other hooks and raise neither event.
            if (elementRemoved != null)
                elementRemoved(value as Element);
            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnValidate(object value)
        {
            // Runs for add, insert, remove and indexer assignment; a null value fails this check
            // too.
            if (!(value is Element))
                throw GarteTo.Framework.ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof(Element));
            base.OnValidate(value);
        }
    }

}
