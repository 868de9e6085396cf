/*
 * The values are implicit, from 0 to 2, so default(TransferOperationErrorType) is None.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum TransferOperationErrorType
    {
        None,
        IoError,
        DatabaseError,
    }
}
