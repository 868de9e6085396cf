namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// File type of a report handed over by the host.
    /// </summary>
    public enum ExamFileTypeIdDto
    {
        Odt,
        Html,
        Anamnesis
    }
}
