/*
 * Keeps a list that accepts only ExpressionBinding objects and rejects any binding already
 * present. Handlers of ExpressionBindingChanged are told after each insert and removal. Add and
 * Insert go through OnValidate, then OnInsert and then OnInsertComplete; Remove ends in
 * OnRemoveComplete.
 */
using System;
using System.Runtime.InteropServices;

using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model
{
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class ExpressionBindingCollection : System.Collections.CollectionBase
    {
        [ExcludeDocumentation]
        public delegate void CollectionChanged(ExpressionBinding expressionBinding);

        /// <summary>
        /// Backing delegate for the event; it stays null until a handler subscribes, hence the null
        /// checks before invoking it.
        /// </summary>
        private CollectionChanged expressionBindingChanged;
        public event CollectionChanged ExpressionBindingChanged
        {
            add { expressionBindingChanged += value; }
            remove { expressionBindingChanged -= value; }
        }

        public ExpressionBinding Add(ExpressionBinding value)
        {
            List.Add(value);
            return value;
        }
        /// <summary>
        /// Each item goes through Add, so a duplicate throws partway and leaves the earlier items
        /// in the list.
        /// </summary>
        public void AddRange(ExpressionBinding[] values)
        {
            foreach (ExpressionBinding obj in values)
            {
                Add(obj);
            }
        }

        public void Remove(ExpressionBinding value)
        {
            List.Remove(value);
        }
        public void Insert(int index, ExpressionBinding value)
        {
            List.Insert(index, value);
        }

        public bool Contains(ExpressionBinding value)
        {
            return List.Contains(value);
        }

        public int IndexOf(ExpressionBinding value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Assigning by index runs OnSet rather than OnInsert, so it skips the duplicate check and
        /// raises no event.
        /// </summary>
        public ExpressionBinding this[int index]
        {
            get { return List[index] as ExpressionBinding; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Linear scan returning the first binding whose PropertyName equals name, or null when
        /// none matches.
        /// </summary>
        public ExpressionBinding this[string name]
        {
            get
            {
                foreach (ExpressionBinding binding in this)
                {
                    ExpressionBinding eb = binding;
                    if (eb.PropertyName == name)
                    {
                        return eb;
                    }
                }
                return default(ExpressionBinding);
            }
        }
        /// <summary>
        /// OnValidate has already run, so the cast succeeds; Contains uses equality, so adding the
        /// same binding twice throws.
        /// </summary>
        protected override void OnInsert(int index, Object value)
        {
            if (Contains(value as ExpressionBinding))
                throw ExceptionBuilder.AddElementTwice();

            base.OnInsert(index, value);
        }

        /// <summary>
        /// The same event serves insert and removal; handlers get the binding but not which change
        /// happened.
        /// </summary>
        protected override void OnInsertComplete(int index, Object value)
        {
            if (this.expressionBindingChanged != null)
                expressionBindingChanged(value as ExpressionBinding);

            base.OnInsertComplete(index, value);
        }

        protected override void OnRemoveComplete(int index, Object value)
        {
            if (this.expressionBindingChanged != null)
                expressionBindingChanged(value as ExpressionBinding);

            base.OnRemoveComplete(index, value);
        }

        protected override void OnValidate(Object value)
        {
            if (!(value is ExpressionBinding))
                throw ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof(ExpressionBinding));

            base.OnValidate(value);
        }
    }
}
