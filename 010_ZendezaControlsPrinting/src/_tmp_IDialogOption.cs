// Scratch copy of 013's missing Zendeza.Controls.Core.ViewModelContracts.IDialogOption (requested from helper-8 in
// /tmp/REQUESTS.md) so that this project builds meanwhile (helper-I). Delete once 013 holds the interface.
namespace Zendeza.Controls.Core.ViewModelContracts
{
    public interface IDialogOption
    {
        System.Windows.WindowState WindowState { get; }
        System.Windows.ResizeMode ResizeMode { get; }
        System.Windows.WindowStyle WindowStyle { get; }
        System.Windows.SizeToContent SizeToContent { get; }
        double Width { get; }
        double Height { get; }
    }
}
