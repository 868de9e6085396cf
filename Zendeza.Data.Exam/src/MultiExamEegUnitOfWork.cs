/*
 * Opens all the exams of one visit together. It builds an EEG context over every exam's trace and
 * video files, an event context and an analyser context over per-exam sidecar files, and
 * optionally a source-matrix context, then hands out lazily built repositories over them. The EEG
 * context is built first because each event and analysis file entry takes its recording begin and
 * end from the data context at the same index as its exam. An exam with no event or analysis path
 * gets a random temporary name beside its EEG file; when the context reports that file created, a
 * handler registers it through Connector, swaps the path into the context and raises
 * ArchiveChanged. Commit saves and Dispose releases whichever contexts were opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Logging;
using Zendeza.ArchiveHelper;
using Zendeza.Data.Analyser.Data;
using Zendeza.Data.Analyser.Repositories;
using Zendeza.Data.Common;
using Zendeza.Data.Eeg;
using Zendeza.Data.Eeg.Repositories;
using Zendeza.Data.Event;
using Zendeza.Data.Event.Repositories;
using Zendeza.Data.SrcDerivation;
using Zendeza.Data.SrcDerivation.Repositories;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Repositories;
using Zendeza.Domain.Types;
using Zendeza.Framework.BqCommunication.EventArguments;

namespace Zendeza.Data.Exam {

    public sealed class MultiExamEegUnitOfWork {
        /// <summary>
        /// Holds one data context per exam; every loop here pairs EegDataContexts[i] with
        /// VisitContext.ExamFiles[i], so both lists must keep the same order and EegDataContexts
        /// must have at least as many entries.
        /// </summary>
        public readonly MultiEegContext multiEegContext;

        private IMultiEventContext multiEventContext;
        private IMultiAnalyserContext multiAnalyserContext;
        /// <summary>
        /// Stays null when no matrix path is given to the constructor; ExternalSrcMatrixRepository
        /// is then built on null.
        /// </summary>
        private IMatrixContext matrixContext;

        /// <summary>
        /// Replaced by a new instance whenever the EEG context reports a file change, so a caller
        /// that kept the old reference will not see later values.
        /// </summary>
        public MultiExamInfoTrace MultiExamInfoTrace { get; private set; }
        public VisitContext VisitContext { get; private set; }

        /// <summary>
        /// Each entry is exam, recording begin, recording end, taken from the matching data
        /// context; it is filled once in the constructor and is not refreshed on later file
        /// changes.
        /// </summary>
        public List<Tuple<ExamContext, DateTime, DateTime>> ExamContextsByDateTime { get; private set; }

        private ConnectRepository connectRepository;
        private BrainImageRepository brainImageRepository;
        private SectionRepository sectionRepository;
        private InternalEventRepository internalEventRepository;
        private VideoRepository videoRepository;
        private AsRecordedMontageRepository asRecordedMontageRepository;
        private ArchivedMontageRepository archivedMontageRepository;
        private AllRecordedElectrodesMontageRepository allRecordedElectrodesMontageRepository;
        private RawDataRepository rawDataRepository;

        private ExternalEventRepository externalEventRepository;
        private ExternalEventMarkerDefinitionRepository externalEventMarkerDefinitionRepository;
        private ExternalEventSubCategoryDefinitionRepository externalEventSubCategoryDefinitionRepository;
        private ExternalEventCategoryDefinitionRepository externalEventCategoryDefinitionRepository;

        private AnalyserExamInfoRepository analyserExamInfoRepository;
        private ArchivedAnalyserProtocolRepository archivedAnalyserProtocolRepository;
        private AnalyserDataRepository analyserDataRepository;

        private ExternalSrcMatrixRepository externalSrcMatrixRepository;

        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// The id is passed straight to MultiEegContext. If that context cannot be built, the
        /// exception leaves the constructor, because only the later steps are wrapped in try/catch.
        /// </summary>
        public MultiExamEegUnitOfWork(VisitContext visitContext, FileOpenMode globalOpenMode, int id = 0, string externalSrcMatrixFullPath = null) {
            this.VisitContext = visitContext;
            this.matrixContext = externalSrcMatrixFullPath == null ? null : ExternalSrcMatrixContextFactory.GetExternalSrcMatrixContext(externalSrcMatrixFullPath);
            // Video paths from all exams are flattened into one list in exam order, so
            // MultiEegContext receives no per-exam grouping of videos.
            var multiExamPathFileVideo = new List<string>();
            foreach (var exam in visitContext.ExamFiles) {
                multiExamPathFileVideo.AddRange(exam.ListPathFileVideo);
            }

            this.multiEegContext = new MultiEegContext(VisitContext.ExamFiles.Select(e => e.PathFileEeg).ToList(), multiExamPathFileVideo, globalOpenMode, id);
            // Subscribed before the summary is filled, so a file change raised later rebuilds
            // MultiExamInfoTrace through MultiEegContext_FileChanged.
            this.multiEegContext.FileChanged += this.MultiEegContext_FileChanged;
            // The visit mirrors the EEG context's read-only state, so callers of the visit see the
            // same mode the trace files were opened in.
            visitContext.IsReadOnly = this.multiEegContext.IsReadOnly;

            this.ExamContextsByDateTime = new List<Tuple<ExamContext, DateTime, DateTime>>();
            for (var i = 0; i < visitContext.ExamFiles.Count; ++i) {
                var dataContext = this.multiEegContext.EegDataContexts[i];
                this.ExamContextsByDateTime.Add(new Tuple<ExamContext, DateTime, DateTime>(visitContext.ExamFiles[i], dataContext.RecordingBegin, dataContext.RecordingEnd));
            }

            try {
                // Each tuple is path, isTemporary, recording begin, recording end. For example,
                // with two exams where only the second lacks an event file, the list holds (its
                // existing path, false, ...) and (its folder\ext_<random>.evt, true, ...).
                var filePath = new List<Tuple<string, bool, DateTime, DateTime>>();
                for (var i = 0; i < visitContext.ExamFiles.Count; ++i) {
                    var dataContext = this.multiEegContext.EegDataContexts[i];
                    // A null path means the exam has no event file yet. The temporary name is
                    // written back into the exam so that eventContext_FileCreated can later find
                    // the exam by that path.
                    var isTemporaryFile = (visitContext.ExamFiles[i].PathFileEvents == null) ? true : false;
                    if (isTemporaryFile) {
                        visitContext.ExamFiles[i].PathFileEvents = GetTemporaryEventFileName(dataContext.FilePath);
                    }
                    filePath.Add(new Tuple<string, bool, DateTime, DateTime>(visitContext.ExamFiles[i].PathFileEvents, isTemporaryFile, dataContext.RecordingBegin, dataContext.RecordingEnd));
                }
                this.multiEventContext = new MultiEventContext(filePath, globalOpenMode);
                this.multiEventContext.FileCreated += eventContext_FileCreated; ;
                this.multiEventContext.FileChanged += eventContext_FileChanged; ;
            }
            catch (Exception e) {
                // On failure multiEventContext stays null, but the temporary paths already written
                // into the exams remain, and every external event repository is later built on
                // null.
                log.Error("Unable to open the event context", e);
            }

            try {
                // Same scheme as the event files, applied to analysis files with an .fft temporary
                // name.
                var filePath = new List<Tuple<string, bool, DateTime, DateTime>>();
                for (var i = 0; i < visitContext.ExamFiles.Count; ++i) {
                    var dataContext = this.multiEegContext.EegDataContexts[i];
                    var isTemporaryFile = (visitContext.ExamFiles[i].PathFileAnalysis == null) ? true : false;
                    if (isTemporaryFile) {
                        visitContext.ExamFiles[i].PathFileAnalysis = GetTemporaryAnalysisFileName(dataContext.FilePath);
                    }
                    filePath.Add(new Tuple<string, bool, DateTime, DateTime>(visitContext.ExamFiles[i].PathFileAnalysis, isTemporaryFile, dataContext.RecordingBegin, dataContext.RecordingEnd));
                }
                this.multiAnalyserContext = new MultiAnalyserContext(filePath, globalOpenMode);
                // Only creation is observed for analysis files; no change handler is attached,
                // unlike the event context.
                this.multiAnalyserContext.FileCreated += analyserDataContext_FileCreated; ;
            }
            catch (Exception e) {
                log.Error("Unable to open the analyser context", e);
            }

            try {
                // Sections.First/Last and ActiveElectrodes.First throw when the sequence is empty;
                // the catch below then logs the error and keeps a partly filled summary.
                this.MultiExamInfoTrace = new MultiExamInfoTrace();
                this.MultiExamInfoTrace.EegFileType = this.multiEegContext.EegFileType;
                this.MultiExamInfoTrace.RecordingDate = this.multiEegContext.RecordingDate;
                this.MultiExamInfoTrace.RecordingBegin = this.multiEegContext.Sections.First().StartTime;
                this.MultiExamInfoTrace.RecordingEnd = this.multiEegContext.Sections.Last().EndTime;
                this.MultiExamInfoTrace.StartRecordingDate = this.MultiExamInfoTrace.RecordingBegin;
                this.MultiExamInfoTrace.EndRecordingDate = this.MultiExamInfoTrace.RecordingEnd;
                // The total duration counts the gaps between sections. For example, sections
                // 10:00–10:30 and 11:00–11:20 give 1 h 20 min here, while RecordingActualDuration
                // comes from the context itself.
                this.MultiExamInfoTrace.RecordingTotalDuration = this.multiEegContext.Sections.Last().EndTime - this.multiEegContext.Sections.First().StartTime;
                this.MultiExamInfoTrace.RecordingActualDuration = this.multiEegContext.ActualDuration;
                this.MultiExamInfoTrace.NumberOfSections = this.multiEegContext.Sections.Count;
                this.MultiExamInfoTrace.IsReadOnly = this.multiEegContext.IsReadOnly;
                this.MultiExamInfoTrace.NumberOfActiveElectrodes = this.multiEegContext.Connect.ActiveElectrodes.Count;
                // Sampling frequency and resolution are taken from the first active electrode
                // only; other electrodes may differ.
                var firstActiveElectrode = this.multiEegContext.Connect.ActiveElectrodes.First();
                this.MultiExamInfoTrace.MainSamplingFrequency = firstActiveElectrode.SampleFrequency;
                this.MultiExamInfoTrace.ResolutionBits = firstActiveElectrode.GetResolutionBits();
                this.MultiExamInfoTrace.AcquisitionDevice = this.multiEegContext.EegInfo.Headbox.Description;
                this.MultiExamInfoTrace.ImpedanceChecks = this.multiEegContext.ImpedanceChecks;
                // Pairs each trace file path with the name of the machine holding its lock.
                this.MultiExamInfoTrace.TraceFileInfoList = this.multiEegContext.EegDataContexts.Select(q => new Tuple<string, string>(q.FilePath, q.LockingCpuName)).ToList();
            }
            catch (Exception e) {
                log.Error("Unable to fill the exam trace info", e);
                // Ensures TraceFileInfoList exists even after a failure, because the file-created
                // handlers and Update methods call Add on it.
                if (this.MultiExamInfoTrace != null && this.MultiExamInfoTrace.TraceFileInfoList == null) {
                    this.MultiExamInfoTrace.TraceFileInfoList = this.multiEegContext.EegDataContexts.Select(q => new Tuple<string, string>(q.FilePath, q.LockingCpuName)).ToList();
                }
            }
        }

        /// <summary>
        /// Runs when the event context reports a change. It gives a fresh temporary name to any
        /// exam whose event path has become null, then resyncs each event context's start and end
        /// dates from the data context at the same index before raising EventFileChanged.
        /// </summary>
        private void eventContext_FileChanged(object sender, EventArgs e) {

            for (var i = 0; i < this.VisitContext.ExamFiles.Count; ++i) {
                var dataContext = this.multiEegContext.EegDataContexts[i];
                if (this.VisitContext.ExamFiles[i].PathFileEvents == null) {
                    this.VisitContext.ExamFiles[i].PathFileEvents = GetTemporaryEventFileName(dataContext.FilePath);
                }
                this.multiEventContext.Contexts[i].StartDate = dataContext.RecordingBegin;
                this.multiEventContext.Contexts[i].EndDate = dataContext.RecordingEnd;
            }

            this.EventFileChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Rebuilds the summary as the constructor does, but without a try/catch, so an empty
        /// section list or no active electrodes throws into the caller that raised FileChanged. The
        /// new TraceFileInfoList holds only the EEG file paths, so entries added earlier for event
        /// or analysis files are not carried over.
        /// </summary>
        private void MultiEegContext_FileChanged(object sender, EventArgs e)
        {
            this.MultiExamInfoTrace = new MultiExamInfoTrace();
            this.MultiExamInfoTrace.TraceFileInfoList = this.multiEegContext.EegDataContexts.Select(q => new Tuple<string, string>(q.FilePath, q.LockingCpuName)).ToList();
            this.MultiExamInfoTrace.EegFileType = this.multiEegContext.EegFileType;
            this.MultiExamInfoTrace.RecordingDate = this.multiEegContext.RecordingDate;
            this.MultiExamInfoTrace.RecordingBegin = this.multiEegContext.Sections.First().StartTime;
            this.MultiExamInfoTrace.RecordingEnd = this.multiEegContext.Sections.Last().EndTime;
            this.MultiExamInfoTrace.StartRecordingDate = this.MultiExamInfoTrace.RecordingBegin;
            this.MultiExamInfoTrace.EndRecordingDate = this.MultiExamInfoTrace.RecordingEnd;
            this.MultiExamInfoTrace.RecordingTotalDuration = this.multiEegContext.Sections.Last().EndTime - this.multiEegContext.Sections.First().StartTime;
            this.MultiExamInfoTrace.RecordingActualDuration = this.multiEegContext.ActualDuration;
            this.MultiExamInfoTrace.NumberOfSections = this.multiEegContext.Sections.Count;
            this.MultiExamInfoTrace.IsReadOnly = this.multiEegContext.IsReadOnly;
            this.MultiExamInfoTrace.NumberOfActiveElectrodes = this.multiEegContext.Connect.ActiveElectrodes.Count;
            var firstActiveElectrode = this.multiEegContext.Connect.ActiveElectrodes.First();
            this.MultiExamInfoTrace.MainSamplingFrequency = firstActiveElectrode.SampleFrequency;
            this.MultiExamInfoTrace.ResolutionBits = firstActiveElectrode.GetResolutionBits();
            this.MultiExamInfoTrace.AcquisitionDevice = this.multiEegContext.EegInfo.Headbox.Description;
            this.MultiExamInfoTrace.ImpedanceChecks = this.multiEegContext.ImpedanceChecks;
            this.EegFileChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Builds a name in the EEG file's folder: "ext_" plus the stem of Path.GetRandomFileName
        /// plus ".fft". For example, C:\data\exam1.eeg gives C:\data\ext_&lt;random&gt;.fft.
        /// Collisions are not checked.
        /// </summary>
        private string GetTemporaryAnalysisFileName(string pathFileEeg) {
            return Path.Combine(Path.GetDirectoryName(pathFileEeg), "ext_" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".fft");
        }

        /// <summary>
        /// Same as the analysis name, with an ".evt" extension.
        /// </summary>
        private string GetTemporaryEventFileName(string pathFileEeg) {
            return Path.Combine(Path.GetDirectoryName(pathFileEeg), "ext_" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".evt");
        }

        public bool IsHeader4File()
        {
            if (this.multiEegContext.EegFileType == EegFileType.Header4)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For callers that already hold the final path. It does the same path swap as
        /// eventContext_FileCreated but does not call Connector or raise ArchiveChanged.
        /// </summary>
        public void UpdateEventContext(ExamContext exam, string finalPath, string tempPath) {
            exam.PathFileEvents = finalPath;
            this.multiEventContext.UpdateFilePath(tempPath, finalPath);
            this.MultiExamInfoTrace.TraceFileInfoList.Add(new Tuple<string, string>(finalPath, null));
        }

        /// <summary>
        /// The exam is found by a case-insensitive match of its event path against the temporary
        /// path; with no match the call does nothing. Unlike the analyser handler, it does not
        /// check ResourceId before calling Connector.
        /// </summary>
        private void eventContext_FileCreated(object sender, string tempPath) {
            // Find returns the first match only, so two exams sharing one temporary path would
            // both resolve to the first.
            var exam = this.VisitContext.ExamFiles.Find(e => string.Equals(e.PathFileEvents, tempPath, StringComparison.CurrentCultureIgnoreCase));
            if (exam != null) {
                // Connector returns the archived location; the context and the exam are then
                // pointed at it so that later saves go there.
                var finalPath = Connector.CreateEventsFile(VisitContext.ResourceId, exam.ExamId, tempPath);
                exam.PathFileEvents = finalPath;
                this.multiEventContext.UpdateFilePath(tempPath, finalPath);
                this.MultiExamInfoTrace.TraceFileInfoList.Add(new Tuple<string, string>(finalPath, null));
                this.ArchiveChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Analysis-file counterpart of UpdateEventContext; it also raises no ArchiveChanged.
        /// </summary>
        public void UpdateAnalyzerContext(ExamContext exam, string finalPath, string tempPath) {
            exam.PathFileAnalysis = finalPath;
            this.multiAnalyserContext.UpdateFilePath(tempPath, finalPath);
            this.MultiExamInfoTrace.TraceFileInfoList.Add(new Tuple<string, string>(finalPath, null));
        }

        private void analyserDataContext_FileCreated(object sender, string tempPath) {
            // Matched the same way as event files, on PathFileAnalysis.
            var exam = this.VisitContext.ExamFiles.Find(e => string.Equals(e.PathFileAnalysis, tempPath, StringComparison.CurrentCultureIgnoreCase));
            // a visit that no archive resource holds (the viewer's, opened from its files) keeps the file where it was written
            if (exam != null && this.VisitContext.ResourceId != Guid.Empty) {
                // The archived path replaces the temporary one in the exam, in the context and in
                // the trace file list, in that order, before listeners are told the archive
                // changed.
                var finalPath = Connector.CreateFftFile(VisitContext.ResourceId, exam.ExamId, tempPath);
                exam.PathFileAnalysis = finalPath;
                this.multiAnalyserContext.UpdateFilePath(tempPath, finalPath);
                this.MultiExamInfoTrace.TraceFileInfoList.Add(new Tuple<string, string>(finalPath, null));
                this.ArchiveChanged?.Invoke(this, null);
            }
        }
        #region Eeg Related
        /// <summary>
        /// Each repository getter builds its repository on first access and returns the same
        /// instance afterwards. The repository keeps the context reference it was given at that
        /// time.
        /// </summary>
        public ISingleRepository<Connect> ConnectRepository {
            get {
                if (this.connectRepository == null) {
                    this.connectRepository = new ConnectRepository(this.multiEegContext);
                }
                return this.connectRepository;
            }
        }

        public ISingleRepository<BrainImage> BrainImageRepository {
            get {
                if (this.brainImageRepository == null) {
                    this.brainImageRepository = new BrainImageRepository(this.multiEegContext);
                }
                return this.brainImageRepository;
            }
        }

        public IRepository<Section, long> SectionRepository {
            get {
                if (this.sectionRepository == null) {
                    this.sectionRepository = new SectionRepository(this.multiEegContext);
                }
                return this.sectionRepository;
            }
        }

        public IRepository<VideoInfo, long> VideoRepository {
            get {
                if (this.videoRepository == null) {
                    this.videoRepository = new VideoRepository(this.multiEegContext);
                }
                return this.videoRepository;
            }
        }

        /// <summary>
        /// Registers a new trace exam for the visit's patient from a temporary file, then raises
        /// ArchiveChanged with null arguments so listeners can reload the archive.
        /// </summary>
        public void CreateDataAverageExam(string tempFilePath, string comment) {
            Connector.CreateEegTraceExam(VisitContext.ResourceId, VisitContext.PatientId, tempFilePath, comment);
            this.ArchiveChanged?.Invoke(this, null);
        }

        public IRepository<Montage, Guid> ArchivedMontageRepository {
            get {
                if (this.archivedMontageRepository == null) {
                    this.archivedMontageRepository = new ArchivedMontageRepository(this.multiEegContext);
                }
                return this.archivedMontageRepository;
            }
        }

        public IRepository<Montage, Guid> AsRecordedMontageRepository {
            get {
                if (this.asRecordedMontageRepository == null) {
                    this.asRecordedMontageRepository = new AsRecordedMontageRepository(this.multiEegContext);
                }
                return this.asRecordedMontageRepository;
            }
        }

        public ISingleRepository<Montage> AllRecordedElectrodesMontageRepository {
            get {
                if (this.allRecordedElectrodesMontageRepository == null) {
                    this.allRecordedElectrodesMontageRepository = new AllRecordedElectrodesMontageRepository(this.multiEegContext);
                }
                return this.allRecordedElectrodesMontageRepository;
            }
        }

        public IRawDataRepository RawDataRepository {
            get {
                if (this.rawDataRepository == null) {
                    this.rawDataRepository = new RawDataRepository(this.multiEegContext);
                }
                return this.rawDataRepository;
            }
        }
        #endregion

        #region Event Related
        /// <summary>
        /// Built on the EEG context, whereas the external event repositories below use the event
        /// context.
        /// </summary>
        public IRepository<EventMarker, Guid> InternalEventRepository {
            get {
                if (this.internalEventRepository == null) {
                    this.internalEventRepository = new InternalEventRepository(this.multiEegContext);
                }
                return this.internalEventRepository;
            }
        }

        /// <summary>
        /// Receives null if the event context failed to open in the constructor.
        /// </summary>
        public IRepositoryEx<EventMarker, Guid> ExternalEventRepository {
            get {
                if (this.externalEventRepository == null) {
                    this.externalEventRepository = new ExternalEventRepository(this.multiEventContext);
                }
                return this.externalEventRepository;
            }
        }

        public IRepository<EventMarkerDefinition, Guid> ExternalEventMarkerDefinitionRepository {
            get {
                if (this.externalEventMarkerDefinitionRepository == null) {
                    this.externalEventMarkerDefinitionRepository = new ExternalEventMarkerDefinitionRepository(this.multiEventContext);
                }
                return this.externalEventMarkerDefinitionRepository;
            }
        }

        public IRepository<EventSubCategoryDefinition, Guid> ExternalEventSubCategoryDefinitionRepository {
            get {
                if (this.externalEventSubCategoryDefinitionRepository == null) {
                    this.externalEventSubCategoryDefinitionRepository = new ExternalEventSubCategoryDefinitionRepository(this.multiEventContext);
                }
                return this.externalEventSubCategoryDefinitionRepository;
            }
        }

        public IRepository<EventCategoryDefinition, Guid> ExternalEventCategoryDefinitionRepository {
            get {
                if (this.externalEventCategoryDefinitionRepository == null) {
                    this.externalEventCategoryDefinitionRepository = new ExternalEventCategoryDefinitionRepository(this.multiEventContext);
                }
                return this.externalEventCategoryDefinitionRepository;
            }
        }
        #endregion

        #region Analyser Related

        /// <summary>
        /// The analyser repositories share multiAnalyserContext, which is null if opening it
        /// failed.
        /// </summary>
        public ISingleRepository<AnalyserExamInfo> AnalyserExamInfoRepository {
            get {
                if (this.analyserExamInfoRepository == null) {
                    this.analyserExamInfoRepository = new AnalyserExamInfoRepository(this.multiAnalyserContext);
                }
                return this.analyserExamInfoRepository;
            }
        }

        public IRepository<AnalyserProtocol, Guid> ArchivedAnalyserProtocolRepository {
            get {
                if (this.archivedAnalyserProtocolRepository == null) {
                    this.archivedAnalyserProtocolRepository = new ArchivedAnalyserProtocolRepository(this.multiAnalyserContext);
                }
                return this.archivedAnalyserProtocolRepository;
            }
        }

        public IDataRepository<AnalyserTrendData> AnalyserDataRepository {
            get {
                if (this.analyserDataRepository == null) {
                    this.analyserDataRepository = new AnalyserDataRepository(this.multiAnalyserContext);
                }
                return this.analyserDataRepository;
            }
        }
        #endregion

        #region Matrix related
        /// <summary>
        /// Receives null when no matrix path was given to the constructor.
        /// </summary>
        public IRepository<SrcMatrix, Guid> ExternalSrcMatrixRepository {
            get {
                if (this.externalSrcMatrixRepository == null) {
                    this.externalSrcMatrixRepository = new ExternalSrcMatrixRepository(this.matrixContext);
                }
                return this.externalSrcMatrixRepository;
            }
        }
        #endregion

        /// <summary>
        /// Releases the EEG, event and analyser contexts in that order, skipping any that were
        /// never opened; repositories hold those contexts and should not be used afterwards.
        /// </summary>
        public void Dispose() {
            if (this.multiEegContext != null) {
                this.multiEegContext.Dispose();
            }
            if (this.multiEventContext != null) {
                ((IDisposable)multiEventContext).Dispose();
            }
            if (this.multiAnalyserContext != null) {
                ((IDisposable)this.multiAnalyserContext).Dispose();
            }
        }

        /// <summary>
        /// Saves the EEG, event and analyser contexts in that order with the same two flags; an
        /// exception from one save stops the saves after it.
        /// </summary>
        public void Commit() {
            if (this.multiEegContext != null) {
                this.multiEegContext.SaveChanges(false, false);
            }
            if (this.multiEventContext != null) {
                this.multiEventContext.SaveChanges(false, false);
            }
            if (this.multiAnalyserContext != null) {
                ((IDataContext)this.multiAnalyserContext).SaveChanges(false, false);
            }
        }

        /// <summary>
        /// Raised after MultiExamInfoTrace has been rebuilt for a changed EEG file.
        /// </summary>
        public event EventHandler EegFileChanged;
        /// <summary>
        /// Raised after the event contexts' dates have been resynced.
        /// </summary>
        public event EventHandler EventFileChanged;
        /// <summary>
        /// Raised with null arguments after a file or exam has been registered through Connector.
        /// </summary>
        public event EventHandler ArchiveChanged;
        public event EventHandler<NewFileCreatedEventArgs> NewFileCreated;
        public event EventHandler<NewExamCreatedEventArgs> NewExamCreated;
    }
}
