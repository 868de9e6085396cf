using System.Windows;

namespace Zendeza.Controls.Core.ViewModelContracts
{
    /// <summary>
    /// Window options of a dialog view model, read by the dialog service when it opens the dialog.
    /// </summary>
    public interface IDialogOption
    {
        WindowState WindowState { get; }
        ResizeMode ResizeMode { get; }
        WindowStyle WindowStyle { get; }
        SizeToContent SizeToContent { get; }
        double Width { get; }
        double Height { get; }
    }
}
