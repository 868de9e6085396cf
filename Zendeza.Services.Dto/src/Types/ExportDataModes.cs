namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Which signals an export takes: the names the lines selector (Zendeza.Controls.Core) and the export view models (Zendeza.Controls.Export) use.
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
