/*
 * Builds amplitude-map notifications and broadcasts them through the DevExpress Messenger, tagging
 * each with a window id as token so only receivers registered for that window get it. Each static
 * helper fills only the properties that match its message type.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm;

namespace Zendeza.Controls.Core.Messages
{
    public enum MapMessageType
    {
        Init,
        SetNumberOfMapCursors,
        ChangeAmplitudeCursors,
    }

    /// <summary>
    /// Amplitude-map notification sent through the Messenger with the window id as token.
    /// </summary>
    public class MapMessage
    {
        public MapMessageType MapMessageType { get; set; }
        public int NumberOfMaps { get; set; }
        /// <summary>
        /// Filled only by SetAmplitudeMapCursors; messages from SetAmplitudeNumberOfMaps carry null
        /// here.
        /// </summary>
        public List<DateTime> AmplitudeMapCursors { get; set; }

        public static void SetAmplitudeNumberOfMaps(int windowId, int numberOfMaps)
        {
            Messenger.Default.Send(new MapMessage { MapMessageType = MapMessageType.SetNumberOfMapCursors, NumberOfMaps = numberOfMaps }, windowId);
        }

        public static void SetAmplitudeMapCursors(int windowId, List<DateTime> cursors)
        {
            Messenger.Default.Send(new MapMessage { MapMessageType = MapMessageType.ChangeAmplitudeCursors, AmplitudeMapCursors = cursors }, windowId);
        }
    }
}
