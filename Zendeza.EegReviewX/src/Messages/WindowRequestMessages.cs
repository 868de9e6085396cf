using Zendeza.Framework.Reduction;

namespace Zendeza.EegReviewX.Messages
{
    /// <summary>
    /// Asks the host to lock the workstation, from the window with that id.
    /// </summary>
    public sealed class MessageLockDown
    {
        public MessageLockDown(int windowId)
        {
            WindowId = windowId;
        }

        public int WindowId { get; private set; }
    }

    /// <summary>
    /// Asks the host to change the logged-on user.
    /// </summary>
    public sealed class MessageSwitchUser
    {
    }

    /// <summary>
    /// Sent once the user has been changed.
    /// </summary>
    public sealed class MessageSwitchUserExecuted
    {
    }

    /// <summary>
    /// Asks to open or create the report of the visit shown in the window with that id.
    /// </summary>
    public sealed class MessageOpenCreateReport
    {
        public MessageOpenCreateReport(int windowId)
        {
            WindowId = windowId;
        }

        public int WindowId { get; private set; }
    }

    /// <summary>
    /// Sent after the page of the window with that id was copied to the report.
    /// </summary>
    public sealed class MessageCopyToReport
    {
        public MessageCopyToReport(int windowId)
        {
            WindowId = windowId;
        }

        public int WindowId { get; private set; }
    }

    /// <summary>
    /// Asks the host to run a reduction task made in the window with that id.
    /// </summary>
    public sealed class MessageRunReduction
    {
        public MessageRunReduction(int windowId, ReductionTask task)
        {
            WindowId = windowId;
            Task = task;
        }

        public int WindowId { get; private set; }

        public ReductionTask Task { get; private set; }
    }

    /// <summary>
    /// Sent when the protocol dialog ended with OK: the reduction protocols the windows share have changed.
    /// </summary>
    public sealed class MessageReductionProtocolsChanged
    {
    }
}
