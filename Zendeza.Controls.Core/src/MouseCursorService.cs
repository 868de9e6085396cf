using System.Windows.Input;
using DevExpress.Mvvm.UI;
using Zendeza.Controls.Core.ServiceContracts;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// View service that shows the wait cursor over the whole application and restores the normal one.
    /// </summary>
    public class MouseCursorService : ServiceBase, IMouseCursorService
    {
        public void ShowWaitCursor() => Mouse.OverrideCursor = Cursors.Wait;

        public void RestoreCursor() => Mouse.OverrideCursor = null;
    }
}
