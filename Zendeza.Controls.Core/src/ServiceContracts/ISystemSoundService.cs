namespace Zendeza.Controls.Core.ServiceContracts
{
    /// <summary>
    /// View service that plays system sounds.
    /// </summary>
    public interface ISystemSoundService
    {
        void PlayBeep();
    }
}
