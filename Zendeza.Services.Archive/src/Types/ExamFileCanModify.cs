namespace Zendeza.Services.Archive.Types
{
    /// <summary>
    /// ExamFile can be modify
    /// </summary>
    public enum ExamFileCanModify
    {
        Yes,
        ReadOnlyResource,
        ReadOnlyFileSystem,
        Archived,
        AlreadyLocked,
        No
    }
}
