namespace Zendeza.Controls.Core.Messages
{
    public enum AlertMessageIcons
    {
        None,
        Information,
        Loading,
        Completed,
        Ok,
        Success,
        Error,
    }

    /// <summary>
    /// A notification sent through the Messenger for the host to show as an alert.
    /// </summary>
    public interface IAlertMessage
    {
        AlertMessageIcons Icon { get; set; }
        string Title { get; set; }
        string Message { get; set; }
    }
}
