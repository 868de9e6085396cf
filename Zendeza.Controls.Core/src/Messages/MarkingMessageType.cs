namespace Zendeza.Controls.Core.Messages
{
    /// <summary>
    /// Event-marking notifications, sent as they are through the Messenger with the service id as token.
    /// </summary>
    public enum MarkingMessageType
    {
        Marks,
        InsertNewEvent,
        AddEvent,
        UpdateEvent,
        MarkersChanged,
        EndMarking,
        Changed,
        SettingsChanged,
        DefinitionChanged,
        ClearAll,
        ListUpdate,
        LineIntervalMarkerChanged,
        UpdateAnnotationsAndMarkers,
    }
}
