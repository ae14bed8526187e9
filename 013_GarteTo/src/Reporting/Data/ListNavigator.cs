/*
 * Walks a data object's records one step ahead of the caller: besides the current record it keeps
 * a prefetched next record and a flag for each. Current, HasMoreItems and RecordNumber report
 * either the current record or the look-ahead one, depending on PropogateMode. Reset or the data
 * constructor must run before MoveNext so that the enumerator and the look-ahead state exist.
 * GetChildNavigators describes the fields of the data as child navigators.
 */
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace GarteTo.Reporting.Data
{
    public class ListNavigator : DataNavigator
    {        
        public ListNavigator()
        {
        }

        /// <summary>
        /// A null argument is ignored. Clearing the enumerator makes the next Reset build a fresh
        /// one over the new object, so call Reset before MoveNext.
        /// </summary>
        public void SetObject(object dataObject) 
    {
      if (dataObject != null) {
        this.dataObject = dataObject;
        enumerator = null;
      }
    }

        public ListNavigator(object dataObject)
        {
            this.dataObject = dataObject;
            CreateEnumerator();
            Reset();            
        }

        private object dataObject = null;

        public object DataObject
        {
            get { return dataObject; }            
        }

        protected object current = null;

        public override object Current
        {
            get { return PropogateMode ? next : current; }
        }



    /// <summary>
    /// returns first item in the collection (for the future purpose only).
    /// </summary>
    public override object FirstRecord {
      get { return next; }
    }
        protected object next = null;

        /// <summary>
        /// Shifts the look-ahead into current and prefetches one more. For [A, B]: after Reset
        /// next=A, hasMore=true; the first MoveNext gives current=A, next=B, hasMore=true; the
        /// second gives current=B, hasMore=false. HasMoreItems therefore means another MoveNext
        /// will yield a record.
        /// </summary>
        public override void MoveNext()
        {
            count++;
            current = next;
            hasMore = nextHasMore;
            if (hasMore)
            {
                next = enumerator.Current;
                nextHasMore = enumerator.MoveNext();                
            }
        }

        
        /// <summary>
        /// Primes the look-ahead without producing a record: current stays null and count returns
        /// to startIndex, so the first MoveNext yields record 1.
        /// </summary>
        public override void Reset()
        {
            count = startIndex;
            if (enumerator == null) CreateEnumerator();
            else enumerator.Reset();
            hasMore = enumerator.MoveNext();
            current = null;            
            if (hasMore)
            {                
                next = enumerator.Current;
                nextHasMore = enumerator.MoveNext();                                
            }            
        }

    /// <summary>
    /// True right after the first MoveNext that follows Reset, when count has gone from startIndex
    /// to startIndex + 1.
    /// </summary>
    public override bool IsFirstRecord { get { return (count == startIndex + 1); } }


        protected bool hasMore = false;
        protected bool nextHasMore;

        public override bool HasMoreItems
        {
            get { return PropogateMode ? nextHasMore : hasMore; }
        }

        protected int count = 0;

        private int startIndex = 0;

        /// <summary>
        /// The data object must be an IEnumerable, or an IListSource whose list is one; an
        /// IListSource is unwrapped first.
        /// </summary>
        protected virtual void CreateEnumerator()
        {
      object src = dataObject;
      if (dataObject is IListSource) {
        src = (dataObject as IListSource).GetList();                
      }
      enumerator = (src as IEnumerable).GetEnumerator();
        }

    public override int RecordNumber {
      // In PropogateMode the number is that of the prefetched record, one past count.
      get { return PropogateMode ? count + 1 : count; }
    }

        IEnumerator enumerator = null;
        #region Memebers
    /// <summary>
    /// Get all properties names of the data source.
    /// </summary>
    /// <returns>Returns all names of data source properties.</returns>
    public override DataNavigator[] GetChildNavigators() {

      // Child navigators from the base take precedence; fields are described here only when the
      // base returns none.
      DataNavigator[] childs = base.GetChildNavigators();
      if (childs.Length == 0) {
        object src = dataObject;
        if (dataObject is IListSource) {
          src = (dataObject as IListSource).GetList();
        }

        if (src is ITypedList) {
          PropertyDescriptorCollection pr = (src as ITypedList).GetItemProperties(null);
          childs = new DataNavigator[pr.Count];
          int n = 0;
          foreach (PropertyDescriptor d in pr)
          {
            childs[n] = new TypedListNavigator(src as ITypedList, d);
            // The index is advanced only after the name is set on the navigator just created.
            childs[n++].Name = d.Name;
          }          
        }
        else {
          // Without an ITypedList, the descriptors come from the runtime type of src itself, and
          // each field gets a TypeNavigator for its property type.
          PropertyDescriptorCollection pr = DataNavigator.GetTypePropertiesDescriptors(src.GetType());
          childs = new DataNavigator[pr.Count];
          int n = 0;
          foreach (PropertyDescriptor d in pr)
          {
			      childs[n] = new TypeNavigator(d.PropertyType);
			      childs[n++].Name = d.Name;
          }
        }
      }
      return childs;
    }
        #endregion

    /// <summary>
    /// Returns null for data that is neither an IListSource nor an IList, such as a plain
    /// enumerable.
    /// </summary>
    public override IList GetList() {
      if (dataObject is IListSource) 
        return (dataObject as IListSource).GetList();
      
      if (dataObject is IList)
        return dataObject as IList;

      return null;
    }

    }

}
