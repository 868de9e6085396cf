namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Which part of the recording an export takes: the names the interval selector (Zendeza.Controls.Core) and the export view models (Zendeza.Controls.Export) use.
    /// </summary>
    public enum ExportIntervalModes
    {
        All,
        MarkersInterval,
        SelectedSections,
        SelectedSection,
        CurrentPage,
        Page,
        WholeRecord,
        ExamComplete,
        Sections,
        VisibleSections,
        HiddenSections,
        Marker,
        MarkerDefinition,
        Individual,
        Combined
    }
}
