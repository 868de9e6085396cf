using System.IO;

namespace Zendeza.Controls.Core.ServiceContracts
{
    /// <summary>
    /// View service that saves and restores the ribbon layout.
    /// </summary>
    public interface IRibbonLayoutService
    {
        void Load(MemoryStream layout);
        MemoryStream Save();
    }
}
