/*
 * Plain record of one transfer failure: its kind, the file being processed, the source and
 * destination resources, and a message.
 */
using Zendeza.Domain.Archive.Types;

namespace Zendeza.Domain.Archive.ComplexType
{
    public class TransferOperationError
    {
        public TransferOperationErrorType ErrorType { get; set; }
        public string CurrentFilePath { get; set; }
        public string SourceResoure { get; set; }
        public string DestinationResource { get; set; }
        public string Message { get; set; }
    }
}
