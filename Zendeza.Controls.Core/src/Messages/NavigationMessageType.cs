namespace Zendeza.Controls.Core.Messages
{
    /// <summary>
    /// Kind of a <see cref="NavigationMessage"/>. The Set* factories of NavigationMessage produce the Set* values;
    /// the names that receivers switch on for the same event (the window synchronizer, the time bar, the export and
    /// event panels) are the same values under those names.
    /// </summary>
    public enum NavigationMessageType
    {
        SetPageBegin,
        SetAbsolutePageBegin,
        SetPageLength,
        SetAnalyserPageLength,
        SetCursorBegin,
        SetCursorAbsoluteOffset,
        SetTimeCursorPosition,
        SetTimeCursorVisibility,
        SetShowTimeCursor,
        SetShowVideoCursor,
        SetUpdateVideoCursor,
        SetShowVideoPanel,
        SetVideoPlay,
        SetVideoPosition,
        SetVideoSpeedRatio,
        SetAutoScrollDisabled,
        SetCurrentEvent,
        SelectPageRelativeToEnd,
        WindowClose,
        WindowAutoCalib,
        AmplitudeAutoCalib,
        ReceiveAllDataAvailable,
        ReceiveNewHasDataAvailable,
        ReceiveLiveDataAvailable,
        ReceiveNearAllDataAvailable,
        ReceiveNearLiveDataAvailable,
        ReceiveLiveHasDataAvailable,
        SetSequencePosition,
        SetPageIndex,
        SetWindowName,
        SetRecordingProperties,

        // Receivers' names for the values above
        PageBegin = SetPageBegin,
        SetRelativePageBegin = SetPageBegin,
        SelectPageRelativeToBegin = SetPageBegin,
        ChangeCurrentPageBehaviour = SetPageBegin,
        SetCursorLength = SetPageLength,
        ChangeWindowLength = SetPageLength,
        TimeCursorPosition = SetTimeCursorPosition,
        TimeCursorVisibility = SetTimeCursorVisibility,
        VideoPanelVisibility = SetShowVideoPanel,
        IsInVideoPlay = SetVideoPlay,
        VideoPosition = SetVideoPosition,
        VideoSpeedRatio = SetVideoSpeedRatio,
        TimeBarAutoCale = SetAutoScrollDisabled,
        SetVideoAtEvent = SetCurrentEvent,
    }
}
