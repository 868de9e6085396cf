using System;

namespace Zendeza.EegReviewX.Messages
{
    /// <summary>
    /// Asks for a second window on the same open visit, at the given page, video position and montage.
    /// </summary>
    public sealed class MessageDuplicateEeg
    {
        public MessageDuplicateEeg(int serviceId, DateTime pageBegin, DateTime videoPosition, Guid montageId, bool autoScroll)
        {
            ServiceId = serviceId;
            PageBegin = pageBegin;
            VideoPosition = videoPosition;
            MontageId = montageId;
            AutoScroll = autoScroll;
        }

        public int ServiceId { get; private set; }

        public DateTime PageBegin { get; private set; }

        public DateTime VideoPosition { get; private set; }

        public Guid MontageId { get; private set; }

        public bool AutoScroll { get; private set; }
    }
}
