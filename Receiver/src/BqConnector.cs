/*
 * Turns each host command into a call on the one EegReviewer; visit-context DTOs are converted
 * into the reviewer's VisitContext on the way in, and event times are converted into seconds on
 * the way out. The only shared state is the callback channel. SubscribeClient stores it, and it is
 * cleared either by UnsubscribeClient or by the first notification that throws. Every reviewer
 * event and audit event passes through Notify, which drops it when no host is stored. Reduction
 * requests from the reviewer never reach the host: RunReduction sends them straight to the
 * reduction service through a new ReductionClient for each request.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Zendeza.ArchiveHelper;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Types;
using Zendeza.Framework.BqCommunication;
using Zendeza.Framework.BqCommunication.DataContract;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Reduction.WCF;
using Zendeza.Services.Dto.Types;

namespace Receiver
{
    /// <summary>
    /// The receiver's end of the BQ connector: each command of the host goes to the one EegReviewer, on the
    /// UI thread the service host was opened on, and the reviewer's events and the audit events (AuditLogService) go back to the subscribed host.
    /// The reductions the reviewer asks for are handed to the reduction service.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class BqConnector : IBqConnector
    {
        /// <summary>
        /// The logger is static so that the static RunReduction can write to it as well.
        /// </summary>
        private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");
        private readonly EegReviewer reviewer;

        /// <summary>
        /// Only one host at a time.
        /// </summary>
        private IBqConnectorCallback callback;

        /// <summary>
        /// The handlers attached here are never detached. The reviewer and AuditLogService.Instance
        /// therefore keep this connector referenced for as long as they live.
        /// </summary>
        public BqConnector(EegReviewer reviewer)
        {
            this.reviewer = reviewer;
            // Each handler copies the event arguments it needs into a host call and leaves the
            // delivery to Notify.
            reviewer.EegClosed += (s, e) => Notify(c => c.NotifyEegClosed(e.VisitContext));
            reviewer.ArchiveChanged += (s, e) => Notify(c => c.NotifyArchiveChanged());
            reviewer.NewFileCreated += (s, e) => Notify(c => c.NotifyNewFileCreated(e.ResourceId, e.PatientId, e.ExamId, e.TempFileType, e.TempFilePath));
            reviewer.NewExamCreated += (s, e) => Notify(c => c.NotifyNewExamCreated(e.ResourceId, e.PatientId, e.FileTypeId, e.TempFilePath, e.Comment));
            reviewer.CommandExecuted += (s, e) => Notify(c => c.NotifyCommandExecuted(e.Command));
            reviewer.LockDownExecuted += (s, e) => Notify(c => c.NotifyLockDownExecuted());
            reviewer.SwitchUserExecuted += (s, e) => Notify(c => c.NotifySwitchUserExecuted());
            // The reviewer's reduction requests are answered by the static RunReduction below. The
            // host takes no part in them.
            reviewer.RunReduction += RunReduction;
            // AuditLogService.Instance is process-wide, so every audit event raised anywhere in
            // the receiver is forwarded to the host.
            AuditLogService.Instance.SendAuditLogInfo += (s, e) => Notify(c => c.NotifyAuditLogInformation(e.Activity, e.Parameters, e.Description));
        }

        /// <summary>
        /// Runs one callback call. Any exception is taken to mean the host has gone away.
        /// </summary>
        private void Notify(Action<IBqConnectorCallback> notify)
        {
            try
            {
                // When no host has subscribed, the event is dropped; nothing is queued for later
                // delivery.
                if (callback != null)
                    notify(callback);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Receiver: host no longer reachable: {0}", ex.Message);
                // From here on events are dropped until the host calls SubscribeClient again.
                callback = null;
            }
        }

        /// <summary>
        /// Logs in to the reduction service under the task owner's user name. AddTaskAsync
        /// returning true gives Started and false gives Failed. Any exception, including failure to
        /// reach the service, also gives Failed.
        /// </summary>
        private static async Task<RunReductionResult> RunReduction(VisitContext context, ReductionTask task)
        {
            try
            {
                // Because the await is inside the using block, the client is disposed only after
                // AddTaskAsync has finished.
                using (var client = new ReductionClient(new ClientLogin(task.Owner.Username)))
                    return await client.AddTaskAsync(task) ? RunReductionResult.Started : RunReductionResult.Failed;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Receiver: reduction service not reached: {0}", ex.Message);
                return RunReductionResult.Failed;
            }
        }

        /// <summary>
        /// Copies the DTO field by field. ExamRequestingDoctor is stored as ExamRequiring, and a
        /// null ExamFiles becomes an empty list, so the result's ExamFiles is never null. A null
        /// DTO throws NullReferenceException.
        /// </summary>
        private static VisitContext ToVisitContext(VisitContexDto v)
        {
            return new VisitContext
            {
                ResourceId = v.ResourceId, PatientId = v.PatientId, PatientLastName = v.PatientLastName, PatientFirstName = v.PatientFirstName,
                PatientBirthDate = v.PatientBirthDate, PatientCode1 = v.PatientCode1, PatientCode2 = v.PatientCode2, PatientMaidenName = v.PatientMaidenName,
                PatientSexMale = v.PatientSexMale, PatientAddress = v.PatientAddress, PatientCity = v.PatientCity, PatientProvince = v.PatientProvince,
                PatientCountry = v.PatientCountry, PatientZipCode = v.PatientZipCode, PatientTelephoneHome = v.PatientTelephoneHome,
                PatientTelephoneWork = v.PatientTelephoneWork, PatientHeight = v.PatientHeight, PatientWeight = v.PatientWeight,
                PatientInsuranceNumber = v.PatientInsuranceNumber, PatientInsuranceCompany = v.PatientInsuranceCompany,
                PatientDoctorTechnician = v.PatientDoctorTechnician, HospitalDepartment = v.HospitalDepartment, PatientComment = v.PatientComment,
                PatientMarker = v.PatientMarker,
                ExamFiles = (v.ExamFiles ?? new System.Collections.Generic.List<ExamContextDto>()).Select(e => new ExamContext
                {
                    Primary = e.Primary, ExamFileId = e.ExamFileId, ExamReportFileId = e.ExamReportFileId, ExamFileDate = e.ExamFileDate,
                    ExamId = e.ExamId, ExamCode = e.ExamCode, ExamDoctor = e.ExamDoctor, ExamTechnician = e.ExamTechnician,
                    ExamRequiring = e.ExamRequestingDoctor, ExamHospital = e.ExamHospital, ExamComment = e.ExamComment, ExamMarker = e.ExamMarker,
                    PathFileEeg = e.PathFileEeg, PathFileReport = e.PathFileReport, ListPathFileVideo = e.ListPathFileVideo,
                    PathFileEvents = e.PathFileEvents, PathFileAnalysis = e.PathFileAnalysis
                }).ToList()
            };
        }

        public void SubscribeClient()
        {
            // OperationContext.Current is set only while a service operation is running, so this
            // works only when called by the host through WCF. The calling host's channel replaces
            // any channel stored earlier.
            callback = OperationContext.Current.GetCallbackChannel<IBqConnectorCallback>();
        }

        public void UnsubscribeClient()
        {
            callback = null;
        }

        /// <summary>
        /// Loads the archive resources the reviewer's reports and exams are looked up in.
        /// </summary>
        public void Initialize(string resourcesFullPath) => Connector.InitResources(resourcesFullPath);

        public void SendKeyBits(string keybits) => reviewer.SetKeyBits(keybits);

        public void SendLanguage(string cultureCode) => reviewer.SetLanguage(cultureCode);

        /// <summary>
        /// Uses the reviewer's shorter SetUser overload; SendUserExt below passes the three extra
        /// passwords as well.
        /// </summary>
        public void SendUser(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits) =>
            reviewer.SetUser(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits);

        public void SendUserExt(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits,
            string passwdResource, string passwdMontage, string passwdReport) =>
            reviewer.SetUser(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits, passwdResource, passwdMontage, passwdReport);

        public void OpenEeg(int openMode, VisitContexDto visitContext) => reviewer.OpenEeg(openMode, ToVisitContext(visitContext));

        /// <summary>
        /// The reviewer has no monitoring view: the command is only logged.
        /// </summary>
        public void OpenMonitoring(string host, bool monitor) => log.WarnFormat("Receiver: OpenMonitoring({0}) is not available", host);

        /// <summary>
        /// fileType 1 is an EEG, 2 a report.
        /// </summary>
        public void FinalizeTempFile(int fileType, Guid resourceId, int patientId, int examId, int examFileId, string finalPath) =>
            reviewer.FinalizeTempFile(fileType == 1 ? FileType.EegFile : FileType.ReportFile, resourceId, patientId, examId, examFileId, finalPath);

        /// <summary>
        /// The int is cast to ExamFileTypeIdDto without a range check, so a number that names no
        /// member is passed on unchanged.
        /// </summary>
        public void OpenReport(int openMode, string editor, int type, VisitContexDto visitContext) =>
            reviewer.OpenReport(openMode, editor, (ExamFileTypeIdDto)type, ToVisitContext(visitContext));

        public void CreateAnamnesis(string editor, string destinationPath, VisitContexDto visitContext) =>
            reviewer.OpenNewAnamnesis(editor, destinationPath, ToVisitContext(visitContext));

        public void CreateReport(string editor, string destinationPath, VisitContexDto visitContext) =>
            reviewer.OpenNewReport(editor, destinationPath, ToVisitContext(visitContext));

        public void OpenReportModels(string filepath) => reviewer.ManageModels(filepath);

        /// <summary>
        /// Ends the receiver once this call has answered.
        /// </summary>
        public void Close() => Application.Current.Dispatcher.BeginInvoke(new Action(() => Application.Current.Shutdown()));

        public int EegTraceMove(int fileId, int position) => reviewer.EegTraceMove(fileId, position);

        public int GetOpenTraces() => reviewer.GetNumberOfEegTraces();

        public int[] GetIDsTraces() => reviewer.GetIDsTraces();

        public int[] GetIDsActiveTrace() => reviewer.GetIDsActiveTrace();

        public int GetNumEvents(int fileId, int eventtype) => reviewer.GetNumEvents(fileId, eventtype);

        /// <summary>
        /// The events' times in seconds from the start of the recording, the unit of the other trace queries.
        /// </summary>
        public double[] GetEvents(int fileId, short eventtype)
        {
            // The time at second 0 is the reference point. For example, if the recording begins at
            // 10:00:00, an event at 10:01:30.5 is returned as 90.5.
            DateTime begin = reviewer.GetDateTimeFromSeconds(fileId, 0);
            return reviewer.GetEvents(fileId, eventtype).Select(d => (d - begin).TotalSeconds).ToArray();
        }

        public int GetLenTrc(int fileId) => reviewer.GetLenTrc(fileId);

        /// <summary>
        /// This method and GetSecondFromDateTime convert between whole seconds from the start of
        /// the recording and absolute times for the same fileId.
        /// </summary>
        public DateTime GetDateTimeFromSeconds(int fileId, int sec) => reviewer.GetDateTimeFromSeconds(fileId, sec);

        public int GetSecondFromDateTime(int fileId, DateTime d) => reviewer.GetSecondFromDateTime(fileId, d);

        public int CloseTrc(int fileId) => reviewer.CloseTrc(fileId);

        /// <summary>
        /// Only ID and Name are copied into each DTO.
        /// </summary>
        public ReductionProtocolDto[] GetReductionProtocols() =>
            reviewer.ReductionProtocols.Select(p => new ReductionProtocolDto { ID = p.ID, Name = p.Name }).ToArray();

        /// <summary>
        /// The host's protocol is matched to the reviewer's list by ID. If no ID matches, null is
        /// passed on as the protocol.
        /// </summary>
        public Task<ReductionTask> CreateReductionTaskAsync(VisitContexDto visitContext, ReductionProtocolDto protocol) =>
            reviewer.CreateReductionTaskAsync(ToVisitContext(visitContext), reviewer.ReductionProtocols.FirstOrDefault(p => p.ID == protocol.ID));
    }
}
