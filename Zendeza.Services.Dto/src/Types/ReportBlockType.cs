namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Kind of a report text block.
    /// </summary>
    public enum ReportBlockType
    {
        WholeUsers,
        User
    }
}
