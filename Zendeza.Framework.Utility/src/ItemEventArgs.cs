using System;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Event arguments carrying the item that changed.
    /// </summary>
    /// <typeparam name="T">Type of the item.</typeparam>
    public class ItemEventArgs<T> : EventArgs
    {
        public ItemEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
