namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Kind of a report document handled by the report editor.
    /// </summary>
    public enum ReportType
    {
        None,
        TextReport,
        Report,
        Anamnesis,
        H1
    }
}
