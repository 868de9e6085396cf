using System.Runtime.Serialization;

namespace Zendeza.Framework.BqCommunication.DataContract
{
    /// <summary>
    /// Result of a reduction task
    /// </summary>
    public enum RunReductionTaskResult
    {
        /// <summary>
        /// Operation success
        /// </summary>
        OK = 0,

        /// <summary>
        /// Reduction service is not running
        /// </summary>
        ServiceNotRunning = 1,

        /// <summary>
        /// Adding task failed
        /// </summary>
        AddFailed = 2,

        /// <summary>
        /// Egeform.RunReductionTask event is null
        /// </summary>
        EventNull = 3,

        /// <summary>
        /// Unhandled exception
        /// </summary>
        UnhandledException = 4
    }
}
