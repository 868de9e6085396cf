/*
 * Checks that ShortcutsViewModel commands send ShortcutMessageType values through the DevExpress
 * default messenger, tokened by the window id given to the view model. Only a recipient registered
 * with that same id receives them.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Xunit;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Controls.Shortcuts.ViewModel;

namespace Zendeza.Tests.Controls.Panels
{
    public class ShortcutsTests
    {
        [Fact]
        public void ShortcutSendsItsMessageToItsWindowOnly()
        {
            var received = new List<ShortcutMessageType>();
            var recipient = new object();
            // The recipient listens on token 4711 only, so the "Right" shortcut of window 4712
            // must not reach it.
            Messenger.Default.Register<ShortcutMessageType>(recipient, 4711, m => received.Add(m));
            try
            {
                var shortcuts = new ShortcutsViewModel(4711).Shortcuts;
                new ShortcutsViewModel(4712).Shortcuts.Single(s => s.Key == "Right").Command.Execute(null);
                // Left, Space, +, D1, D0 and SHIFT+D0 map in order to page back, play toggle, gain
                // up, system montage 1, system montage 10 and archived montage 10.
                foreach (var key in new[] { "Left", "Space", "+", "D1", "D0", "SHIFT+D0" })
                {
                    shortcuts.Single(s => s.Key == key).Command.Execute(null);
                }

                Assert.Equal(new List<ShortcutMessageType>
                {
                    ShortcutMessageType.BackOnePage, ShortcutMessageType.TogglePlayVideo, ShortcutMessageType.IncreaseGain,
                    ShortcutMessageType.SelectSystemMontage1, ShortcutMessageType.SelectSystemMontage10,
                    ShortcutMessageType.SelectArchivedMontage10
                }, received);
                // The window turns a montage message into the montage's index by its distance from the first one.
                Assert.Equal(9, ShortcutMessageType.SelectSystemMontage10 - ShortcutMessageType.SelectSystemMontage1);
                Assert.Equal(9, ShortcutMessageType.SelectArchivedMontage10 - ShortcutMessageType.SelectArchivedMontage1);
            }
            finally
            {
                // Unregistering in finally keeps the process-wide messenger from holding this
                // recipient for other tests, even when an assertion fails.
                Messenger.Default.Unregister<ShortcutMessageType>(recipient, 4711, null);
            }
        }
    }
}
