namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Which part of the recording an export takes: the names the interval selector (013) and the export view models (020) use.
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
