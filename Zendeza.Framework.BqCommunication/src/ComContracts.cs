using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Zendeza.Framework.BqCommunication.DataContract;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.Reduction;
using System.Threading.Tasks;

namespace Zendeza.Framework.BqCommunication
{
    /// <summary>
    /// Interface for receiving command from BQ
    /// Only 1 connection at a time is admitted
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IConnectorSender
    {
        /// <summary>
        /// Occurs when lock-down command was executed
        /// </summary>
        event EventHandler LockDownExecuted;

        /// <summary>
        /// Occurs when switch user command was executed
        /// </summary>
        event EventHandler SwitchUserExecuted;

        /// <summary>
        /// Occurs when archive file changes
        /// </summary>
        event EventHandler ArchiveChanged;

        /// <summary>
        /// Occurs when new eeg is created
        /// </summary>
        event NewFileCreatedDelegate NewFileCreated;

        /// <summary>
        /// Occurs when new accounting is created
        /// </summary>
        event NewExamCreatedDelegate NewExamCreated;

        /// <summary>
        /// Occurs when command executed
        /// </summary>
        event CommandExecutedDelegate CommandExecuted;

        /// <summary>
        /// Occurs when an eeg is closed
        /// </summary>
        event ClosedEegDelegate EegClosed;

        /// <summary>
        /// Occurs when audit log info received
        /// </summary>
        event AuditLogInfoDelegate AuditLogInfoEvent;


        #region Eeg and Reports
        /// <summary>
        /// Initialize reader passing full path of us1mc205 result file and its offset fields
        /// </summary>
        /// <param name="receiverFilepath"></param>
        void Load(string receiverFilepath);

        /// <summary>
        /// Execute resource initialization by resourcesFullPath
        /// </summary>
        /// <param name="resourcesFullPath"></param>
        void Initialize(string resourcesFullPath);

        #endregion

        #region Bq
        /// <summary>
        /// Send keyBits for visibility of functionalities
        /// </summary>
        /// <param name="keybits"></param>
        void SendKeyBits(string keybits);

        /// <summary>
        /// Send language code
        /// </summary>
        /// <param name="cultureCode"></param>
        void SendLanguage(string cultureCode);

        /// <summary>
        /// Send logged user
        /// </summary>
        /// <param name="logonEnabled"></param>
        /// <param name="username"></param>
        /// <param name="lastname"></param>
        /// <param name="firstname"></param>
        /// <param name="intExt"></param>
        /// <param name="docTech"></param>
        /// <param name="rolesBits"></param>
        void SendUser(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits);

        /// <summary>
        /// Send logged user
        /// </summary>
        /// <param name="logonEnabled"></param>
        /// <param name="username"></param>
        /// <param name="lastname"></param>
        /// <param name="firstname"></param>
        /// <param name="intExt"></param>
        /// <param name="docTech"></param>
        /// <param name="rolesBits"></param>
        /// <param name="passwdResource"></param>
        /// <param name="passwdMontage"></param>
        /// <param name="passwdReport"></param>
        void SendUserExt(bool logonEnabled,
            string username,
            string lastname,
            string firstname,
            bool intExt,
            bool docTech,
            string rolesBits,
            string passwdResource,
            string passwdMontage,
            string passwdReport);

        /// <summary>
        /// Opens report_models modal and, if file is not null, extract content in destination folder
        /// </summary>
        /// <param name="filepath"></param>
        void OpenReportModels(string filepath);

        /// <summary>
        /// Opens eeg from visitContext
        /// </summary>
        /// <param name="openMode"></param>
        /// <param name="visitContext"></param>
        void OpenEeg(int openMode, VisitContexDto visitContext);

        /// <summary>
        /// Send monitoring information
        /// </summary>
        /// <param name="host">Host address of visualization server</param>
        /// <param name="monitor">If true start monitoring else stop monitoring</param>
        void OpenMonitoring(string host, bool monitor);

        /// <summary>
        /// Move from temporary folder and remove record from idx (i.e. close connection)
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="resourceId"></param>
        /// <param name="patientId"></param>
        /// <param name="examId"></param>
        /// <param name="examFileId"></param>
        /// <param name="finalPath"></param>
        void FinalizeTempFile(int fileType, Guid resourceId, int patientId, int examId, int examFileId, string finalPath);
        #endregion

        #region Report & Consent

        /// <summary>
        /// Open report with report_editor
        /// </summary>
        /// <param name="openMode"></param>
        /// <param name="editor"></param>
        /// <param name="type"></param>
        /// <param name="visitContext"></param>
        void OpenReport(int openMode, string editor, int type, VisitContexDto visitContext);

        /// <summary>
        /// Create report with report_editor
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="destinationPath"></param>
        /// <param name="visitContext"></param>
        void CreateReport(string editor, string destinationPath, VisitContexDto visitContext);

        /// <summary>
        /// Create anamnesis report with report_editor
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="destinationPath"></param>
        /// <param name="visitContext"></param>
        void CreateAnamnesis(string editor, string destinationPath, VisitContexDto visitContext);

        #endregion //end Report & Consent

        #region Smart EEG

        int EegTraceMove(int fileId, int position);

        int GetOpenTraces();

        int[] GetIDsTraces();

        int[] GetIDsActiveTrace();

        int GetNumEvents(int fileId, int eventtype);

        double[] GetEvents(int fileId, short eventtype);

        int GetLenTrc(int fileid);

        DateTime GetDateTimeFromSeconds(int fileId, int sec);

        int GetSecondFromDateTime(int fileId, DateTime d);

        int CloseTrc(int fileId);

        void Close();

        #endregion

        /// <summary>
        /// Raised when reduction dll calls EegForm.RunReductionTasks()
        /// </summary>
        event RunReductionTaskDelegate RunReductionTask;

        /// <summary>
        /// Obtain a list of protocols
        /// </summary>
        /// <returns></returns>
        ReductionProtocolDto[] GetReductionProtocols();

        /// <summary>
        /// Adds a new task for asynchronous reduction
        /// </summary>
        /// <param name="visitContext"></param>
        /// <param name="protocol"></param>
        /// <returns>A ReductionTask.</returns>
        Task<ReductionTask> CreateReductionTaskAsync(VisitContexDto visitContext, ReductionProtocolDto protocol);
    }

    /// <summary>
    /// Delegate called when a new exam is created
    /// </summary>
    /// <param name="args"></param>
    public delegate void NewExamCreatedDelegate(NewExamCreatedEventArgs args);

    /// <summary>
    /// Delegate called when a new file is created
    /// </summary>
    /// <param name="args"></param>
    public delegate void NewFileCreatedDelegate(NewFileCreatedEventArgs args);

    /// <summary>
    /// Delegate called when reduction is required.
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="visitContext">VisitContextDto</param>
    /// <param name="task">ReductionTask</param>
    /// <returns>RunReductionTaskResult</returns>
    public delegate Task<RunReductionTaskResult> RunReductionTaskDelegate(object sender, VisitContexDto visitContext, ReductionTask task);    

}
