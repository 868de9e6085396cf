namespace Zendeza.Controls.Core.ViewModelContracts
{
    /// <summary>
    /// A view model that unregisters its Messenger handlers when its window closes.
    /// </summary>
    public interface IFinalizeMessenger
    {
        void UnregisterMessages();
    }
}
