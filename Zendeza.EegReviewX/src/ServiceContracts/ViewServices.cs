using System.IO;
using System.Windows;

namespace Zendeza.EegReviewX.ServiceContracts
{
    /// <summary>
    /// Saves and restores the ribbon layout of a window.
    /// </summary>
    public interface IRibbonLayoutService
    {
        void Load(MemoryStream layout);

        MemoryStream Save();
    }

    /// <summary>
    /// Copies a picture of an element, with a title and a statistics line, for the report.
    /// </summary>
    public interface ICopyToReportService
    {
        void CopyEEGPageToReport(FrameworkElement target, string title, string stats);
    }

    /// <summary>
    /// Shows a plain message box; kept by the reviewer for its own messages.
    /// </summary>
    public interface ILocalMessageBoxService
    {
        MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon);
    }

    /// <summary>
    /// The WPF message box.
    /// </summary>
    public sealed class MessageBoxService : ILocalMessageBoxService
    {
        public MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(message, caption, button, icon);
        }
    }

    /// <summary>
    /// Something whose look follows a stored theme name.
    /// </summary>
    public interface IThemeable
    {
        string LoadTheme();

        void SaveTheme(string theme);
    }
}
