namespace Zendeza.Services.Settings.Types
{
    /// <summary>
    /// Time grid printed over the trace.
    /// </summary>
    public enum PrintGridType
    {
        None,
        Thin,
        Thick
    }
}
