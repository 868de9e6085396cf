/*
 * SendScreenText packs text, colour, display time and sound into one message and broadcasts it
 * with the window id as Messenger token; leaving out the sound argument gives
 * SystemSoundType.None.
 */
using System;
using System.Windows.Media;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Types;

namespace Zendeza.Controls.Core.Messages
{
    /// <summary>
    /// Text flashed on the trace view of one window.
    /// </summary>
    public class ScreenTextMessage
    {
        public string Text { get; set; }
        public Color Color { get; set; }
        public TimeSpan Duration { get; set; }
        public SystemSoundType SystemSoundType { get; set; }

        public static void SendScreenText(int windowId, string text, Color color, TimeSpan duration, SystemSoundType systemSoundType = SystemSoundType.None)
        {
            Messenger.Default.Send(new ScreenTextMessage { Text = text, Color = color, Duration = duration, SystemSoundType = systemSoundType }, windowId);
        }
    }
}
