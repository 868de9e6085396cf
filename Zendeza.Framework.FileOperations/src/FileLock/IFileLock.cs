namespace Zendeza.Framework.FileOperations.FileLock
{
    /// <summary>
    /// Advisory lock on a document, kept in a lock file beside it.
    /// </summary>
    public interface IFileLock
    {
        string LockFilePath { get; set; }

        bool TryAcquireLock();

        void ReleaseLock();
    }
}
