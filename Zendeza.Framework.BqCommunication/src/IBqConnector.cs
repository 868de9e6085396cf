using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

using Zendeza.Framework.BqCommunication.DataContract;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.BqCommunication.EventArguments;

namespace Zendeza.Framework.BqCommunication
{
    [ServiceContract(CallbackContract = typeof(IBqConnectorCallback))]
    public interface IBqConnector
    {
        [OperationContract(IsOneWay = true)]
        void SubscribeClient();

        [OperationContract(IsOneWay = true)]
        void UnsubscribeClient();

        [OperationContract]
        void Initialize(string resourcesFullPath);

        [OperationContract]
        void SendKeyBits(string keybits);

        [OperationContract]
        void SendLanguage(string cultureCode);

        [OperationContract]
        void SendUser(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits);

        [OperationContract]
        void SendUserExt(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits, string passwdResource, string passwdMontage, string passwdReport);


        /// <summary>
        /// Opens the specified eeg in receiver.
        /// </summary>
        /// <param name="openMode">1 = ReadOnly / montage's changes are lost
        /// 2 = Modifiable / montage&entire document are saved</param>
        /// <param name="visitContext">Visit context.</param>
        [OperationContract]
        void OpenEeg(int openMode, VisitContexDto visitContext);

        [OperationContract]
        void OpenMonitoring(string host, bool monitor);

        /// <summary>
        /// Finalizes the temporary file. Called by external software to finalize the eeg/report creation
        /// </summary>
        /// <param name="fileType">1 = EEG, 2 = Report</param>
        /// <param name="resourceId">The virtual path.</param>
        /// <param name="patientId">The patient identifier.</param>
        /// <param name="examId">The exam identifier.</param>
        /// <param name="examFileId">The exam file identifier.</param>
        /// <param name="finalPath">The final absolute path.</param>
        [OperationContract]
        void FinalizeTempFile(int fileType, Guid resourceId, int patientId, int examId, int examFileId, string finalPath);

        /// <summary>
        /// Opens the specified report in Receiver.
        /// </summary>
        /// <param name="openMode">1 = ReadOnly, 2 = Modifiable</param>
        /// <param name="editor"></param>
        /// <param name="type">0 = RTF, 1 = DOC</param>
        [OperationContract]
        void OpenReport(int openMode, string editor, int type, VisitContexDto visitContext);

        /// <summary>
        /// Creates the anamnesis in receiver
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="destinationPath">The destination path.</param>
        /// <param name="visitContext">Visit context.</param>
        [OperationContract]
        void CreateAnamnesis(string editor, string destinationPath, VisitContexDto visitContext);

        /// <summary>
        /// Creates the report in receiver.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="destinationPath">Destination path.</param>
        /// <param name="visitContext">Visit context.</param>
        [OperationContract]
        void CreateReport(string editor, string destinationPath, VisitContexDto visitContext);

        /// <summary>
        /// Opens the report models.
        /// </summary>
        /// <param name="filepath">The path to report models.</param>
        [OperationContract]
        void OpenReportModels(string filepath);

        /// <summary>
        /// Close Receiver
        /// </summary>
        [OperationContract]
        void Close();

        #region " EegTrace "

        [OperationContract]
        int EegTraceMove(int fileId, int position);

        /// <summary>
        /// Gets number of open traces.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        int GetOpenTraces();

        [OperationContract]
        [ServiceKnownType(typeof(int[]))]
        int[] GetIDsTraces();

        [OperationContract]
        [ServiceKnownType(typeof(int[]))]
        int[] GetIDsActiveTrace();

        /// <summary>
        /// Gets the number of events.
        /// </summary>
        /// <param name="fileId">The file identifier.</param>
        /// <param name="eventtype">The eventtype.</param>
        /// <returns></returns>
        [OperationContract]
        int GetNumEvents(int fileId, int eventtype);

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <param name="fileId">The file identifier.</param>
        /// <param name="eventtype">The eventtype.</param>
        /// <returns></returns>
        [OperationContract]
        double[] GetEvents(int fileId, short eventtype);

        /// <summary>
        /// Gets the length of trc.
        /// </summary>
        /// <param name="fileId">The file identifier.</param>
        /// <returns></returns>
        [OperationContract]
        int GetLenTrc(int fileId);

        /// <summary>
        /// Gets the date time from seconds.
        /// </summary>
        /// <param name="fileId">The file identifier.</param>
        /// <param name="sec">The sec.</param>
        /// <returns></returns>
        [OperationContract]
        DateTime GetDateTimeFromSeconds(int fileId, int sec);

        /// <summary>
        /// Gets the second from date time.
        /// </summary>
        /// <param name="fileId">The file identifier.</param>
        /// <param name="d">The d.</param>
        /// <returns></returns>
        [OperationContract]
        int GetSecondFromDateTime(int fileId, DateTime d);

        /// <summary>
        /// Closes the TRC.
        /// </summary>
        /// <param name="fileId">The file identifier.</param>
        /// <returns></returns>
        [OperationContract]
        int CloseTrc(int fileId);
        #endregion

        /// <summary>
        /// Get the Protocols list.
        /// </summary>
        [OperationContract]
        ReductionProtocolDto[] GetReductionProtocols();

        /// <summary>
        /// Creates a reducion task.
        /// </summary>
        /// <param name="visitContext">The visit context.</param>
        /// <param name="protocol">The reduction protocol (in Receiver)</param>
        [OperationContract]
        Task<ReductionTask> CreateReductionTaskAsync(VisitContexDto visitContext, ReductionProtocolDto protocol);
    }

    [ServiceContract]
    public interface IBqConnectorCallback
    {
        /// <summary>
        /// Notifies the exam file is closed.
        /// </summary>
        /// <param name="visitContext">The visit context.</param>
        [OperationContract(IsOneWay = true)]
        void NotifyEegClosed(VisitContexDto visitContext);

        [OperationContract(IsOneWay = true)]
        void NotifyCommandExecuted(string command);

        [OperationContract(IsOneWay = true)]
        void NotifyArchiveChanged();

        [OperationContract(IsOneWay = true)]
        void NotifyReviewStatusChanged(Guid resourceId, List<int> examIds, bool completed);

        [OperationContract(IsOneWay = true)]
        void NotifyLockDownExecuted();

        [OperationContract(IsOneWay = true)]
        void NotifySwitchUserExecuted();

        /// <summary>
        /// Notifies the new file created.
        /// </summary>
        /// <param name="resourceId">The resource identifier.</param>
        /// <param name="patientId">The patient identifier.</param>
        /// <param name="examId">The exam identifier.</param>
        /// <param name="tempFileType">Type of the temporary file.</param>
        /// <param name="tempFilePath">The temporary file path.</param>
        [OperationContract(IsOneWay = true)]
        void NotifyNewFileCreated(Guid resourceId, int patientId, int examId, int tempFileType, string tempFilePath);

        /// <summary>
        /// Notifies the new exam created.
        /// </summary>
        /// <param name="resourceId">The resource identifier.</param>
        /// <param name="patientId">The patient identifier.</param>
        /// <param name="fileType">Type of the file.</param>
        /// <param name="tempFilePath">The temporary file path.</param>
        [OperationContract(IsOneWay = true)]
        void NotifyNewExamCreated(Guid resourceId, int patientId, int fileType, string tempFilePath, string comment);

        /// <summary>
        /// Notifies the audit log information.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="paramenters">The parameters.</param>
        /// <param name="description">The description.</param>
        [OperationContract(IsOneWay = true)]
        void NotifyAuditLogInformation(int activity, string paramenters, string description);

        /// <summary>
        /// Notifies the callback to run reduction task.
        /// </summary>
        /// <param name="visitContext">The visit context.</param>
        /// <param name="task">The task.</param>
        /// <returns>System.Threading.Tasks.Task.</returns>
        [OperationContract(IsOneWay = false)]
        Task<RunReductionTaskResult> NotifyRunReductionTaskAsync(VisitContexDto visitContext, ReductionTask task);
    }    
}
