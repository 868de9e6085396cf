/*
 * Enumerations shared by the reduction framework: a reduction task's lifecycle status, plus modes
 * for exam comment, exam date-time and interval data type.
 */
namespace Zendeza.Framework.Reduction
{
    public enum ReductionStatus
    {
        Draft = 0,

        Queued = 1,

        Reducing = 2,

        Error = 3,

        Cancelling = 4,

        Completed = 5,

        Cancelled = 6

    }

    public enum ExamCommentModes
    {
        ProtocolName,
        Original,
        Trigger,
        None
    }

    public enum ExamDateTimeModes
    {
        Original,
        Real,
        Now
    }

    public enum IntervalDataTypes
    {
        EEG,
        VideoEEG
    }
}
