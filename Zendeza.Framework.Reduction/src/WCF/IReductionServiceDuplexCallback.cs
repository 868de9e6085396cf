/*
 * Operations the server invokes on connected clients to push task changes, completions and errors;
 * being one-way, the server sends each one without waiting for a reply.
 */
using System.ServiceModel;

namespace Zendeza.Framework.Reduction.WCF
{
    interface IReductionServiceDuplexCallback
    {
        [OperationContract(IsOneWay = true)]
        void TaskCompleted(ReductionTask task);

        [OperationContract(IsOneWay = true)]
        void TaskChanged(ReductionTask task);

        [OperationContract(IsOneWay = true)]
        void TaskErrored(ReductionTask task);
    }
}
