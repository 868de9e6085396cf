namespace Zendeza.EegReviewX.Types
{
    /// <summary>
    /// What the host answered to a request to run a reduction.
    /// </summary>
    public enum RunReductionResult
    {
        /// <summary>No host listens for reductions.</summary>
        EventNull,
        /// <summary>The host started the reduction.</summary>
        Started,
        /// <summary>The host refused or failed to start it.</summary>
        Failed
    }
}
