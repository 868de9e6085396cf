namespace Zendeza.EegReviewX.Services
{
    /// <summary>
    /// Start-of-run hook called by the reviewer's constructor; nothing else in the program uses it, so it holds no state.
    /// </summary>
    public static class TemporaryStatusService
    {
        public static void Initialize()
        {
        }
    }
}
