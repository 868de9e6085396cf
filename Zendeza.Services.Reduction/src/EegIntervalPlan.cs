using Zendeza.Framework.Reduction;
using System.Collections.Generic;

namespace Zendeza.Services.Reduction
{
    /// <summary>
    /// Container for single Event interval planning
    /// </summary>
    public class EegIntervalPlan
    {
        /// <summary>
        /// Source interval struct
        /// </summary>
        public ReductionInterval Source { get; private set; }
        /// <summary>
        /// EEG frames good to preserve
        /// </summary>
        public long Samples { get; set; }
        /// <summary>
        /// List of all video plans that intercepts the source interval, sorted by EegVideoTime
        /// </summary>
        public readonly List<VideoPlan> VideoPlans = new List<VideoPlan>();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source">EEG interval to be reduced</param>
        public EegIntervalPlan(ReductionInterval source)
        {
            Source = source;
        }
    }
}
