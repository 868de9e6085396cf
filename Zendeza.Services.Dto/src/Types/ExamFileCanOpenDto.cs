namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Whether an exam file can be opened: the values of the archive's ExamFileCanOpen, in the same order,
    /// plus NoReport, the answer of the report look-up.
    /// </summary>
    public enum ExamFileCanOpenDto
    {
        Yes,
        AlreadyUsedBy,
        UndefinedResource,
        OfflineResource,
        LockedByBackGroundCopy,
        Error,
        FileNotPresent,
        NoReport
    }
}
