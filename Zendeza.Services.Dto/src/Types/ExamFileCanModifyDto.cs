namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Whether a report can be modified: the archive's ExamFileCanModify values in the same order, plus ReplyUser
    /// (a new report written by the current user).
    /// </summary>
    public enum ExamFileCanModifyDto
    {
        Yes,
        ReadOnlyResource,
        ReadOnlyFileSystem,
        Archived,
        AlreadyLocked,
        No,
        ReplyUser
    }
}
