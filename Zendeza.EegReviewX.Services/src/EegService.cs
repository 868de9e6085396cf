/*
 * Builds and owns everything one open visit needs, around a single MultiExamEegUnitOfWork. The
 * constructor creates that unit of work first and re-raises its five file events with this object
 * as sender. It then hands the unit of work to the shared services, together with the external
 * montage and source-matrix units of work read from files in the settings folder. Each window gets
 * its own MontageService and TraceDataService pair, created on request and keyed by window id. The
 * session file is started lazily by the first UpdateSession. Dispose releases the session and then
 * the unit of work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.EegReviewX.Services.Session;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Dto;

namespace Zendeza.EegReviewX.Services
{
    /// <summary>
    /// The services of one open visit (one or more EEG files reviewed together): the multi-exam unit of work,
    /// the shared services, one MontageService and TraceDataService per window, and the review session kept
    /// next to the EEG file. The system montages, source matrices and analyser setup are read from the user's
    /// settings folder.
    /// </summary>
    public sealed class EegService : IDisposable
    {
        /// <summary>
        /// File names joined to the settingsFolder passed to the constructor.
        /// </summary>
        public const string SystemMontagesFileName = "systemMontages.xml";
        public const string SystemMatrixesFileName = "systemMatrixes.xml";
        public const string AnalyserSetupFileName = "analyserSetup.prg";

        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;
        private readonly ExternalMontageUnitOfWork externalMontageUnitOfWork;
        private readonly ExternalSrcMatrixUnitOfWork externalSrcMatrixUnitOfWork;
        private readonly string montagePath;
        /// <summary>
        /// Kept only to pass to each MontageService created per window.
        /// </summary>
        private readonly BrainQuickType brainQuickType;
        /// <summary>
        /// Keyed by window id, and filled only by CreateMontageAndTraceDataService.
        /// </summary>
        private readonly Dictionary<int, MontageService> montageServices = new Dictionary<int, MontageService>();
        private readonly Dictionary<int, TraceDataService> traceDataServices = new Dictionary<int, TraceDataService>();
        private SessionService sessionService;

        public EegService(int id, VisitContext visitContext, FileOpenMode fileOpenMode, string settingsFolder,
            BrainQuickType brainQuickType)
        {
            Id = id;
            VisitContext = visitContext;
            this.brainQuickType = brainQuickType;
            // Kept because the external montage unit of work and every MontageService take this
            // same path.
            montagePath = Path.Combine(settingsFolder, SystemMontagesFileName);

            // Created before everything below, because every service takes it.
            multiExamUnitOfWork = new MultiExamEegUnitOfWork(visitContext, fileOpenMode, id);
            // The lambdas drop the unit of work's sender and re-raise with this EegService, so
            // subscribers see the visit object.
            multiExamUnitOfWork.EegFileChanged += (s, e) => EegFileChanged?.Invoke(this, e);
            multiExamUnitOfWork.EventFileChanged += (s, e) => EventFileChanged?.Invoke(this, e);
            multiExamUnitOfWork.ArchiveChanged += (s, e) => ArchiveChanged?.Invoke(this, e);
            multiExamUnitOfWork.NewFileCreated += (s, e) => NewFileCreated?.Invoke(this, e);
            multiExamUnitOfWork.NewExamCreated += (s, e) => NewExamCreated?.Invoke(this, e);

            // Each external unit of work is one shared instance. The source-matrix one also goes
            // to SrcMatrixService, AnalyserService and every TraceDataService.
            externalMontageUnitOfWork = new ExternalMontageUnitOfWork(montagePath);
            externalSrcMatrixUnitOfWork = new ExternalSrcMatrixUnitOfWork(Path.Combine(settingsFolder, SystemMatrixesFileName));

            EventService = new EventService(multiExamUnitOfWork, externalMontageUnitOfWork);
            SectionService = new SectionService(multiExamUnitOfWork);
            VideoService = new VideoService(multiExamUnitOfWork);
            ConnectService = new ConnectService(multiExamUnitOfWork);
            BrainImageService = new BrainImageService(multiExamUnitOfWork);
            SrcMatrixService = new SrcMatrixService(multiExamUnitOfWork, externalSrcMatrixUnitOfWork);
            AnalyserService = new AnalyserService(multiExamUnitOfWork,
                new AnalyserSettingsUnitOfWork(Path.Combine(settingsFolder, AnalyserSetupFileName)), externalSrcMatrixUnitOfWork);
            // Receives this EegService itself rather than the unit of work, and is built after all
            // the other service properties are set.
            HfoService = new HfoService(this);
        }

        public event EventHandler EegFileChanged;
        public event EventHandler EventFileChanged;
        public event EventHandler ArchiveChanged;
        public event EventHandler<NewFileCreatedEventArgs> NewFileCreated;
        public event EventHandler<NewExamCreatedEventArgs> NewExamCreated;
        public event SessionsChangedEventHandler SessionsChanged;

        public int Id { get; private set; }

        public VisitContext VisitContext { get; private set; }

        /// <summary>
        /// Builds a new list on each read, in ExamFiles order. UpdateSession relies on its first
        /// entry.
        /// </summary>
        public List<string> EegFilePaths => VisitContext.ExamFiles.Select(e => e.PathFileEeg).ToList();

        public EventService EventService { get; private set; }
        public SectionService SectionService { get; private set; }
        public VideoService VideoService { get; private set; }
        public ConnectService ConnectService { get; private set; }
        public BrainImageService BrainImageService { get; private set; }
        public SrcMatrixService SrcMatrixService { get; private set; }
        public AnalyserService AnalyserService { get; private set; }
        public HfoService HfoService { get; private set; }

        /// <summary>
        /// Background work started on this visit (exports), awaited or dropped by the windows.
        /// </summary>
        public List<Task> RunningTasks { get; } = new List<Task>();

        /// <summary>
        /// The review sessions of other users on the same EEG file.
        /// </summary>
        public List<SessionFile> Sessions => sessionService?.Sessions ?? new List<SessionFile>();

        public MultiExamInfoTrace GetMultiExamInfoTrace()
        {
            return multiExamUnitOfWork.MultiExamInfoTrace;
        }

        public void CreateMontageAndTraceDataService(int windowId)
        {
            var montageService = new MontageService(multiExamUnitOfWork, externalMontageUnitOfWork, montagePath, brainQuickType);
            // Indexer assignment replaces the services of a reused window id instead of throwing,
            // as Dictionary.Add would.
            montageServices[windowId] = montageService;
            // Each trace data service is bound to the montage service created for the same window.
            traceDataServices[windowId] = new TraceDataService(multiExamUnitOfWork, montageService, externalSrcMatrixUnitOfWork);
        }

        public MontageService GetMontageService(int windowId)
        {
            // Returns null for a window that never called CreateMontageAndTraceDataService.
            return montageServices.TryGetValue(windowId, out MontageService service) ? service : null;
        }

        public TraceDataService GetTraceDataService(int windowId)
        {
            return traceDataServices.TryGetValue(windowId, out TraceDataService service) ? service : null;
        }

        /// <summary>
        /// The recording sections with the times they have inside their own EEG file.
        /// </summary>
        public List<EegSectionInfo> GetEegSectionInfoList()
        {
            var result = new List<EegSectionInfo>();
            foreach (var exam in multiExamUnitOfWork.ExamContextsByDateTime)
            {
                // Keeps only the sections lying wholly between the exam's start (Item2) and end
                // (Item3). A section crossing either bound is dropped.
                var sections = SectionService.GetAllSections().Where(s => s.StartTime >= exam.Item2 && s.EndTime <= exam.Item3).ToList();
                // Earliest relative start among those sections. With no sections, DefaultIfEmpty
                // avoids the exception from Min, and the loop below does not run. Example: exam
                // start 09:00 with relative starts 10 s and 310 s gives FileBegin 09:00 and 09:05.
                var fileStart = sections.Select(s => s.StartTimeRelative).DefaultIfEmpty().Min();
                foreach (var section in sections)
                {
                    result.Add(new EegSectionInfo
                    {
                        Begin = section.StartTime,
                        FileBegin = exam.Item2 + (section.StartTimeRelative - fileStart),
                        Duration = section.Duration,
                        Source = new Uri(Path.GetFullPath(exam.Item1.PathFileEeg))
                    });
                }
            }
            // The final order comes from EegSectionInfo's own comparison, not from the order of
            // the exams above.
            result.Sort();
            return result;
        }

        /// <summary>
        /// Writes this user's review position to the session file next to the first EEG file, starting the
        /// session (and the watch on other users' sessions) the first time.
        /// </summary>
        public void UpdateSession(string username, DateTime pageBegin, TimeSpan pageLength, string firstName, string lastName)
        {
            if (sessionService == null)
            {
                // The session file lives next to the first EEG file. First throws when the visit
                // has no exam files.
                sessionService = new SessionService(new FileInfo(EegFilePaths.First()), Id);
                // Subscribed only here, so the handler is attached once per session service.
                sessionService.OnSessionsChanged += (s, e) => SessionsChanged?.Invoke(this, e);
                sessionService.Content = new SessionContent();
            }
            sessionService.Content.FirstName = firstName;
            sessionService.Content.LastName = lastName;
            sessionService.Content.PagePosition = pageBegin;
            sessionService.Content.PageLength = pageLength;
            // Begin starts the session when it is not active. Later calls only rewrite the content
            // through Update.
            if (!sessionService.Active)
            {
                sessionService.Begin(username);
                if (!sessionService.Monitoring)
                {
                    sessionService.Monitoring = true;
                }
            }
            else
            {
                sessionService.Update();
            }
        }

        /// <summary>
        /// Adds the EEG file made by the data average to the archive as a new exam of the patient.
        /// </summary>
        public void OnCreatedDataAverage(string filePath, string title)
        {
            // Delegates to the unit of work, which adds the file as a new exam of the patient.
            multiExamUnitOfWork.CreateDataAverageExam(filePath, title);
        }

        public void Dispose()
        {
            sessionService?.Dispose();
            // Cleared so that Sessions returns an empty list after disposal.
            sessionService = null;
            // Disposed last, after the session that was created from its exam file paths.
            multiExamUnitOfWork.Dispose();
        }
    }
}
