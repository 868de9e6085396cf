namespace Zendeza.Services.Archive.Types
{
    /// <summary>
    /// ExamFile can be open
    /// </summary>
    public enum ExamFileCanOpen
    {
        Yes,
        AlreadyUsedBy,
        UndefinedResource,
        OfflineResource,
        LockedByBackGroundCopy,
        Error
    }
}
