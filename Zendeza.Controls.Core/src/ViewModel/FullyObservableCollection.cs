/*
 * Keeps a PropertyChanged handler on each item it holds. Items are hooked as they arrive and
 * unhooked as they leave or are cleared, and each item notification becomes a Replace event at
 * that item's index.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Zendeza.Controls.Core.ViewModel
{
    /// <summary>
    /// ObservableCollection that also reports a change of any property of one of its items as a Replace of that item.
    /// </summary>
    public class FullyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public FullyObservableCollection() { }

        /// <summary>
        /// The base constructor copies the items without raising CollectionChanged, so they are
        /// hooked here.
        /// </summary>
        public FullyObservableCollection(IEnumerable<T> items) : base(items)
        {
            foreach (var item in this)
                item.PropertyChanged += ItemPropertyChanged;
        }

        /// <summary>
        /// Unhooks removed or replaced items before hooking new ones, so an item taken out no
        /// longer raises collection events.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (T item in e.OldItems)
                    item.PropertyChanged -= ItemPropertyChanged;
            if (e.NewItems != null)
                foreach (T item in e.NewItems)
                    item.PropertyChanged += ItemPropertyChanged;
            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Clear raises a Reset whose OldItems is null, so handlers must be removed here while the
        /// items are still present.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var item in this)
                item.PropertyChanged -= ItemPropertyChanged;
            base.ClearItems();
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IndexOf finds the first equal item, so if one item sits in the list twice, the
            // Replace names only its first index.
            int index = IndexOf((T)sender);
            if (index >= 0)
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, index));
        }
    }
}
