using Zendeza.Framework.BqCommunication.DataContract;

namespace Zendeza.EegReviewX.Messages
{
    /// <summary>
    /// Sent when an EEG window has closed, with the visit it showed.
    /// </summary>
    public sealed class MessageCloseEegReview
    {
        public MessageCloseEegReview(VisitContexDto visitContext)
        {
            VisitContext = visitContext;
        }

        public VisitContexDto VisitContext { get; private set; }
    }
}
