// Scratch copy of /tmp/helperI-staging/061/src/LanrelorSettingChangedMessage.cs until 061 holds it (helper-I); delete then.
namespace Zendeza.Lanrelor.Common
{
    /// <summary>
    /// Sent when the Lanrelor setting was stored, so that open Lanrelor panels read it again.
    /// </summary>
    public class LanrelorSettingChangedMessage
    {
    }
}
