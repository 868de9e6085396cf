using System;
using System.Collections.Generic;

namespace Zendeza.EegReviewX.Messages
{
    /// <summary>
    /// The window list and the active window: windows ask for ActivateWindow, the window manager answers
    /// with ChangedActiveWindow and the list of open windows.
    /// </summary>
    public enum MessagePrimaryWindowsType
    {
        ChangedActiveWindow,
        ActivateWindow
    }

    public sealed class MessagePrimaryWindows
    {
        public MessagePrimaryWindowsType MessageType { get; set; }

        /// <summary>
        /// Title and window id of each open window.
        /// </summary>
        public List<Tuple<string, int>> Windows { get; set; }

        public int ActiveWindow { get; set; }
    }

    /// <summary>
    /// Sent by a window when it becomes the active one.
    /// </summary>
    public sealed class MessageActivatedWindow
    {
        public int WindowId { get; set; }
    }

    /// <summary>
    /// How the open windows are arranged.
    /// </summary>
    public enum MessageWindowsTileType
    {
        TileVertical,
        TileHorizontal,
        TileVerticalMultiScreen,
        TileHorizontalMultiScreen
    }
}
