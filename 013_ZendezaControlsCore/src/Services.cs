using System;
using System.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Mvvm.UI;
using Zendeza.Controls.Core.ServiceContracts;
using Zendeza.Controls.Core.Types;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// View service (attached to an InWindowMessageBlock, or given one) that shows a transient message over the
    /// traces and plays its sound.
    /// </summary>
    public class InWindowMessageService : ServiceBase, IInWindowMessageService
    {
        public static readonly DependencyProperty MessageBlockProperty =
            DependencyProperty.Register("MessageBlock", typeof(InWindowMessageBlock), typeof(InWindowMessageService), new PropertyMetadata(null));

        public InWindowMessageBlock MessageBlock
        {
            get { return (InWindowMessageBlock)GetValue(MessageBlockProperty); }
            set { SetValue(MessageBlockProperty, value); }
        }

        public void Show(string message, Color color, TimeSpan delay, TimeSpan duration, TimeSpan fade, SystemSoundType systemSoundType)
        {
            SystemSoundService.Play(systemSoundType);
            (MessageBlock ?? AssociatedObject as InWindowMessageBlock)?.Show(message, color, delay, duration, fade);
        }
    }

    /// <summary>
    /// View service that plays the system sounds.
    /// </summary>
    public class SystemSoundService : ServiceBase, ISystemSoundService
    {
        public void PlayBeep() => Play(SystemSoundType.Beep);

        public static void Play(SystemSoundType systemSoundType)
        {
            switch (systemSoundType)
            {
                case SystemSoundType.Beep:
                case SystemSoundType.SimpleBeep:
                    SystemSounds.Beep.Play();
                    break;
                case SystemSoundType.Asterisk:
                    SystemSounds.Asterisk.Play();
                    break;
                case SystemSoundType.Warning:
                    SystemSounds.Hand.Play();
                    break;
                case SystemSoundType.Exclamation:
                    SystemSounds.Exclamation.Play();
                    break;
            }
        }
    }

    /// <summary>
    /// View service that shows the wait cursor over the whole application and restores the normal one.
    /// </summary>
    public class MouseCursorService : ServiceBase, IMouseCursorService
    {
        public void ShowWaitCursor() => Mouse.OverrideCursor = Cursors.Wait;

        public void RestoreCursor() => Mouse.OverrideCursor = null;
    }
}
