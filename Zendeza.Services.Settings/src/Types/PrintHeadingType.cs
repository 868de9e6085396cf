namespace Zendeza.Services.Settings.Types
{
    /// <summary>
    /// Derivation heading printed at the left of each page.
    /// </summary>
    public enum PrintHeadingType
    {
        None,
        Names,
        NamesWithProperties
    }
}
