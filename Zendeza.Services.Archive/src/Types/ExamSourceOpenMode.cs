namespace Zendeza.Services.Archive.Types
{
    /// <summary>
    /// ExamSource open mode
    /// </summary>
    public enum ExamSourceOpenMode
    {
        Read,
        ReadWrite,
    }
}
