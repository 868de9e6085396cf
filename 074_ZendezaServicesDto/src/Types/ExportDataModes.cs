namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Which signals an export takes: the names the lines selector (013) and the export view models (020) use.
    /// </summary>
    public enum ExportDataModes
    {
        None,
        SummaryAndAll,
        RawData,
        SelectedLines,
        AllDerivation,
        AllChannels,
        SelectedChannels
    }
}
