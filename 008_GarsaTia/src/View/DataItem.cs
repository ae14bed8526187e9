/*
 * Groups searchable objects under one category. It keeps metadata in a list and live objects in an
 * observable collection. Any change to that collection is re-raised as a PropertyChanged
 * notification for "SearchableObjects". A nested comparer treats two items as equal when their
 * CategoryId values match.
 */
using System.Collections.Generic;
using GarsaTia.Logic;
using static GarsaTia.Logic.ObjectSearchEngine;
using GarsaTia.Logic.SearchObjects;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace GarsaTia.View
{
    class DataItem : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members

        public string CategoryId { get; set; }
        public string CategoryName { get; set; }

        public List<SearchObjectMetaInformation> SearchableObjectsMetaInfo { get; set; }
        public ObservableCollection<SearchObject> SearchableObjects { get; set; }

        public DataItem()
        {
            SearchableObjectsMetaInfo = new List<SearchObjectMetaInformation>();
            SearchableObjects = new ObservableCollection<SearchObject>();
            // Only the constructor attaches this handler. If a new collection is assigned through
            // the setter, that collection's changes raise nothing.
            SearchableObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(SearchableObjects_CollectionChanged);
        }

        void SearchableObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When nobody has subscribed yet, the event is null and the notification is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("SearchableObjects"));
            }
        }

        /// <summary>
        /// Matches exact runtime types only, so a subclass of a listed type returns false. An empty
        /// metadata list also returns false.
        /// </summary>
        public bool CheckObjectCategory(SearchObject so)
        {
            foreach (SearchObjectMetaInformation so_t in SearchableObjectsMetaInfo)
            {
                if (so_t.SearchObject.GetType() == so.GetType()) { return true; }
            }
            return false;
        }

        #region IEqualityComparer<DataItem> Members

        /// <summary>
        /// Equality uses CategoryId alone and ignores names and contents. A null CategoryId makes
        /// GetHashCode throw.
        /// </summary>
        public class DataItemComparer : System.Collections.Generic.IEqualityComparer<DataItem>
        {
            public bool Equals(DataItem x, DataItem y)
            {
                return x.CategoryId == y.CategoryId;
            }

            public int GetHashCode(DataItem obj)
            {
                return obj.CategoryId.GetHashCode();
            }
        }
        
        #endregion IEqualityComparer<DataItem> Members
    }
}
