using Zendeza.Framework.BqCommunication.DataContract;
using Zendeza.Framework.Reduction;

namespace Zendeza.Framework.BqCommunication.EventArguments
{

    public class CreateReductionTaskEventArgs
    {
        public VisitContexDto VisitContext { get; }

        public ReductionTask Task { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateReductionTaskEventArgs"/> class.
        /// </summary>
        /// <param name="visitContext">The visit context.</param>
        /// <param name="task">The task.</param>
        public CreateReductionTaskEventArgs(VisitContexDto visitContext, ReductionTask task)
        {
            VisitContext = visitContext;
            Task = task;            
        }
    }
}
