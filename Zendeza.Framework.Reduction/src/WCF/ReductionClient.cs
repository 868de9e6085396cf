/*
 * Wraps a duplex service connection for one login. The constructor reads the endpoint and
 * connection type from the saved configuration and builds the binding. It hands the service a
 * callback object whose three task events this class raises again. The other methods pass queue
 * requests on to the service, stamping the login's ID on the tasks they add, and Dispose closes
 * the connection.
 */
using Zendeza.Framework.Reduction;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Zendeza.Framework.Reduction.WCF
{
    public class ReductionClient : IDisposable
    {
        public event EventHandler<ReductionTask> OnTaskChanged;
        public event EventHandler<ReductionTask> OnTaskCompleted;
        public event EventHandler<ReductionTask> OnTaskErrored;

        public ClientLogin Login { get; private set; }
        public string HostAddress { get; private set; }

        private ReductionService _Client;
        private ReductionServiceDuplexCallback _ClientCallback;

        public ReductionClient(ClientLogin login)
        {
            Login = login;

            _ClientCallback = new ReductionServiceDuplexCallback();
            _ClientCallback.OnTaskChanged += _ClientCallback_OnTaskChanged;
            _ClientCallback.OnTaskCompleted += _ClientCallback_OnTaskCompleted;
            _ClientCallback.OnTaskErrored += _ClientCallback_OnTaskErrored;

            // The callback object is wrapped here so that calls from the service arrive on it.
            InstanceContext context = new InstanceContext(_ClientCallback);

            System.ServiceModel.Channels.Binding binding = null;
            EndpointAddress remoteEndpoint = null;


            ReductionConfiguration config = new ReductionConfiguration();
            config = config.Deserialize();
            HostAddress = config.EndpointAddress;

            switch (config.ConnectionType)
            {
                case "TCP":
                // Any connection type other than HTTP and PIPE, unknown values included, falls
                // through to TCP.
                default:
                    // Sends fail after 5 seconds, while the unlimited receive timeout keeps an
                    // idle session from being closed for inactivity.
                    binding = new NetTcpBinding()
                    {
                        SendTimeout = TimeSpan.FromSeconds(5),
                        ReceiveTimeout = TimeSpan.MaxValue,

                    };
                    remoteEndpoint = new EndpointAddress(HostAddress);
                    break;
                case "HTTP":
                    // HTTP throws a plain Exception and PIPE throws a NotSupportedException, so
                    // the constructor fails before connecting for either setting.
                    throw new Exception("HTTP not supported.");
                case "PIPE":
                    throw new NotSupportedException("PIPE not supported.");
            }

            _Client = new ReductionService(context, binding, remoteEndpoint);
        }

        private void _ClientCallback_OnTaskErrored(object sender, ReductionTask e)
        {
            // The callback object is passed on as sender, so subscribers do not receive this
            // client as the sender.
            OnTaskErrored?.Invoke(sender, e);
        }

        private void _ClientCallback_OnTaskCompleted(object sender, ReductionTask e)
        {
            OnTaskCompleted?.Invoke(sender, e);
        }

        private void _ClientCallback_OnTaskChanged(object sender, ReductionTask e)
        {
            OnTaskChanged?.Invoke(sender, e);
        }


        #region Synchronous

        public bool Connect()
        {
            // Connect and Disconnect both identify the client by the Login given at construction.
            return _Client.Connect(Login);
        }

        public bool Disconnect()
        {
            return _Client.Disconnect(Login);
        }


        public async Task<ReductionTask[]> GetReductionTasks()
        {
            return await _Client.GetQueueAsync();
        }

        public bool TryAddTask(ReductionTask task)
        {
            // Overwrites the owner ID on the caller's own task object, so task.Owner must not be
            // null.
            task.Owner.ID = Login.ID;
            return _Client.TryAddTask(task);
        }

        public async Task<bool> AddTaskAsync(ReductionTask task)
        {
            task.Owner.ID = Login.ID;

            return await _Client.AddTaskAsync(task);
        }

        public bool TryPromoteTask(Guid ID)
        {
            return _Client.TryPromoteTask(ID);
        }

        public async Task<bool> PromoteTaskAsync(Guid ID)
        {
            return await _Client.PromoteTaskAsync(ID);
        }

        public bool TryCancelTask(Guid ID)
        {
            return _Client.TryCancelTask(ID);
        }

        public async Task<bool> CancelTaskAsync(Guid ID)
        {
            return await _Client.CancelTaskAsync(ID);
        }

        public bool TryGetTask(Guid ID, out ReductionTask task)
        {
            return _Client.TryGetTask(ID, out task);
        }

        public async Task<ReductionTask> GetTaskAsync(Guid ID)
        {
            return await _Client.GetTaskAsync(ID);
        }
        #endregion Synchronous


        public void Dispose()
        {
            try
            {
                // Close throws on a faulted channel; Abort then tears the channel down instead.
                _Client.Close();
            }
            catch
            {
                _Client.Abort();
            }
        }
    }
}
