/*
 * Typed list of PageInfo items built on CollectionBase. Every member passes through the untyped
 * inner List, so the base class's change hooks still run. The indexer casts each item back to
 * PageInfo.
 */
namespace GarteTo.Reporting.Rendering
{
    using System;
    using System.Collections;

    internal class PageInfoCollection: CollectionBase
    {
        public PageInfo Add(PageInfo value)
        {
            this.List.Add(value);
            return value;
        }
        
        public void AddRange(PageInfo[] values)
        {
            // Items are added one at a time, so if one add fails, the items before it stay in the
            // list.
            foreach (PageInfo item in values)
                Add(item);
        }

        public void Remove(PageInfo value)
        {
            List.Remove(value);
        }

        public void Insert(int index, PageInfo value)
        {
            this.List.Insert(index, value);
        }

        public bool Contains(PageInfo value)
        {
            return this.List.Contains(value);
        }

        public int IndexOf(PageInfo value)
        {
            return this.List.IndexOf(value);
        }
        
        public PageInfo this[int index]
        {
            get { return (PageInfo)this.List[index]; }
            set { this.List[index] = value; }
        }
    }
}
