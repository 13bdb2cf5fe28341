/*
 * Observable collection that adds or removes many items at once and raises a single Reset
 * notification instead of one per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Bravora.UI.Common
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            // Going through Items skips the per-item events. Reset is raised even when nothing was
            // added.
            foreach (var i in collection)
                Items.Add(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            
            // Copied first so the argument may be a query over this same collection. Each element
            // removes one match, and missing elements are skipped.
            var data = collection as T[] ?? collection.ToArray();
            foreach (var i in data)
            {
                Items.Remove(i);
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
