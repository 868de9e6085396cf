/*
 * Wraps a duplex WCF named-pipe channel to a separate receiver process: outgoing methods forward
 * to the proxy, and callbacks from the receiver are raised as .NET events on this same object.
 * Every forwarding method uses the same recovery scheme. It tries the proxy call, and on any
 * exception calls Reconnect, which tears down the current channel and factory and builds new ones
 * through CreateProxy. If that succeeds the call is repeated once, otherwise the error is logged
 * and a fallback value is returned. The proxy and proxyFactory fields are the shared state and are
 * replaced together by CreateProxy. The constructor connects and subscribes at once, so it throws
 * if the receiver's pipe cannot be reached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;
using Common.Logging;

using Zendeza.Framework.Reduction;
using Zendeza.Framework.BqCommunication.DataContract;
using Zendeza.Framework.BqCommunication.EventArguments;

namespace Zendeza.Framework.BqCommunication
{
    /// <summary>
    /// Class used to send data to Receiver
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]

    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant,
        UseSynchronizationContext = false)]
    public class ConnectorSender : IConnectorSender, IBqConnectorCallback
    {

        /// <summary>
        /// Wcf Proxy
        /// </summary>
        private IBqConnector proxy;

        /// <summary>
        /// Channel factory of the current proxy
        /// </summary>
        private ICommunicationObject proxyFactory;


        /// <summary>
        /// Logger shared by all instances; every failure that Reconnect cannot recover is written
        /// here.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// These events are raised from the IBqConnectorCallback methods below. Because
        /// UseSynchronizationContext is false, they fire on whatever thread WCF delivers the
        /// callback on, so UI handlers must marshal themselves.
        /// </summary>
        public event EventHandler LockDownExecuted;

        public event EventHandler SwitchUserExecuted;

        public event EventHandler ArchiveChanged;

        public event EventHandler<ReviewStatusChangedEventArgs> ReviewStatusChanged;

        public event NewFileCreatedDelegate NewFileCreated;

        public event NewExamCreatedDelegate NewExamCreated;

        public event CommandExecutedDelegate CommandExecuted;

        public event ClosedEegDelegate EegClosed;

        public event AuditLogInfoDelegate AuditLogInfoEvent;

        /// <summary>
        /// This is the only event whose handler returns a value. NotifyRunReductionTaskAsync sends
        /// that value back to the receiver as the reply to a two-way callback.
        /// </summary>
        public event RunReductionTaskDelegate RunReductionTask;

        /// <summary>
        /// Notifies the run reduction task.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task<RunReductionTaskResult> NotifyRunReductionTaskAsync(VisitContexDto visitContext, ReductionTask task)
        {
            // If handler is not set return fail
            if (RunReductionTask == null)
            {
                // With no subscriber the receiver still gets a reply, EventNull, instead of a
                // fault.
                log.Error($"RunReductionTask is null");
                return RunReductionTaskResult.EventNull;
            }
            // Run the callback and wait for result
            var result = await Task.Run(() => RunReductionTask(this, visitContext, task));
            // Log
            if (result == RunReductionTaskResult.OK)
                log.Debug($"RunReductionTask.Invoke() = {result}");
            else
                log.Error($"RunReductionTask.Invoke() = {result}");
            // Return result
            return result;
        }        

        /// <summary>
        /// When reconnecting fails this returns an empty array rather than null. An exception
        /// thrown by the retry itself escapes the catch block to the caller.
        /// </summary>
        public ReductionProtocolDto[] GetReductionProtocols()
        {
            // Unlike the other methods, the failure log below also passes the exception object, so
            // the stack trace is logged.
            try
            {
                return proxy.GetReductionProtocols();
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetReductionProtocols();
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message, ex);
            }
            return new ReductionProtocolDto[0];
        }

        /// <summary>
        /// Both awaits sit inside the try, so an exception from the awaited task is caught here
        /// too. Null is returned only when reconnecting fails.
        /// </summary>
        public async Task<ReductionTask> CreateReductionTaskAsync(VisitContexDto visitContext, ReductionProtocolDto protocol)
        {
            try
            {
                return await proxy.CreateReductionTaskAsync(visitContext, protocol);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return await proxy.CreateReductionTaskAsync(visitContext, protocol);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds the channel and subscribes immediately. Any failure from CreateProxy propagates,
        /// so no instance exists without a subscribed channel.
        /// </summary>
        public ConnectorSender()
        {
            proxy = CreateProxy();
        }

        /// <summary>
        /// Starts the receiver only if no process with the executable's name, without extension, is
        /// running. For example, a path ending in Receiver.exe is matched against processes named
        /// Receiver. It does not wait for the started process to be ready.
        /// </summary>
        public void Load(string receiverFilepath)
        {
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(receiverFilepath)).Length == 0)
                Process.Start(receiverFilepath);
        }

        /// <summary>
        /// Initializes Receiver with the specified resources full path
        /// </summary>
        /// <param name="resourcesFullPath">The resources full path</param>
        public void Initialize(string resourcesFullPath)
        {
            try
            {
                proxy.Initialize(resourcesFullPath);
            }
            catch (Exception ex)
            {
                // A single retry on the fresh channel: a second failure propagates to the caller.
                // If Reconnect returns false the call is dropped after logging, with no signal to
                // the caller.
                if (Reconnect())
                    proxy.Initialize(resourcesFullPath);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Tells receiver to open reports models.
        /// </summary>
        /// <param name="filepath">The path to report models.</param>
        public void OpenReportModels(string filepath)
        {
            try
            {
                proxy.OpenReportModels(filepath);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.OpenReportModels(filepath);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the specified eeg.
        /// </summary>
        /// <param name="openMode">1 = ReadOnly / montage's changes are lost
        /// 2 = Modifiable / montage&entire document are saved</param>
        /// <param name="visitContext">VisitContext.</param>
        public void OpenEeg(int openMode, VisitContexDto visitContext)
        {
            // The check sits outside the try, so a null argument reaches the caller instead of
            // triggering a reconnect.
            if (visitContext == null)
                throw new ArgumentNullException(nameof(visitContext));
            try
            {
                proxy.OpenEeg(openMode, visitContext);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.OpenEeg(openMode, visitContext);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the specified host either to be monitored or not.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="monitor">if set to <c>true</c> [monitor].</param>
        /// <exception cref="System.ArgumentNullException">host</exception>
        /// <exception cref="System.NotImplementedException"></exception>
        public void OpenMonitoring(string host, bool monitor)
        {
            // Both checks run before any channel work. Because monitor == true always throws, the
            // receiver only ever receives false here.
            if (string.IsNullOrEmpty(host))
                throw new ArgumentNullException(nameof(host));

            if (monitor)
                throw new NotImplementedException();

            try
            {
                proxy.OpenMonitoring(host, monitor);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.OpenMonitoring(host, monitor);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Finalizes the temporary file. Called by external software to finalize the eeg/report creation
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="resourceId"></param>
        /// <param name="patientId"></param>
        /// <param name="examId"></param>
        /// <param name="examFileId"></param>
        /// <param name="finalPath"></param>
        public void FinalizeTempFile(int fileType, Guid resourceId, int patientId, int examId, int examFileId, string finalPath)
        {
            // fileType, ids and finalPath are passed through unchecked; any validation happens in
            // the receiver.
            try
            {
                proxy.FinalizeTempFile(fileType, resourceId, patientId, examId, examFileId, finalPath);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.FinalizeTempFile(fileType, resourceId, patientId, examId, examFileId, finalPath);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }

        }

        /// <summary>
        /// Opens the report.
        /// </summary>
        /// <param name="openMode">The open mode.</param>
        /// <param name="editor">The editor.</param>
        /// <param name="type">The type.</param>
        /// <param name="visitContext">Visit Context.</param>
        public void OpenReport(int openMode, string editor, int type, VisitContexDto visitContext)
        {
            // Same guard as OpenEeg: a null context fails fast instead of being sent.
            if (visitContext == null)
                throw new ArgumentNullException(nameof(visitContext));
            try
            {
                proxy.OpenReport(openMode, editor, type, visitContext);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.OpenReport(openMode, editor, type, visitContext);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Creates the report.
        /// </summary>
        /// <param name="editor">The word editor.</param>
        /// <param name="destinationPath">The destination path.</param>
        /// <param name="visitContext">Visit Context.</param>
        public void CreateReport(string editor, string destinationPath, VisitContexDto visitContext)
        {
            if (visitContext == null)
                throw new ArgumentNullException(nameof(visitContext));

            // The retry resends the same arguments on the new channel.
            try
            {
                proxy.CreateReport(editor, destinationPath, visitContext);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.CreateReport(editor, destinationPath, visitContext);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);

            }
        }

        /// <summary>
        /// visitContext is not checked here, so a null value is sent to the receiver as it is.
        /// </summary>
        public void CreateAnamnesis(string editor, string destinationPath, VisitContexDto visitContext)
        {
            try
            {                
                proxy.CreateAnamnesis(editor, destinationPath, visitContext);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.CreateAnamnesis(editor, destinationPath, visitContext);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the key bits.
        /// </summary>
        /// <param name="keybits">The keybits.</param>
        public void SendKeyBits(string keybits)
        {
            // keybits is forwarded unchanged and is never written to the log; only the exception
            // message is.
            try
            {
                proxy.SendKeyBits(keybits);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.SendKeyBits(keybits);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the user.
        /// </summary>
        /// <param name="logonEnabled">if set to <c>true</c> [logon enabled].</param>
        /// <param name="username">The username.</param>
        /// <param name="lastname">The lastname.</param>
        /// <param name="firstname">The firstname.</param>
        /// <param name="intExt">if set to <c>true</c> [int ext].</param>
        /// <param name="docTech">if set to <c>true</c> [doc tech].</param>
        /// <param name="rolesBits">The roles bits.</param>
        public void SendUser(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits)
        {
            // The user fields are forwarded unchanged. The failure log contains only the exception
            // message, not these values.
            try
            {
                proxy.SendUser(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.SendUser(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Carries the same fields as SendUser plus three password strings. The retry scheme is
        /// identical, and the passwords are not logged.
        /// </summary>
        public void SendUserExt(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits, string passwdResource, string passwdMontage, string passwdReport)
        {
            try
            {
                proxy.SendUserExt(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits, passwdResource, passwdMontage, passwdReport);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.SendUserExt(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits, passwdResource, passwdMontage, passwdReport);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        /// <summary>
        /// Unsubscribes (a one-way call), then calls proxy.Close(). Since proxy is typed
        /// IBqConnector, this is the receiver's Close operation, not ICommunicationObject.Close of
        /// the local channel.
        /// </summary>
        public void Close()
        {
            try
            {
                proxy.UnsubscribeClient();
                proxy.Close();
            }
            catch (Exception ex)
            {
                // On this path CreateProxy has just subscribed the new channel, so the receiver
                // sees a subscribe immediately followed by an unsubscribe.
                if (Reconnect())
                {
                    proxy.UnsubscribeClient();
                    proxy.Close();
                }
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }

        }

        /// <summary>
        /// Sends the language.
        /// </summary>
        /// <param name="cultureCode">The culture code.</param>
        public void SendLanguage(string cultureCode)
        {
            // A sketch of the retry for this call: on any exception the channel is rebuilt and the
            // culture code is sent again once.
            try
            {
                proxy.SendLanguage(cultureCode);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    proxy.SendLanguage(cultureCode);
                else
                    log.Error("FileManagerConnectorSender: " + ex.Message);
            }
        }

        #region " IBqConnectorCallback Members "

        /// <summary>
        /// Every callback uses ?.Invoke, so a notification with no subscriber is silently dropped.
        /// CommandExecuted, EegClosed, NewFileCreated and NewExamCreated use delegates with no
        /// sender argument.
        /// </summary>
        public void NotifyCommandExecuted(string command)
        {
            CommandExecuted?.Invoke(new CommandExecutedEventArgs(command));
        }

        public void NotifyLockDownExecuted()
        {
            LockDownExecuted?.Invoke(this, new EventArgs());
        }

        public void NotifySwitchUserExecuted()
        {
            SwitchUserExecuted?.Invoke(this, new EventArgs());
        }

        public void NotifyArchiveChanged()
        {
            ArchiveChanged?.Invoke(this, new EventArgs());
        }

        public void NotifyEegClosed(VisitContexDto visitContext)
        {
            EegClosed?.Invoke(new ClosedEegEventArgs(visitContext));
        }

        public void NotifyReviewStatusChanged(Guid resourceId, List<int> examIds, bool completed)
        {
            // examIds is handed to the event args as the same list reference, without a copy.
            ReviewStatusChanged?.Invoke(this, new ReviewStatusChangedEventArgs(resourceId, examIds, completed));
        }

        public void NotifyNewFileCreated(Guid resourceId, int patientId, int examId, int tempFileType, string tempFilePath)
        {
            NewFileCreated?.Invoke(new NewFileCreatedEventArgs(resourceId, patientId, examId, tempFileType, tempFilePath));
        }
        public void NotifyNewExamCreated(Guid resourceId, int patientId, int fileType, string tempFilePath, string comment)
        {
            NewExamCreated?.Invoke(new NewExamCreatedEventArgs(resourceId, patientId, fileType, tempFilePath, comment));
        }

        /// <summary>
        /// This overload is not part of IBqConnectorCallback. activityName, activityDescription and
        /// categoryId are discarded, and only activity, paramenters and description reach the event
        /// args.
        /// </summary>
        public void NotifyAuditLogInformation(int activity, string activityName, string activityDescription, int categoryId, string paramenters, string description)
        {
            AuditLogInfoEvent?.Invoke(new AuditLogInfoEventArgs(activity, paramenters, description));
        }
        #endregion

        #region " EegTrace "
        /// <summary>
        /// The trace methods return sentinel values when reconnecting fails, so callers must check
        /// for them: -1 for counts and ids, { -1 } for arrays, 0 for length, DateTime.MinValue for
        /// times.
        /// </summary>
        public int EegTraceMove(int fileId, int position)
        {
            try
            {
                return proxy.EegTraceMove(fileId, position);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.EegTraceMove(fileId, position);
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    // -1 marks failure here, e.g. a dead pipe plus a failed reconnect yields -1
                    // instead of a position.
                    return -1;
                }
            }
        }

        public int GetOpenTraces()
        {
            try
            {
                return proxy.GetOpenTraces();
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetOpenTraces();
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    return -1;
                }
            }
        }

        public int[] GetIDsTraces()
        {
            try
            {
                return proxy.GetIDsTraces();
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetIDsTraces();
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    // A one-element array holding -1 marks failure, distinct from an empty result
                    // the receiver might send.
                    return new int[] { -1 };
                }
            }
        }

        public int[] GetIDsActiveTrace()
        {
            try
            {
                return proxy.GetIDsActiveTrace();
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetIDsActiveTrace();
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    return new int[] { -1 };
                }
            }
        }

        public int GetNumEvents(int fileId, int eventtype)
        {
            try
            {
                return proxy.GetNumEvents(fileId, eventtype);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetNumEvents(fileId, eventtype);
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    return -1;
                }
            }
        }

        public double[] GetEvents(int fileId, short eventtype)
        {
            try
            {
                return proxy.GetEvents(fileId, eventtype);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetEvents(fileId, eventtype);
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    // The failure result is a one-element array holding -1.
                    double[] myDouble = new double[1];
                    myDouble[0] = -1;
                    return myDouble;
                }
            }
        }

        public int GetLenTrc(int fileId)
        {
            try
            {
                return proxy.GetLenTrc(fileId);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetLenTrc(fileId);
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    // Length falls back to 0, not -1, when reconnecting fails.
                    return 0;
                }
            }
        }

        public DateTime GetDateTimeFromSeconds(int fileId, int sec)
        {
            try
            {
                return proxy.GetDateTimeFromSeconds(fileId, sec);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetDateTimeFromSeconds(fileId, sec);
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    // DateTime.MinValue is the failure marker for this conversion.
                    return DateTime.MinValue;
                }
            }
        }

        public int GetSecondFromDateTime(int fileId, DateTime d)
        {
            try
            {
                return proxy.GetSecondFromDateTime(fileId, d);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.GetSecondFromDateTime(fileId, d);
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    // Returns 1 when reconnecting fails.
                    return 1;
                }
            }
        }

        public int CloseTrc(int fileId)
        {
            try
            {
                return proxy.CloseTrc(fileId);
            }
            catch (Exception ex)
            {
                if (Reconnect())
                    return proxy.CloseTrc(fileId);
                else
                {
                    log.Error("FileManagerConnectorSender: " + ex.Message);
                    // -1 signals that the close request could not be delivered.
                    return -1;
                }
            }
        }
        #endregion

        #region " Private Methods "

        /// <summary>
        /// Instantiates wcf proxy.
        /// </summary>
        private IBqConnector CreateProxy()
        {
            // All four timeouts are five minutes. A call blocked longer than that ends in an
            // exception, which then takes the caller's Reconnect path.
            NetNamedPipeBinding binding = new NetNamedPipeBinding
            {
                OpenTimeout = new TimeSpan(0, 5, 0),
                CloseTimeout = new TimeSpan(0, 5, 0),
                SendTimeout = new TimeSpan(0, 5, 0),
                ReceiveTimeout = new TimeSpan(0, 5, 0),
            };

            var address = new EndpointAddress(@"net.pipe://localhost/Zendeza_" + Process.GetCurrentProcess().SessionId.ToString() + "/PipeFileManagerBqConnector");
            // Registers this instance as the callback target, so callbacks keep arriving on the
            // same object across reconnects.
            InstanceContext context = new InstanceContext(this);
            DuplexChannelFactory<IBqConnector> channelFactory = new DuplexChannelFactory<IBqConnector>(context, binding, address);
            IBqConnector proxy;
            try
            {
                proxy = channelFactory.CreateChannel();
                // The first call opens the channel. If no receiver is listening on the pipe, the
                // exception is raised here.
                proxy.SubscribeClient();
            }
            catch
            {
                // Aborting releases the factory that failed before the exception is rethrown to
                // the constructor or to Reconnect.
                channelFactory.Abort();
                throw;
            }
            // The factory is stored only after subscribing succeeds, so the next Reconnect always
            // tears down the factory that produced the current proxy.
            proxyFactory = channelFactory;
            return proxy;
        }

        /// <summary>
        /// Creates new wcf proxy in the case the channel has been corrupted.
        /// </summary>
        /// <returns>True if new proxy is created.</returns>
        private bool Reconnect()
        {
            // Channels created by the DuplexChannelFactory implement ICommunicationObject, which
            // exposes State, Close and Abort.
            ICommunicationObject current = (ICommunicationObject)proxy;
            try
            {
                // A faulted channel cannot be closed gracefully, so it is aborted. Any exception
                // from a graceful Close also falls back to Abort.
                if (current.State == CommunicationState.Faulted)
                    current.Abort();
                else
                    current.Close();
            }
            catch (Exception)
            {
                current.Abort();
            }
            // The factory is aborted as well, so its pipe resources are not left open while a new
            // one is created.
            proxyFactory?.Abort();

            try
            {
                // If this throws, proxy still points at the old, already aborted channel. The next
                // call therefore fails again and reaches Reconnect once more.
                proxy = CreateProxy();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// This is the overload declared in IBqConnectorCallback. It builds the same event args as
        /// the six-argument version.
        /// </summary>
        public void NotifyAuditLogInformation(int activity, string paramenters, string description)
        {
            AuditLogInfoEvent?.Invoke(new AuditLogInfoEventArgs(activity, paramenters, description));
        }
    }
}
