namespace Zendeza.Controls.Reporting.Services
{
    /// <summary>
    /// Receives the block shortcuts (Ctrl+0 … Ctrl+9) caught by the editor's keyboard handler.
    /// </summary>
    public interface IKeyboardManagement
    {
        void InsertBlockFromKeyboard(string blockSuffix);
    }
}
