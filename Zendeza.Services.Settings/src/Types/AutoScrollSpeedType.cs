namespace Zendeza.Services.Settings.Types
{
    /// <summary>
    /// Speed of the automatic page scroll, from the slowest (3 s a page) to the fastest. The order matters:
    /// the time bar clamps a stored value between Interval_3Seconds and Interval_intensevly_fast.
    /// </summary>
    public enum AutoScrollSpeedType
    {
        Interval_3Seconds,
        Interval_secondsExtremlySlow,
        Interval_1Second,
        Interval_extremely_slow,
        Interval_veryslow,
        Interval_slow,
        Interval_slightlyfast,
        Interval_fast,
        Interval_veryfast,
        Interval_intensevly_fast
    }
}
