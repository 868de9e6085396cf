using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// An editable object that notifies its property changes and remembers whether it was modified
    /// since it was created or last committed.
    /// </summary>
    public abstract class Auditable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsModified { get; private set; }

        public virtual void Commit()
        {
            IsModified = false;
        }

        protected void Modified()
        {
            IsModified = true;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A collection of auditable items: PropertyChanged passes on the property changes of its items, and it is
    /// modified when an item is modified or the collection itself changed since it was created or committed.
    /// </summary>
    public class AuditableCollection<T> : ObservableCollection<T> where T : Auditable
    {
        private bool collectionModified;

        public AuditableCollection(IEnumerable<T> items) : base(items)
        {
            foreach (T item in this)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }
        }

        public new event PropertyChangedEventHandler PropertyChanged;

        public bool IsModified
        {
            get
            {
                foreach (T item in this)
                {
                    if (item.IsModified)
                    {
                        return true;
                    }
                }
                return collectionModified;
            }
        }

        public void Commit()
        {
            foreach (T item in this)
            {
                item.Commit();
            }
            collectionModified = false;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.PropertyChanged -= Item_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.PropertyChanged += Item_PropertyChanged;
                }
            }
            collectionModified = true;
            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.PropertyChanged -= Item_PropertyChanged;
            }
            base.ClearItems();
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }
    }
}
