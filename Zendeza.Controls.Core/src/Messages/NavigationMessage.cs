/*
 * Builds navigation messages for one window. Each static factory returns a new message with
 * MessageType, WindowId and one matching payload property set, and leaves every other property at
 * its default. The factories only build the message, and sending it through the Messenger is left
 * to the caller. Receivers switch on MessageType and read just the property that the factory
 * filled.
 */
using System;

namespace Zendeza.Controls.Core.Messages
{
    /// <summary>
    /// Navigation payload sent through the Messenger with the window id as token.
    /// </summary>
    public class NavigationMessage
    {
        /// <summary>
        /// Several NavigationMessageType names share one value, so a receiver's case on an alias
        /// such as VideoPosition matches messages built by SetVideoPosition.
        /// </summary>
        public NavigationMessageType MessageType { get; set; }
        public int WindowId { get; set; }
        public DateTime PageBegin { get; set; }
        public TimeSpan PageLength { get; set; }
        public TimeSpan AnalyserPageLength { get; set; }
        public DateTime TimeCursorPosition { get; set; }
        public bool IsVisibleTimeCursor { get; set; }
        public bool IsVisibleVideoCursor { get; set; }
        public bool ShowVideoPanel { get; set; }
        public DateTime VideoPosition { get; set; }
        public bool IsInVideoPlay { get; set; }
        public double VideoSpeedRatio { get; set; }
        public bool IsAutoScrollDisabled { get; set; }
        public Guid EventId { get; set; }

        public static NavigationMessage SetPageBegin(int windowId, DateTime pageBegin) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetPageBegin, WindowId = windowId, PageBegin = pageBegin };

        /// <summary>
        /// Stores the time in PageBegin exactly as SetPageBegin does; only the type,
        /// SetAbsolutePageBegin, tells a receiver which of the two built it.
        /// </summary>
        public static NavigationMessage SetPageBeginByVideoPosition(int windowId, DateTime pageBegin) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetAbsolutePageBegin, WindowId = windowId, PageBegin = pageBegin };

        public static NavigationMessage SetPageLength(int windowId, TimeSpan pageLength) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetPageLength, WindowId = windowId, PageLength = pageLength };

        public static NavigationMessage SetAnalyserPageLength(int windowId, TimeSpan analyserPageLength) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetAnalyserPageLength, WindowId = windowId, AnalyserPageLength = analyserPageLength };

        public static NavigationMessage SetTimeCursorPosition(int windowId, DateTime position) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetTimeCursorPosition, WindowId = windowId, TimeCursorPosition = position };

        /// <summary>
        /// Sets only IsVisibleTimeCursor; the video-cursor and panel flags keep their default
        /// false.
        /// </summary>
        public static NavigationMessage SetTimeCursorVisibility(int windowId, bool isVisible) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetTimeCursorVisibility, WindowId = windowId, IsVisibleTimeCursor = isVisible };

        public static NavigationMessage SetShowVideoPanel(int windowId, bool show) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetShowVideoPanel, WindowId = windowId, ShowVideoPanel = show };

        public static NavigationMessage SetVideoPlay(int windowId, bool isInVideoPlay) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetVideoPlay, WindowId = windowId, IsInVideoPlay = isInVideoPlay };

        public static NavigationMessage SetVideoPosition(int windowId, DateTime position) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetVideoPosition, WindowId = windowId, VideoPosition = position };

        /// <summary>
        /// Produces exactly the same message as SetVideoPosition, so a receiver cannot tell the two
        /// sources apart.
        /// </summary>
        public static NavigationMessage SetVideoPositionFromCommand(int windowId, DateTime position) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetVideoPosition, WindowId = windowId, VideoPosition = position };

        /// <summary>
        /// The ratio is stored as given; no range check is made here, so zero or negative values
        /// reach receivers.
        /// </summary>
        public static NavigationMessage SetVideoSpeedRatio(int windowId, double speedRatio) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetVideoSpeedRatio, WindowId = windowId, VideoSpeedRatio = speedRatio };

        public static NavigationMessage SetAutoScrollDisabled(int windowId, bool isDisabled) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetAutoScrollDisabled, WindowId = windowId, IsAutoScrollDisabled = isDisabled };

        /// <summary>
        /// An EventId of Guid.Empty passes through unchanged; this factory does not check it.
        /// </summary>
        public static NavigationMessage SetCurrentEvent(int windowId, Guid eventId) =>
            new NavigationMessage { MessageType = NavigationMessageType.SetCurrentEvent, WindowId = windowId, EventId = eventId };
    }
}
