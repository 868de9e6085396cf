/*
 * Message carrying a resource Guid and two int file IDs, copied unchanged from the constructor
 * arguments into public fields in the same order.
 */
using System;

namespace Zendeza.Controls.Reporting.Messages
{
    public sealed class MessageCopyToOpenedReport
    {
        public Guid ResourceID;
        public int FileID;
        public int EegFileID;

        public MessageCopyToOpenedReport(Guid resourceID, int fileID, int eegFileID)
        {
            ResourceID = resourceID;
            FileID = fileID;
            EegFileID = eegFileID;
        }
    }
}
