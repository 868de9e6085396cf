namespace Zendeza.EegReviewX.Services.Session
{
    /// <summary>
    /// Represents an event handler to be raised when the Session is changed.
    /// </summary>
    /// <param name="sender">The instance of provider of the updated session.</param>
    /// <param name="args">Arguments relative to the Session change.</param>
    public delegate void SessionsChangedEventHandler(object sender, SessionsChangedEventArgs args);
}
