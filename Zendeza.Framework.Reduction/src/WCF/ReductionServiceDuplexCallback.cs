/*
 * Client-side receiver for the server's callbacks: each incoming one-way callback is turned into
 * the matching .NET event, raised with this object as sender.
 */
using System;
using System.ServiceModel;

namespace Zendeza.Framework.Reduction.WCF
{
    /// <summary>
    /// Multiple concurrency without a synchronization context lets callbacks run at the same time
    /// on WCF worker threads, so handlers must do their own locking and UI-thread marshalling.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    class ReductionServiceDuplexCallback : IReductionServiceDuplexCallback
    {
        public event EventHandler<ReductionTask> OnTaskCompleted;

        public event EventHandler<ReductionTask> OnTaskChanged;

        public event EventHandler<ReductionTask> OnTaskErrored;

        //Metodi di callback
        public void TaskChanged(ReductionTask task)
        {
            OnTaskChanged?.Invoke(this, task);
        }

        public void TaskCompleted(ReductionTask task)
        {
            OnTaskCompleted?.Invoke(this, task);
        }

        public void TaskErrored(ReductionTask task)
        {
            OnTaskErrored?.Invoke(this, task);
        }
    }
}
