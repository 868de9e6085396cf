namespace Zendeza.Services.Settings.Types
{
    /// <summary>
    /// What part of the trace is printed.
    /// </summary>
    public enum SelectionModeType
    {
        FullTrace,
        CurrentPage,
        EventType,
        Interval
    }
}
