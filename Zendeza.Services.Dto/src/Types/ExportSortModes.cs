namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Order of the rows of an event export.
    /// </summary>
    public enum ExportSortModes
    {
        ByDefinition,
        ByTime
    }
}
