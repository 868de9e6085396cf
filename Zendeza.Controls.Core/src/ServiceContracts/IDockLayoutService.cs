using System.IO;

namespace Zendeza.Controls.Core.ServiceContracts
{
    /// <summary>
    /// View service over the window's dock layout: saves and restores it, and leaves full screen for a panel.
    /// </summary>
    public interface IDockLayoutService
    {
        void Load(MemoryStream layout);
        MemoryStream Save();
        void ExitFullScreen(string bindableName);
    }
}
