/*
 * Groups DataItem categories under one timestamp. Collection changes are re-raised as a
 * PropertyChanged notification for "SearchableObjects". A nested comparer treats entries as equal
 * when their Date values are equal.
 */
using System;
using System.Collections.Generic;
using GarsaTia.Logic;
using static GarsaTia.Logic.ObjectSearchEngine;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace GarsaTia.View
{
    class HistoryDataItem : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members

        public DateTime Date { get; set; }

        public ObservableCollection<DataItem> SearchableObjects { get; set; }

        public HistoryDataItem()
        {
            SearchableObjects = new ObservableCollection<DataItem>();
            // Subscribes only to the collection created here. A collection assigned later through
            // the setter is not watched.
            SearchableObjects.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SearchableObjects_CollectionChanged);
        }

        void SearchableObjects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("SearchableObjects"));
            }
        }

        #region IEqualityComparer<HistoryDataItem> Members

        /// <summary>
        /// DateTime equality compares ticks, so the time of day counts. Entries at 10:00 and 10:01
        /// on the same day are different, while two entries with identical ticks are merged by
        /// Distinct.
        /// </summary>
        public class HistoryDataItemComparer : System.Collections.Generic.IEqualityComparer<HistoryDataItem>
        {
            public bool Equals(HistoryDataItem x, HistoryDataItem y)
            {
                return x.Date == y.Date;
            }

            public int GetHashCode(HistoryDataItem obj)
            {
                return obj.Date.GetHashCode();
            }
        }
        
        #endregion IEqualityComparer<HistoryDataItem> Members
    }
}
