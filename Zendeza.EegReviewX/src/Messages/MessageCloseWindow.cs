namespace Zendeza.EegReviewX.Messages
{
    /// <summary>
    /// Which kind of window has closed.
    /// </summary>
    public enum MessageCloseWindowType
    {
        WindowEeg,
        WindowReport
    }

    /// <summary>
    /// Sent by a window when it has closed, so the window manager can forget it.
    /// </summary>
    public sealed class MessageCloseWindow
    {
        public MessageCloseWindowType MessageType { get; set; }

        public int WindowId { get; set; }
    }
}
