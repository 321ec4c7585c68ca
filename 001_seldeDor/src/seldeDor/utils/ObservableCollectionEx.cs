/*
 * Passes on the property changes of the items it holds through ItemPropertyChanged. Each way an
 * item enters or leaves the collection subscribes or unsubscribes its handler.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace seldeDor.utils
{
    /// <summary>
    /// An ObservableCollection that also reports the PropertyChanged of its items through
    /// ItemPropertyChanged (sender = the item).
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public event PropertyChangedEventHandler ItemPropertyChanged;

        public ObservableCollectionEx()
        {
        }

        /// <summary>
        /// The base constructor copies the items without going through InsertItem, so they are
        /// subscribed here.
        /// </summary>
        public ObservableCollectionEx(IEnumerable<T> items) : base(items)
        {
            foreach (T item in this)
                Subscribe(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Subscribe(item);
        }

        protected override void SetItem(int index, T item)
        {
            // The old item is unsubscribed before it is replaced, so it stops reporting.
            Unsubscribe(this[index]);
            base.SetItem(index, item);
            Subscribe(item);
        }

        protected override void RemoveItem(int index)
        {
            Unsubscribe(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // The items are unsubscribed before the base class empties the list, while they can
            // still be enumerated.
            foreach (T item in this)
                Unsubscribe(item);
            base.ClearItems();
        }

        private void Subscribe(T item)
        {
            // An item held twice is subscribed twice, so it reports each change twice until both
            // copies are removed.
            if (item is INotifyPropertyChanged notify)
                notify.PropertyChanged += Item_PropertyChanged;
        }

        private void Unsubscribe(T item)
        {
            if (item is INotifyPropertyChanged notify)
                notify.PropertyChanged -= Item_PropertyChanged;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(sender, e);
        }
    }
}
