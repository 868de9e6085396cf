/*
 * Hosts the reduction service over WCF as one shared instance and keeps a registry of connected
 * clients with their callback channels. The constructor reads the configuration and builds a
 * ServiceHost with a single endpoint; Start opens it and Stop tears it down. Clients join through
 * Connect and leave through Disconnect. The Notify methods raise a local event, then push the task
 * to every open callback channel, dropping sessions that fail. The task operations here return
 * fixed results without touching any queue and are virtual so a derived server can replace them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading.Tasks;

namespace Zendeza.Framework.Reduction.WCF
{
    /// <summary>
    /// Single is needed because the constructor hands this instance to ServiceHost, so every call
    /// from every client is served by this same object.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public abstract class ReductionServer : IReductionService
    {
        /// <summary>
        /// Static, so the registry is shared by every ReductionServer in the process; uniqueness by
        /// ID is enforced in Connect, not by the dictionary key.
        /// </summary>
        static Dictionary<ClientLogin, IReductionServiceDuplexCallback> sessions = new Dictionary<ClientLogin, IReductionServiceDuplexCallback>();

        static readonly object sessionsLock = new object();

        public virtual event EventHandler ServerStarted;

        public virtual event EventHandler ServerStopped;

        public virtual event EventHandler<ClientLogin> OnLogin;

        public virtual event EventHandler<ClientLogin> OnLogout;

        public virtual event EventHandler<ReductionTask> TaskChanged;

        public virtual event EventHandler<ReductionTask> TaskError;

        public virtual event EventHandler<ReductionTask> TaskCompleted;

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while clients connect
        /// or leave.
        /// </summary>
        public List<ClientLogin> Users
        {
            get { lock (sessionsLock) { return sessions.Keys.ToList(); } }
        }

        public string EndpointAddress { get; private set; }

        ServiceHost _host;

        public ReductionServer()
        {
            // Deserialize's result replaces the instance it was called on, and the address,
            // binding type and service name all come from it.
            var config = new ReductionConfiguration();
            config = config.Deserialize();

            EndpointAddress = config.EndpointAddress;

            // Any ConnectionType other than HTTP or PIPE, including an unrecognised value, gets
            // the TCP binding. ServiceName is resolved as an address relative to BaseAddress.
            switch (config.ConnectionType)
            {
                case "TCP":
                default:
                    _host = new ServiceHost(this, new Uri(config.BaseAddress));
                    _host.Description.Behaviors.Add(new ServiceMetadataBehavior());
                    // A SendTimeout of 5 seconds bounds how long a send, including a callback, may
                    // block; a ReceiveTimeout of MaxValue keeps idle client sessions from being
                    // closed for inactivity.
                    _host.AddServiceEndpoint(
                        typeof(IReductionService),
                        new NetTcpBinding { SendTimeout = TimeSpan.FromSeconds(5), ReceiveTimeout = TimeSpan.MaxValue },
                        config.ServiceName);
                    break;

                case "HTTP":
                    // WSDualHttpBinding is the duplex-capable HTTP binding, which the callback
                    // contract requires.
                    _host = new ServiceHost(this, new Uri(config.BaseAddress));
                    _host.Description.Behaviors.Add(new ServiceMetadataBehavior());
                    _host.AddServiceEndpoint(
                        typeof(IReductionService),
                        new WSDualHttpBinding { SendTimeout = TimeSpan.FromSeconds(5), ReceiveTimeout = TimeSpan.MaxValue },
                        config.ServiceName);
                    break;

                case "PIPE":
                    _host = new ServiceHost(this, new Uri(config.BaseAddress));
                    _host.Description.Behaviors.Add(new ServiceMetadataBehavior());
                    _host.AddServiceEndpoint(
                        typeof(IReductionService),
                        new NetNamedPipeBinding { SendTimeout = TimeSpan.FromSeconds(5), ReceiveTimeout = TimeSpan.MaxValue },
                        config.ServiceName);
                    break;
            }
        }

        // Servizio
        #region Service Methods

        public bool Connect(ClientLogin login)
        {
            // The check compares IDs, so a second login object with an existing ID is refused and
            // the first registration stays.
            lock (sessionsLock)
            {
                if (sessions.Any(k => k.Key.ID == login.ID))
                    return false;

                // The channel comes from the current WCF operation; called directly outside a
                // service call, OperationContext.Current is null.
                var session = OperationContext.Current.GetCallbackChannel<IReductionServiceDuplexCallback>();

                sessions.Add(login, session);
            }

            // Raised after the lock is released, so handlers do not run while holding
            // sessionsLock.
            OnLogin?.Invoke(this, login);

            return true;
        }

        public bool Disconnect(ClientLogin login)
        {
            ClientLogin item;

            lock (sessionsLock)
            {
                // Matched by ID; the stored login object, not the argument, is removed and passed
                // to OnLogout.
                item = sessions.Keys.FirstOrDefault(k => k.ID == login.ID);

                if (item == null)
                    return false;

                sessions.Remove(item);
            }

            OnLogout?.Invoke(this, item);

            return true;
        }

        // Coda

        public virtual async Task<ReductionTask[]> GetQueueAsync()
        {
            // Base version returns an empty queue.
            return await Task.Run(() => new ReductionTask[] { });
        }

        public void Start()
        {
            _host.Open();

            ServerStarted?.Invoke(this, null);
        }

        public void Stop()
        {
            // Abort drops open connections at once instead of waiting for calls to finish. A
            // ServiceHost cannot be opened again once aborted or closed, so Start after Stop fails
            // on this instance.
            _host.Abort();
            _host.Close();

            ServerStopped?.Invoke(this, null);
        }

        // Task

        // Add

        public virtual bool TryAddTask(ReductionTask task)
        {
            // This and the following base task operations return a fixed failure or default value
            // whatever the input.
            return false;
        }

        public virtual async Task<bool> AddTaskAsync(ReductionTask task)
        {
            return await Task.Run(() => false);
        }

        // Promote

        public virtual bool TryPromoteTask(Guid ID)
        {
            return false;
        }

        public virtual async Task<bool> PromoteTaskAsync(Guid ID)
        {
            return await Task.Run(() => false);
        }

        // Cancel

        public virtual bool TryCancelTask(Guid ID)
        {
            Console.WriteLine($"TryCancelTask({ID})");

            return false;
        }

        public virtual async Task<bool> CancelTaskAsync(Guid ID)
        {
            return await Task.Run(() => false);
        }

        // Get

        public virtual bool TryGetTask(Guid ID, out ReductionTask task)
        {
            task = null;

            Console.WriteLine($"TryGetTask({ID})");

            return false;
        }

        public virtual async Task<ReductionTask> GetTaskAsync(Guid ID)
        {
            // Returns a newly built task regardless of ID.
            return await Task.Run(() => new ReductionTask(""));
        }
        #endregion

        #region Notifiche

        public void NotifyTaskChanged(ReductionTask task)
        {
            // Local subscribers are notified first, even when no client is connected.
            TaskChanged?.Invoke(this, task);

            // Sends happen inside the lock, so Connect, Disconnect and Users wait until every send
            // finishes or hits the 5-second timeout.
            lock (sessionsLock)
            {
                // Keys are copied with ToList because entries are removed inside the loop, which
                // would break enumeration of the dictionary itself. A session whose channel is not
                // Opened, or whose send throws, is removed without raising OnLogout. With three
                // clients where the second has faulted, the first and third receive the task and
                // the second is dropped.
                sessions
                    .Select(c => { return c.Key; })
                    .ToList()
                    .ForEach(k =>
                    {
                        if ((sessions[k] as ICommunicationObject).State == CommunicationState.Opened)
                        {
                            try
                            {
                                sessions[k].TaskChanged(task);
                            }
                            catch
                            {
                                sessions.Remove(k);
                            }
                        }

                        else { sessions.Remove(k); }
                    });
            }
        }

        public void NotifyTaskErrored(ReductionTask task)
        {
            TaskError?.Invoke(this, task);

            lock (sessionsLock)
            {
                // Same broadcast and pruning as NotifyTaskChanged, calling TaskErrored on each
                // channel.
                sessions
                    .Select(c => { return c.Key; })
                    .ToList()
                    .ForEach(k =>
                    {
                        if ((sessions[k] as ICommunicationObject).State == CommunicationState.Opened)
                        {
                            try
                            {
                                sessions[k].TaskErrored(task);
                            }
                            catch
                            {
                                sessions.Remove(k);
                            }
                        }

                        else { sessions.Remove(k); }
                    });
            }
        }

        public void NotifyTaskCompleted(ReductionTask task)
        {
            TaskCompleted?.Invoke(this, task);

            lock (sessionsLock)
            {
                // Same broadcast and pruning as NotifyTaskChanged, calling TaskCompleted on each
                // channel.
                sessions
                    .Select(c => { return c.Key; })
                    .ToList()
                    .ForEach(k =>
                    {
                        if ((sessions[k] as ICommunicationObject).State == CommunicationState.Opened)
                        {
                            try
                            {
                                sessions[k].TaskCompleted(task);
                            }
                            catch
                            {
                                sessions.Remove(k);
                            }
                        }

                        else { sessions.Remove(k); }
                    });
            }
        }

        #endregion
    }
}
