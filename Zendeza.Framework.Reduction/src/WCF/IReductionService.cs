/*
 * Defines the duplex WCF contract through which a client connects and disconnects, reads the task
 * queue, and gets, adds, promotes or cancels reduction tasks by Guid. The server pushes task
 * updates back through the callback contract.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Zendeza.Framework.Reduction.WCF
{
    [ServiceContract(CallbackContract = typeof(IReductionServiceDuplexCallback))]
    interface IReductionService
    {
        // Task

        [OperationContract]
        Task<ReductionTask[]> GetQueueAsync();

        /// <summary>
        /// Most task operations come in pairs: a synchronous Try form that returns success as bool,
        /// and a Task-based asynchronous form.
        /// </summary>
        [OperationContract]
        bool TryGetTask(Guid ID, out ReductionTask task);

        [OperationContract]
        Task<ReductionTask> GetTaskAsync(Guid ID);

        [OperationContract]
        bool TryCancelTask(Guid ID);
        [OperationContract]
        Task<bool> CancelTaskAsync(Guid ID);

        [OperationContract]
        bool TryPromoteTask(Guid ID);
        [OperationContract]
        Task<bool> PromoteTaskAsync(Guid ID);

        [OperationContract]
        bool TryAddTask(ReductionTask task);
        [OperationContract]
        Task<bool> AddTaskAsync(ReductionTask task);

        // Connect / Disconnect
        [OperationContract]
        bool Connect(ClientLogin login);
        [OperationContract]
        bool Disconnect(ClientLogin login);

    }
}
