namespace Zendeza.Controls.Reporting.Types
{
    /// <summary>
    /// Whether an opened report may be written; every value but Yes opens it read-only.
    /// </summary>
    public enum RepExamFileCanModify
    {
        Yes,
        ReadOnlyResource,
        ReadOnlyFileSystem,
        Archived
    }
}
