namespace Zendeza.Lanrelor.Common
{
    /// <summary>
    /// Sent when the Lanrelor setting was stored, so that open Lanrelor panels read it again.
    /// </summary>
    public class LanrelorSettingChangedMessage
    {
    }
}
