/*
 * Payload for ConnectorSender.ReviewStatusChanged, built from the receiver's
 * NotifyReviewStatusChanged callback.
 */
using System;
using System.Collections.Generic;

namespace Zendeza.Framework.BqCommunication.EventArguments
{
    public class ReviewStatusChangedEventArgs : EventArgs
    {
        public Guid ResourceId { get; }

        public List<int> ExamIds { get; }

        public bool Completed { get; }

        public ReviewStatusChangedEventArgs(Guid resourceId, List<int> examIds, bool completed)
        {
            ResourceId = resourceId;
            // Stores the given list reference without copying, so every handler sees and can
            // modify the same list.
            ExamIds = examIds;
            Completed = completed;
        }
    }
}
