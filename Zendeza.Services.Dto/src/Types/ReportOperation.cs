namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// What the report editor is opened for.
    /// </summary>
    public enum ReportOperation
    {
        DEPLOYMENT,
        MANAGEMENT,
        COMPOSITION,
        SaveAs
    }
}
