/*
 * Forwards each call of the duplex job-queue contract to the channel that the WCF base class
 * opens, so callers reach the remote service through one object. Every method wraps its single
 * channel call in a catch-all that prints the exception to the console and turns it into false or
 * null, so no exception reaches the caller. The callback instance context given at construction
 * receives the calls that the service makes back to this client.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Zendeza.Framework.Reduction.WCF
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    class ReductionService : DuplexClientBase<IReductionService>, IReductionService
    {
        /// <summary>
        /// Takes its binding and address from the client endpoint in the application configuration.
        /// </summary>
        public ReductionService(InstanceContext callbackInstance)
            : base(callbackInstance)
        {
        }

        /// <summary>
        /// Sets the binding and address in code instead of from configuration.
        /// </summary>
        public ReductionService(InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
            : base(callbackInstance, binding, remoteAddress)
        {
        }

        public bool Connect(ClientLogin login)
        {
            try
            {
                // A fault, timeout or closed channel also yields false here, so false can mean
                // either a refusal by the service or a failed call.
                return Channel.Connect(login);
            }
            catch(Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public bool Disconnect(ClientLogin login)
        {
            try
            {
                return Channel.Disconnect(login);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public bool TryPromoteTask(Guid ID)
        {
            try
            {
                return Channel.TryPromoteTask(ID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public bool TryAddTask(ReductionTask task)
        {
            try
            {
                return Channel.TryAddTask(task);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public bool TryCancelTask(Guid ID)
        {
            try
            {
                return Channel.TryCancelTask(ID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public bool TryGetTask(Guid ID, out ReductionTask task)
        {
            // The out parameter must be assigned on every path; presetting null means the catch
            // path hands back a null task.
            task = null;
            try
            {
                return Channel.TryGetTask(ID, out task);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public async Task<ReductionTask[]> GetQueueAsync()
        {
            try
            {
                // Awaiting inside the try lets a faulted task be caught here; on failure callers
                // get null, not an empty array.
                return await Channel.GetQueueAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        public async Task<bool> PromoteTaskAsync(Guid ID)
        {
            try
            {
                // Awaited so that a fault turns into false instead of a faulted task.
                return await Channel.PromoteTaskAsync(ID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public async Task<bool> AddTaskAsync(ReductionTask task)
        {
            try
            {
                return await Channel.AddTaskAsync(task);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public async Task<bool> CancelTaskAsync(Guid ID)
        {
            try
            {
                return await Channel.CancelTaskAsync(ID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        public async Task<ReductionTask> GetTaskAsync(Guid ID)
        {
            try
            {
                // As with the queue, failure returns null, so callers must check before using the
                // task.
                return await Channel.GetTaskAsync(ID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }
    }
}
