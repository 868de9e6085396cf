/*
 * Manages report, anamnesis and report-model state for one visit. An open or create call stores
 * the VisitContext and the report type, then builds a ReportContext, or for model management a
 * ReportModelContext, from model and block settings read from the Models and Blocks folders under
 * a settings path. GetFields then supplies patient and exam values; which values it returns
 * depends on the ReportOperation fixed in the constructor and on the report type chosen by the
 * last open or create call. After the editor writes a file, NotifyNewFileCreated raises the
 * matching creation event, and UpdateReportFilePath moves the stored path from the temporary
 * location to the final one. Registry helpers supply a plugin name and a database connection
 * string, and AdjustReportLock keeps a lock file beside the report.
 */
using Common.Logging;
using Zendeza.ArchiveHelper;
using Zendeza.EegReviewX.Services.Adapters;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.FileOperations.FileLock;
using Zendeza.Framework.Utility;
using Zendeza.Services.Dto;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Zendeza.EegReviewX.Services.Services;

namespace Zendeza.EegReviewX.Services
{
    public sealed class ReportService : IDisposable
    {
        /// <summary>
        /// Set by CreateReportContextForNew or CreateReportContextForOpen. While it is still null,
        /// GetSelectedReport, GetReports and UpdateReportFilePath log an error and return null or
        /// skip their work.
        /// </summary>
        ReportContext reportContext;
        /// <summary>
        /// Set only by CreateReportContextForModels; GetSelectedModel returns null until then.
        /// </summary>
        ReportModelContext reportModelContext;

        /// <summary>
        /// Replaced by CreateReportContextForModels and CreateReportContextForNew; opening an
        /// existing report leaves it as it was.
        /// </summary>
        List<ReportModelElement> reportModels;
        /// <summary>
        /// Replaced by each CreateReportContextFor call, so it reflects the Blocks folder read most
        /// recently.
        /// </summary>
        List<ReportBlockElement> reportBlocks;

        /// <summary>
        /// Fixed by the constructor; it selects the branch GetFields takes.
        /// </summary>
        ReportOperation reportOperation { get; set; }
        /// <summary>
        /// Derived from the file type by OpenReport, CreateNewReport or CreateNewAnamnesis. It
        /// decides which event NotifyNewFileCreated raises and which MANAGEMENT branch GetFields
        /// uses.
        /// </summary>
        ReportType reportType { get; set; }

        String storageName;
        String resourcesPath;

        /// <summary>
        /// Destination path of a newly created report or anamnesis. Only CreateReportContextForNew
        /// sets it, and it is passed to both creation events.
        /// </summary>
        String tempFullPath;

        /// <summary>
        /// Exam file type of the current document, cast to int when the creation events are raised.
        /// </summary>
        public ExamFileTypeIdDto ReportTypeId { get; set; }

        /// <summary>
        /// Only stores the operation; every context stays null until an open or create method runs.
        /// </summary>
        public ReportService(ReportOperation reportOp)        
        {
            this.reportOperation = reportOp;

            switch (this.reportOperation)
            {
                case ReportOperation.DEPLOYMENT:
                    break;
                case ReportOperation.MANAGEMENT:
                    break;
                case ReportOperation.COMPOSITION:
                    break;
            }

        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Raised by NotifyNewFileCreated for any report type other than Anamnesis.
        /// </summary>
        public event EventHandler<NewFileCreatedEventArgs> CreatedNewReport;

        /// <summary>
        /// Raised by NotifyNewFileCreated when the current report type is Anamnesis.
        /// </summary>
        public event EventHandler<NewExamCreatedEventArgs> CreatedNewAnamnesis;

        /// <summary>
        /// Raised with null event arguments after UpdateReportFilePath rewrites an exam's report
        /// path.
        /// </summary>
        public event EventHandler VisitContextUpdated;

        /// <summary>
        /// Replaced by OpenReport, CreateNewReport and CreateNewAnamnesis. Most getters dereference
        /// it directly, so one of those calls has to come first.
        /// </summary>
        public VisitContext VisitContext { get; private set; }

        /// <summary>
        /// Tells the host that the editor wrote the new report or anamnesis to its temporary path.
        /// </summary>
        public void NotifyNewFileCreated()
        {
            // Only the first exam file is used. A visit with no exam files sends exam id 0, e.g.
            // an empty ExamFiles gives NewFileCreatedEventArgs(resource, patient, 0, typeId,
            // tempFullPath).
            var exam = VisitContext.ExamFiles.FirstOrDefault();
            // The anamnesis event carries no exam id and an empty string as its last argument;
            // both events pass the type id as int and tempFullPath.
            if (reportType == ReportType.Anamnesis)
                CreatedNewAnamnesis?.Invoke(this, new NewExamCreatedEventArgs(VisitContext.ResourceId, VisitContext.PatientId, (int)ReportTypeId, tempFullPath, string.Empty));
            else
                CreatedNewReport?.Invoke(this, new NewFileCreatedEventArgs(VisitContext.ResourceId, VisitContext.PatientId, exam == null ? 0 : exam.ExamId, (int)ReportTypeId, tempFullPath));
        }

        /// <summary>
        /// Keeps the report context and the visit's exam list in step after the report file moves
        /// from tempPath to finalPath.
        /// </summary>
        public void UpdateReportFilePath(string tempPath, string finalPath)
        {
            if (reportContext != null)
            {
                this.reportContext.UpdateReportFilePath(tempPath, finalPath);
                // Matches the report path ignoring case under the current culture. List.Find
                // returns only the first match, so at most one exam is updated here, and the event
                // fires only when a match is found.
                var examContext = VisitContext.ExamFiles.Find(e => string.Equals(e.PathFileReport, tempPath, StringComparison.CurrentCultureIgnoreCase));
                if (examContext != null)
                {
                    examContext.PathFileReport = finalPath;
                    VisitContextUpdated?.Invoke(this, null);
                }
            }
            else { log.ErrorFormat("reportService->UpdateReportFilePath: null reportContext"); }
        }

        /// <summary>
        /// Shared by all instances and bound to the logger named filelogger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// openMode is cast to ExamFileCanModifyDto and the path comes from the first exam file of
        /// visitContext, so the visit needs at least one exam file.
        /// </summary>
        public bool OpenReport(Int32 openMode, String pathSettings, ExamFileTypeIdDto fileType, VisitContext visitContext)
        {
            log.DebugFormat("reportService->OpenReport: {0}", visitContext);

            this.VisitContext = visitContext;
            ReportTypeId = fileType;

            // Odt and Html open as a text report and Anamnesis as an anamnesis; any other file
            // type stays None and is passed on unchanged.
            reportType = ReportType.None;

            switch (fileType)
            {
                case ExamFileTypeIdDto.Odt:
                case ExamFileTypeIdDto.Html:
                    reportType = ReportType.TextReport;
                    break;
                case ExamFileTypeIdDto.Anamnesis:
                    reportType = ReportType.Anamnesis;
                    break;
            }

            // Always returns true; any failure during setup surfaces as an exception.
            CreateReportContextForOpen(openMode, pathSettings, reportType, this.VisitContext.ExamFiles.FirstOrDefault().PathFileReport);

            return true;
        }

        /// <summary>
        /// Loads models and blocks for model management; always returns true.
        /// </summary>
        public bool OpenModels(string pathSettings)
        {
            log.DebugFormat("reportService->OpenModels: {0}", pathSettings);

            CreateReportContextForModels(pathSettings);

            return true;
        }

        /// <summary>
        /// Always treats the new document as an Odt text report, and destinationPath becomes
        /// tempFullPath.
        /// </summary>
        public bool CreateNewReport(String pathSettings, String destinationPath, VisitContext visitContext)
        {
            log.DebugFormat("reportService->CreateNewReport: {0}", visitContext);

            this.VisitContext = visitContext;
            ReportTypeId = ExamFileTypeIdDto.Odt;

            reportType = ReportType.TextReport;

            CreateReportContextForNew(pathSettings, destinationPath, reportType);

            return true;
        }

        /// <summary>
        /// Null until a create call has set it; opening an existing report does not change it.
        /// </summary>
        public String GetTempFullPath()
        {
            return tempFullPath;
        }

        /// <summary>
        /// Reads model and block settings from the Models and Blocks subfolders of
        /// installationPath, e.g. C:\App gives C:\App\Models and C:\App\Blocks. It converts them
        /// through the adapters and builds the model-management context around the selected model
        /// from the same Models folder.
        /// </summary>
        public void CreateReportContextForModels(String installationPath)
        {
            List<ReportElement> reports = new List<ReportElement>();

            List<ReportModelSetting> mockModels = MockSettingsService.Instance.GetReportModels(Path.Combine(installationPath, "Models"));
            reportModels = ReportModelAdapter.ToReportModels(mockModels);

            List<ReportBlockSetting> mockBlocks = MockSettingsService.Instance.GetReportBlocks(Path.Combine(installationPath, "Blocks"));
            reportBlocks = ReportBlockAdapter.ToReportBlocks(mockBlocks);

            ReportModelElement model = ReportModelAdapter.ToReportModel(MockSettingsService.Instance.GetSelectedReportModel(Path.Combine(installationPath, "Models")));

            reportModelContext = ReportModelContext.CreateForManageModels(reportModels, model, reportBlocks);
        }

        /// <summary>
        /// For Anamnesis and TextReport the report list holds one element at destinationPath,
        /// marked ExamFileCanModifyDto.ReplyUser. For H1 or any other type, tempFullPath keeps its
        /// previous value and reportContext is not replaced, but the model and block lists are
        /// still reloaded.
        /// </summary>
        public void CreateReportContextForNew(String installationPath, String destinationPath, ReportType reportType)
        {
            List<ReportElement> reports = new List<ReportElement>();

            switch (reportType)
            {
                case ReportType.Anamnesis:
                    tempFullPath = destinationPath;
                    break;
                 
                case ReportType.TextReport:
                    tempFullPath = destinationPath;
                    break;
                case ReportType.H1:
                    break;
            }

            reports.Add(new ReportElement(reportType, tempFullPath, ExamFileCanModifyDto.ReplyUser));

            List<ReportModelSetting> mockModels = MockSettingsService.Instance.GetReportModels(Path.Combine(installationPath, "Models"));
            reportModels = ReportModelAdapter.ToReportModels(mockModels);

            List<ReportBlockSetting> mockBlocks = MockSettingsService.Instance.GetReportBlocks(Path.Combine(installationPath, "Blocks"));
            reportBlocks = ReportBlockAdapter.ToReportBlocks(mockBlocks);

            // Unlike CreateReportContextForModels, this call requests the selected model without a
            // folder argument.
            ReportModelElement model = ReportModelAdapter.ToReportModel(MockSettingsService.Instance.GetSelectedReportModel());;

            // The single element added above is passed both as the report list and as the selected
            // report.
            switch (reportType)
            {
                case ReportType.Anamnesis:
                    this.reportContext = ReportContext.CreateForCreateAnamnesi(reports, reports.FirstOrDefault(), reportModels, model, reportBlocks);
                    break;
                case ReportType.TextReport:
                    this.reportContext = ReportContext.CreateForCreateReport(reports, reports.FirstOrDefault(), reportModels, model, reportBlocks);
                    break;
                case ReportType.H1:
                    break;
            }
        }

        /// <summary>
        /// Opens one existing file at fullPath, with openMode cast to its modify mode. Only blocks
        /// are loaded, so reportModels keeps whatever an earlier call left.
        /// </summary>
        public void CreateReportContextForOpen(int openMode, String installationPath, ReportType fileType, String fullPath)
        {
            List<ReportElement> reports = new List<ReportElement>();

            reports.Add(new ReportElement(fileType, fullPath, (ExamFileCanModifyDto)openMode));

            List<ReportBlockSetting> mockBlocks = MockSettingsService.Instance.GetReportBlocks(Path.Combine(installationPath, "Blocks"));
            this.reportBlocks = ReportBlockAdapter.ToReportBlocks(mockBlocks);

            this.reportContext = ReportContext.CreateForOpenReport(reports, reports.FirstOrDefault(), this.reportBlocks);
        }

        public ReportOperation GetReportOperation()
        {
            return this.reportOperation;
        }

        /// <summary>
        /// Returns null and logs an error until a report context exists; GetReports follows the
        /// same rule.
        /// </summary>
        public ReportElement GetSelectedReport()
        {
            if (this.reportContext != null)
            {
                return this.reportContext.SelectedReport;
            }
            log.ErrorFormat("reportService->GetSelectedReport: null reportContext");
            return null;
        }

        public List<ReportElement> GetReports()
        {
            if(this.reportContext != null)
            {
                return this.reportContext.Reports;
            }
            log.ErrorFormat("reportService->GetReports: null reportContext");
            return null;
        }

        /// <summary>
        /// Builds the values a report template is filled with. The branch is chosen first by the
        /// operation and, for MANAGEMENT, then by the report type.
        /// </summary>
        public ReportFields GetFields()
        {
            ReportFields f = new ReportFields();
            ExamContext examContext, primaryExamContext;

            // Needs at least one exam file, since examContext is dereferenced for its id and
            // marker. Exam fields come from the primary exam context looked up through Connector
            // and stay null if that lookup returns null.
            switch (this.reportOperation)
            {
                case ReportOperation.DEPLOYMENT:
                    examContext = VisitContext.ExamFiles.FirstOrDefault();
                    primaryExamContext = Connector.GetPrimaryExamContext(VisitContext.ResourceId, examContext.ExamId);
                    // BirthDate uses the current culture's short date pattern. Info joins last and
                    // first name, e.g. last name X and first name Y give "X, Y".
                    f = new ReportFields
                    {                        
                        FirstName = VisitContext.PatientFirstName,
                        LastName = VisitContext.PatientLastName,
                        BirthDate = VisitContext.PatientBirthDate.ToString("d"),
                        Info = VisitContext.PatientLastName + ", " + VisitContext.PatientFirstName,
                        Maiden = VisitContext.PatientMaidenName,
                        Street = VisitContext.PatientAddress,
                        City = VisitContext.PatientCity,
                        Province = VisitContext.PatientProvince,
                        Country = VisitContext.PatientCountry,
                        Zip = VisitContext.PatientZipCode,
                        TelephoneHome = VisitContext.PatientTelephoneHome,
                        TelephoneWork = VisitContext.PatientTelephoneWork,
                        Sex = VisitContext.PatientSexMale,
                        Height = (int)VisitContext.PatientHeight,
                        Weight = (int)VisitContext.PatientWeight,
                        InsuranceNumber = VisitContext.PatientInsuranceNumber,
                        InsuranceCompany = VisitContext.PatientInsuranceCompany,
                        Doctor = VisitContext.PatientDoctorTechnician,
                        Hospital = VisitContext.HospitalDepartment,
                        Marker = VisitContext.PatientMarker,
                        ID1 = VisitContext.PatientCode1,
                        ID2 = VisitContext.PatientCode2,
                        ExamDoctor = primaryExamContext?.ExamDoctor,
                        ExamTechnician = primaryExamContext?.ExamTechnician,
                        ExamRequiring = primaryExamContext?.ExamRequiring,
                        ExamComment = primaryExamContext?.ExamComment,
                        ExamHospital = primaryExamContext?.ExamHospital,
                        ExamRecordingDate = primaryExamContext?.ExamFileDate.ToString(),
                        PatientComment = VisitContext.PatientComment,
                        ExamMarker = examContext.ExamMarker
                    };

                    break;
                case ReportOperation.MANAGEMENT:
                    // Only Anamnesis and TextReport fill the fields; any other report type returns
                    // the empty ReportFields created at the top.
                    switch (reportType)
                    {
                        case ReportType.Anamnesis:
                            examContext = VisitContext.ExamFiles.FirstOrDefault();
                            // An anamnesis carries no exam data. Exam fields are empty strings,
                            // and the recording date is the current local time formatted for the
                            // current culture.
                            f = new ReportFields
                            {                                
                                FirstName = VisitContext.PatientFirstName,
                                LastName = VisitContext.PatientLastName,
                                BirthDate = VisitContext.PatientBirthDate.ToString("d"),
                                Info = VisitContext.PatientLastName + ", " + VisitContext.PatientFirstName,
                                Maiden = VisitContext.PatientMaidenName,
                                Street = VisitContext.PatientAddress,
                                City = VisitContext.PatientCity,
                                Province = VisitContext.PatientProvince,
                                Country = VisitContext.PatientCountry,
                                Zip = VisitContext.PatientZipCode,
                                TelephoneHome = VisitContext.PatientTelephoneHome,
                                TelephoneWork = VisitContext.PatientTelephoneWork,
                                Sex = VisitContext.PatientSexMale,
                                Height = (int)VisitContext.PatientHeight,
                                Weight = (int)VisitContext.PatientWeight,
                                InsuranceNumber = VisitContext.PatientInsuranceNumber,
                                InsuranceCompany = VisitContext.PatientInsuranceCompany,
                                Doctor = VisitContext.PatientDoctorTechnician,
                                Hospital = VisitContext.HospitalDepartment,
                                Marker = VisitContext.PatientMarker,
                                ID1 = VisitContext.PatientCode1,
                                ID2 = VisitContext.PatientCode2,
                                ExamCode = "",
                                ExamDoctor = "",
                                ExamTechnician = "",
                                ExamRequiring = "",
                                ExamHospital = "",
                                ExamComment = "",
                                ExamRecordingDate = DateTime.Now.ToString(),
                                PatientComment = VisitContext.PatientComment,
                                ExamMarker = ""
                            };

                            break;
                        case ReportType.TextReport:
                            // A visit without exam files gets the patient's fields.
                            examContext = VisitContext.ExamFiles.FirstOrDefault(); 
                            // The primary exam lookup is skipped when there is no exam file, and
                            // the exam fields then become null through the null-conditional reads.
                            primaryExamContext = examContext == null ? null : Connector.GetPrimaryExamContext(VisitContext.ResourceId, examContext.ExamId);
                            {
                                f = new ReportFields
                                {                                    
                                    FirstName = VisitContext.PatientFirstName,
                                    LastName = VisitContext.PatientLastName,
                                    BirthDate = VisitContext.PatientBirthDate.ToString("d"),
                                    Info = VisitContext.PatientLastName + ", " + VisitContext.PatientFirstName,
                                    Maiden = VisitContext.PatientMaidenName,
                                    Street = VisitContext.PatientAddress,
                                    City = VisitContext.PatientCity,
                                    Province = VisitContext.PatientProvince,
                                    Country = VisitContext.PatientCountry,
                                    Zip = VisitContext.PatientZipCode,
                                    TelephoneHome = VisitContext.PatientTelephoneHome,
                                    TelephoneWork = VisitContext.PatientTelephoneWork,
                                    Sex = VisitContext.PatientSexMale,
                                    Height = (int)VisitContext.PatientHeight,
                                    Weight = (int)VisitContext.PatientWeight,
                                    InsuranceNumber = VisitContext.PatientInsuranceNumber,
                                    InsuranceCompany = VisitContext.PatientInsuranceCompany,
                                    Doctor = VisitContext.PatientDoctorTechnician,
                                    Hospital = VisitContext.HospitalDepartment,
                                    Marker = VisitContext.PatientMarker,
                                    ID1 = VisitContext.PatientCode1,
                                    ID2 = VisitContext.PatientCode2,
                                    ExamCode = examContext?.ExamCode,
                                    ExamDoctor = primaryExamContext?.ExamDoctor,
                                    ExamTechnician = primaryExamContext?.ExamTechnician,
                                    ExamRequiring = primaryExamContext?.ExamRequiring,
                                    ExamComment = primaryExamContext?.ExamComment,
                                    ExamHospital = primaryExamContext?.ExamHospital,
                                    ExamRecordingDate = primaryExamContext?.ExamFileDate.ToString(),
                                    PatientComment = VisitContext.PatientComment,
                                    ExamMarker = examContext?.ExamMarker
                                };
                            }
                            break;                            
                    }
                    break;
                case ReportOperation.COMPOSITION:
                    // Composition has no patient, so text fields show ?? placeholders, Sex is true
                    // and height and weight are 0; Province is left at its default.
                    f = new ReportFields
                    {
                        FirstName = "??", 
                        LastName = "??",
                        BirthDate = "??",
                        Info = "??",
                        Maiden = "??",
                        Street = "??",
                        City = "??",
                        Country = "??",
                        Zip = "??",
                        TelephoneHome = "??",
                        TelephoneWork = "??",
                        Sex = true,
                        Height = 0,
                        Weight = 0,
                        InsuranceNumber = "??",
                        InsuranceCompany = "??",
                        Doctor = "??",
                        Hospital = "??",
                        Marker = "??",
                        ID1 = "??",
                        ID2 = "??",
                        ExamCode = "??",
                        ExamDoctor = "??",
                        ExamTechnician = "??",
                        ExamHospital = "??",
                        ExamComment = "??",
                        ExamRecordingDate = "??",
                        PatientComment = "??",
                        ExamMarker = "??"
                    };
                    break;
                // Any other operation gets an empty ReportFields.
                default:
                    f = new ReportFields();
                    break;
            }

            return f;
        }

        public List<ReportModelElement> GetReportModels()
        {
            return this.reportModels;
        }

        /// <summary>
        /// Reads the model context built by CreateReportContextForModels; before that call it logs
        /// an error and returns null.
        /// </summary>
        public ReportModelElement GetSelectedModel()
        {
            if (this.reportModelContext != null)
            {
                return this.reportModelContext.SelectedModel;
            }
            log.ErrorFormat("reportService->GetReports: null reportContext");
            return null;
        }

        public List<ReportBlockElement> GetReportBlocks()
        {
            return this.reportBlocks;
        }

        public String GetStorageName()
        {
            return this.storageName;
        }

        public Guid GetResourceID()
        {
            return VisitContext.ResourceId;
        }

        /// <summary>
        /// Both this id and the date below come from the first exam file, so the visit needs at
        /// least one.
        /// </summary>
        public int GetFileID()
        {
            return VisitContext.ExamFiles.FirstOrDefault().ExamReportFileId;
        }

        public DateTime? GetDateFile()
        {
            return VisitContext.ExamFiles.FirstOrDefault().ExamFileDate;
        }

        public String GetExamDoctorLastName()
        {
            return String.Empty;
        }

        public String GetExamDoctorFirstName()
        {
            return String.Empty;
        }

        public Boolean ChangeFileTypeToPdf()
        {
            return false;
        }

        /// <summary>
        /// Looks up prefixName + "_Plugin" under a fixed key in the current user's registry. If the
        /// key or the value is missing, the name falls back to prefixName + "StandardPlugin", e.g.
        /// Report gives ReportStandardPlugin.
        /// </summary>
        public String GetPluginName(String prefixName)
        {
            String path = "";

            String prefix = "Software\\VB and VBA Program Settings\\Brain Quick - System 98\\GEN_Settings\\";

            Microsoft.Win32.RegistryKey Rkey;
                
            Rkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(prefix);

            if (Rkey != null && Rkey.GetValue(prefixName + "_Plugin") != null)
                path = Rkey.GetValue(prefixName + "_Plugin").ToString();
            else
            {
                path = prefixName + "StandardPlugin";
            }

            return path;
        }

        /// <summary>
        /// GetPathRoot keeps the \\server\share part of a UNC path, so only such paths start with
        /// two backslashes. A drive path such as C:\x has root C:\ and a relative path has an empty
        /// root; both give false.
        /// </summary>
        public bool IsUncPath(string path)
        {
            if (Path.GetPathRoot(path).StartsWith(@"\\"))
                return true;
            return false;
        }

        /// <summary>
        /// Reads database name, server, user and password from the same registry key as
        /// GetPluginName and builds a SQLOLEDB connection string. It returns an empty string when
        /// the key or any of the four values is missing.
        /// </summary>
        public String GetHL7DatabaseConnectionString()
        {
            String _connectStr = "";

            String prefix = "Software\\VB and VBA Program Settings\\Brain Quick - System 98\\GEN_Settings\\";

            Microsoft.Win32.RegistryKey Rkey;
                
            Rkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(prefix);

            if (Rkey == null)
                return "";
                        
            Object _DBName = Rkey.GetValue("Gen_DBInterface_SQLDBName");
            Object _ServName = Rkey.GetValue("Gen_DBInterface_SQLServerName");
            Object _User = Rkey.GetValue("Gen_DBInterface_SQLUserID");
            Object _PassWord = Rkey.GetValue("Gen_DBInterface_SQLPsw");

            if (_DBName == null || _ServName == null || _User == null || _PassWord == null)
                return "";

            // An empty user and password select Windows integrated security. Otherwise both are
            // wrapped in double quotes with embedded quotes doubled, e.g. a"b becomes "a""b".
            if (_User.ToString() == "" && _PassWord.ToString() == "")
                _connectStr = @"Provider=SQLOLEDB;Integrated Security=SSPI;Persist Security Info=False;Initial Catalog=" + _DBName.ToString() + @";Data Source=" + _ServName.ToString();
            else
                _connectStr = @"Provider=SQLOLEDB;Initial Catalog=" + _DBName.ToString() + @";Data Source=" + _ServName.ToString() + @";User ID=""" + _User.ToString().Replace("\"", "\"\"") + @""";Password=""" + _PassWord.ToString().Replace("\"", "\"\"") + @"""";

            return _connectStr;
        }

        public String GetResourceConnectionString()
        {
            return string.Empty;
        }

        /// <summary>
        /// File.Move throws when the destination exists, so any file already there is deleted
        /// first.
        /// </summary>
        private static void MoveWithReplace(string sourceFileName, string destFileName)
        {
            if (File.Exists(destFileName))
                File.Delete(destFileName);

            File.Move(sourceFileName, destFileName); 
        }

        /// <summary>
        /// Points the lock at a .lock file beside the report with the report's base name, e.g.
        /// D:\r\exam.odt gives D:\r\exam.lock, and moves an existing old lock file there. A null
        /// lock is ignored.
        /// </summary>
        public void AdjustReportLock(IFileLock fileLock, String fullPath)
        {
            if (fileLock != null)
            {                
                String oldName = fileLock.LockFilePath;
                fileLock.LockFilePath = Path.Combine(Path.GetDirectoryName(fullPath), 
                    Path.GetFileNameWithoutExtension(fullPath)) + ".lock";                
                // Ignoring case keeps a lock whose path differs only in letter case from being
                // moved onto itself.
                if (File.Exists(oldName) && !string.Equals(oldName, fileLock.LockFilePath, StringComparison.OrdinalIgnoreCase))
                {                    
                    ReportService.MoveWithReplace(oldName, Path.Combine(Path.GetDirectoryName(fullPath),
                    Path.GetFileNameWithoutExtension(fullPath)) + ".lock");

                }
            }
        }

        /// <summary>
        /// Works like CreateNewReport but with the Anamnesis type, so NotifyNewFileCreated later
        /// raises CreatedNewAnamnesis.
        /// </summary>
        public bool CreateNewAnamnesis(string pathSettings, string destinationPath, VisitContext visitContext)
        {
            log.DebugFormat("reportService->CreateNewReport: {0}", visitContext);

            this.VisitContext = visitContext;
            this.ReportTypeId = ExamFileTypeIdDto.Anamnesis;

            reportType = ReportType.Anamnesis;

            CreateReportContextForNew(pathSettings, destinationPath, reportType);

            return true;
        }
    }
}
