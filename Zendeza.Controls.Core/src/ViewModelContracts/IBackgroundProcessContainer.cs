namespace Zendeza.Controls.Core.ViewModelContracts
{
    /// <summary>
    /// A view model that runs background work to stop before its window closes.
    /// </summary>
    public interface IBackgroundProcessContainer
    {
        void StopAllBackgroundProcesses();
    }
}
