namespace Zendeza.Controls.Core.ServiceContracts
{
    /// <summary>
    /// View service that shows the wait cursor and restores the previous one.
    /// </summary>
    public interface IMouseCursorService
    {
        void ShowWaitCursor();
        void RestoreCursor();
    }
}
