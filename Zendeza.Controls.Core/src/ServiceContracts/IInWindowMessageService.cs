using System;
using System.Windows.Media;
using Zendeza.Controls.Core.Types;

namespace Zendeza.Controls.Core.ServiceContracts
{
    /// <summary>
    /// View service that shows a transient message over the trace view (see InWindowMessageBlock).
    /// </summary>
    public interface IInWindowMessageService
    {
        void Show(string message, Color color, TimeSpan delay, TimeSpan duration, TimeSpan fade, SystemSoundType systemSoundType);
    }
}
