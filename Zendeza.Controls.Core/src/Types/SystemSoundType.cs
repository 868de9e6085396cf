namespace Zendeza.Controls.Core.Types
{
    /// <summary>
    /// The sound chosen with a screen text; SendScreenText defaults to None.
    /// </summary>
    public enum SystemSoundType
    {
        None,
        Beep,
        Asterisk,
        Warning,
        Exclamation,
        SimpleBeep,
    }
}
