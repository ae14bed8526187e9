/*
 * Typed, duplicate-free list of TextItem objects that reports each add, replace and remove through
 * the CollectionChanged event. The public methods pass to CollectionBase's List, whose hooks run
 * in order: OnValidate rejects anything that is not a TextItem, OnInsert and OnSet reject an item
 * already present elsewhere, and the Complete hooks call the subscribers with the affected item.
 * Clear passes through no override here, so it notifies nobody.
 */
using System;
using System.Collections;

using GarteTo.Framework;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TextItemCollection : System.Collections.CollectionBase
    {
        public delegate void CollectionChangedEventHandler(TextItem textItem);
        private CollectionChangedEventHandler dcl;

        #region Методы работы с коллекцией

        public TextItem Add(TextItem value)
        {
            List.Add(value);
            return value;
        }

        /// <summary>
        /// Items are added one by one, so a duplicate partway through throws after the earlier
        /// items are already in and have been reported.
        /// </summary>
        public void AddRange(TextItem[] values)
        {
            foreach (TextItem value in values)
                Add(value);
        }

        public void Remove(TextItem value)
        {
            List.Remove(value);
        }

        public void Insert(int index, TextItem value)
        {
            List.Insert(index, value);
        }

        public bool Contains(TextItem value)
        {
            return List.Contains(value);
        }

        public int IndexOf(TextItem value)
        {
            return List.IndexOf(value);
        }

        #endregion

        public TextItem this[int index]
        {
            get
            {
                return List[index] as TextItem;
            }
            set
            {
                List[index] = value;
            }
        }

        protected override void OnInsert(int index, object value)
        {
            // Contains goes through List.Contains, so duplicates are judged by the Equals that
            // TextItem has.
            if (Contains(value as TextItem))
                throw ExceptionBuilder.AddElementTwice();

            base.OnInsert(index, value);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            if (dcl != null)
                dcl(value as TextItem);

            base.OnInsertComplete(index, value);
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            int at = IndexOf(newValue as TextItem);
            // Putting an item back at its own index is allowed; only a match at another index
            // counts as a duplicate.
            if (at >= 0 && at != index)
                throw ExceptionBuilder.AddElementTwice();

            base.OnSet(index, oldValue, newValue);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            if (dcl != null)
            {
                // The replaced item and the new item are reported as two separate calls, old one
                // first.
                dcl(oldValue as TextItem);
                dcl(newValue as TextItem);
            }

            base.OnSetComplete(index, oldValue, newValue);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            if (dcl != null)
                dcl(value as TextItem);

            base.OnRemoveComplete(index, value);
        }

        protected override void OnValidate(object value)
        {
            if (!(value is TextItem))
                throw ExceptionBuilder.InvalidTypeObjectPlaceInCollection(typeof(TextItem));

            base.OnValidate(value);
        } 

        public event CollectionChangedEventHandler CollectionChanged
        {
            add
            {
                // Subscribing without a lock: read the current delegate, build the combined one,
                // and store it only if the field still holds what was read; if another thread
                // changed it in between, the loop retries, so no concurrent subscription is lost.
                CollectionChangedEventHandler prev, acmp;
                do
                {
                    prev = this.dcl;
                    CollectionChangedEventHandler next = (CollectionChangedEventHandler)Delegate.Combine(prev, value);
                    acmp = System.Threading.Interlocked.CompareExchange<CollectionChangedEventHandler>(ref this.dcl, next, prev);
                } while ((object)acmp != (object)prev);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove.
                CollectionChangedEventHandler prev, acmp;
                do
                {
                    prev = this.dcl;
                    CollectionChangedEventHandler next = (CollectionChangedEventHandler)Delegate.Remove(prev, value);
                    acmp = System.Threading.Interlocked.CompareExchange<CollectionChangedEventHandler>(ref this.dcl, next, prev);
                } while ((object)acmp != (object)prev);
            }
        }
    }
    
}
