namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Delegate for an ItemEventHandler that can handle the new <see cref="ItemEventArgs{T}"/>
    /// </summary>
    /// <typeparam name="T">Type of Item that is being changed.</typeparam>
    /// <param name="sender">Object that started the event.</param>
    /// <param name="e">Arguments of the event.</param>
    public delegate void ItemEventHandler<T>(
        object sender,
        ItemEventArgs<T> e);
}
