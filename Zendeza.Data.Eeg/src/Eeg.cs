/*
 * Opens one or more EEG recordings and presents them as one recording. EegDataContextFactory picks
 * a per-file context class from the path suffix or from the header type read from the file.
 * MultiEegContext builds one context per path and requires all of them to share one file type and
 * a matching Connect. It then builds managers that merge per-file data. Entity properties load
 * lazily from those managers and are cached. SaveChanges writes cached event markers, brain image,
 * archived montages and connect back through the managers, and a FileChanged from any
 * header-4-or-later context reloads every cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zendeza.Data.Common;
using Zendeza.Data.Eeg.Helpers;
using Zendeza.Data.Eeg.MultiManagers;
using Zendeza.Data.Eeg4;
using Zendeza.Data.EegMoberg;
using Zendeza.Domain;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Exceptions;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg
{
    public static class EegDataContextFactory
    {
        /// <summary>
        /// A path ending in "patient.info" is treated as Moberg without reading the file; any other
        /// path has its type read by EegHeaderHelper.GetZendezaFileType. The id is assigned only to
        /// header 3 and header 4 contexts, and any enum value not listed falls to the
        /// ArgumentException.
        /// </summary>
        public static IEegDataContext CreateEegDataContext(string filePath, IReadOnlyCollection<string> videoFilePaths,
            FileOpenMode eegFileOpenMode, int id = 0)
        {
            EegFileType fileType;
            if (filePath.EndsWith("patient.info"))
            {
                fileType = EegFileType.Moberg;
            }
            else
            {
                fileType = EegHeaderHelper.GetZendezaFileType(filePath);
            }

            switch (fileType)
            {
                case EegFileType.Header0:
                    throw new NotImplementedException(
                        "Zendeza EEG file not managed (type 0)");
                case EegFileType.Header1:
                    throw new NotImplementedException(
                        "Zendeza EEG file not managed (type 1)");
                case EegFileType.Header2:
                    throw new NotImplementedException(
                        "Zendeza EEG file not managed (type 2)");
                case EegFileType.Header3:
                    // Header 3 files are always opened read-only, whatever mode the caller asked
                    // for.
                    eegFileOpenMode = FileOpenMode.ReadOnly;
                    return new EegFileContext3(filePath, videoFilePaths, eegFileOpenMode) { ID = id };
                case EegFileType.Header4:
                    return new EegFileContext4(filePath, videoFilePaths, eegFileOpenMode) { ID = id };
                case EegFileType.Edf:
                    throw new NotImplementedException(
                        "Eeg File actually not managed (Edf type)");
                case EegFileType.EdfPlus:
                    throw new NotImplementedException(
                        "Eeg File actually not managed (EdfPlus type)");
                case EegFileType.Moberg:
                    return new MobergCNSFileContext(filePath, videoFilePaths, eegFileOpenMode);
                default:
                    throw new ArgumentException(
                        "Eeg File Type expected!");
            }
        }

    }
    /// <summary>
    /// Eeg Context to access contained Eeg Based file and its properties
    /// </summary>
    public sealed class MultiEegContext
    {
        /// <summary>
        /// Holds one context per path, in the order of filePathList; the first entry supplies
        /// RecordingDate and the reference file type.
        /// </summary>
        public List<IEegDataContext> EegDataContexts { get; }
        public EegFileType EegFileType { get; }
        /// <summary>
        /// True as soon as any single file is read-only, so one read-only file makes the
        /// repositories treat the whole set as read-only.
        /// </summary>
        public bool IsReadOnly { get; }

        public DateTime RecordingDate => EegDataContexts.First().RecordingDate;
        /// <summary>
        /// Begin comes from the first merged section and end from the last; reading either loads
        /// Sections, and First/Last throw InvalidOperationException when there are no sections.
        /// </summary>
        public DateTime RecordingBegin => Sections.First().StartTime;

        public DateTime RecordingEnd => Sections.Last().EndTime;

        /// <summary>
        /// Sum of each file's own duration, not end minus begin, so gaps between files are not
        /// counted: files of 10 and 20 minutes recorded an hour apart give 30 minutes.
        /// </summary>
        public TimeSpan ActualDuration { get; private set; }

        /// <summary>
        /// Both totals are plain sums over every opened file.
        /// </summary>
        public long TotalSamples => EegDataContexts.Sum(e => e.TotalSamplesInFile);

        public long FileSize => EegDataContexts.Sum(e => e.FileSize);

        /// <summary>
        /// Raised only after all caches have been reloaded by EegDataContext_FileChanged.
        /// </summary>
        public event EventHandler FileChanged;

        private IReadOnlyCollection<string> filePathList;

        private MultiEegInfoManager multiEegInfoManager;
        private MultiConnectManager multiConnectManager;
        private MultiSectionManager multiSectionManager;
        private MultiVideoManager multiVideoManager;
        private MultiAsRecordedMontageManager multiAsRecordedMontageManager;
        private MultiArchivedMontageManager multiArchivedMontageManager;
        private MultiAllRecordedElectrodesMontageManager multiAllRecordedElectrodesMontageManager;
        private MultiRawDataManager multiRawDataManager;
        private MultiBrainImageManager multiBrainImageManager;
        private MultiEventMarkerManager multiEventMarkerManager;


        /// <summary>
        /// Cached entities: null means not loaded yet. Getters fill them on first read, the
        /// FileChanged handler replaces them, and SaveChanges reads from them.
        /// </summary>
        private EegInfo eegInfo;
        private Connect connect;
        private List<Section> sections;
        private List<ImpedanceCheck> impedanceChecks;
        private List<EventMarker> eventMarkers;
        private List<VideoInfo> videos;
        private BrainImage brainImage;
        private List< Montage> asRecordedMontages;
        private List<Montage> archivedMontages;
        private Montage allRecordedElectrodesMontage;

        /// <summary>
        /// The same id is given to every file context. If opening any file throws, the contexts
        /// already opened are disposed before the exception is rethrown.
        /// </summary>
        public MultiEegContext(IReadOnlyCollection<string> filePathList, IReadOnlyCollection<string> videoFilePathList, 
            FileOpenMode fileOpenMode,int id=0)
        {
            try
            {
                this.filePathList = filePathList;


                EegDataContexts = new List<IEegDataContext>();
                foreach (var filePath in filePathList)
                {

                    var ctx =EegDataContextFactory.CreateEegDataContext(filePath, videoFilePathList,fileOpenMode,id);

                    // Only contexts whose file type is numerically at or above Header4 in the enum
                    // are subscribed to FileChanged.
                    if (ctx.EegFileType >= EegFileType.Header4)
                    {
                        ctx.FileChanged += EegDataContext_FileChanged;
                    }
                    EegDataContexts.Add(ctx);
                }

                
                // The mode check uses the contexts' own IsReadOnly, which can differ from
                // fileOpenMode, as with header 3 files.
                IsReadOnly = EegDataContexts.Any(d => d.IsReadOnly);

                // An empty filePathList makes First throw here; the catch then disposes and
                // rethrows.
                var fileType = EegDataContexts.First().EegFileType;
                if (EegDataContexts.All(d => d.EegFileType == fileType))
                {
                    EegFileType = fileType;

                }
                else
                {
                    throw new InvalidOperationException("All eeg traces must have same header version");
                }

                // Starting duration; the FileChanged handler recomputes it in the same way.
                ActualDuration = TimeSpan.FromTicks(EegDataContexts.Sum(d => d.ActualDuration.Ticks));
            }
            catch
            {
                Dispose();
                throw;
            }

            // The managers are created only after EegDataContexts and EegFileType are set, since
            // each is handed this context.
            multiEegInfoManager = new MultiEegInfoManager(this);

            multiConnectManager = new MultiConnectManager(this);
            // The mismatch exception is built before Dispose, so GetFirstDifferentConnect runs
            // while the contexts are still open.
            if (!multiConnectManager.Validate())
            {
                var mismatchException = new ConnectMismatchException(multiConnectManager.GetFirstDifferentConnect());
                Dispose();
                throw mismatchException;
            }

            multiSectionManager = new MultiSectionManager(this);
            multiEventMarkerManager = new MultiEventMarkerManager(this);
            multiVideoManager = new MultiVideoManager(this);
            multiAsRecordedMontageManager = new MultiAsRecordedMontageManager(this);
            multiArchivedMontageManager = new MultiArchivedMontageManager(this);
            multiAllRecordedElectrodesMontageManager = new MultiAllRecordedElectrodesMontageManager(this);
            multiRawDataManager = new MultiRawDataManager(this);
            multiBrainImageManager = new MultiBrainImageManager(this);

        }

        /// <summary>
        /// Reloads every cache eagerly, not lazily, so any unsaved edits held in the cached objects
        /// are discarded. Lists handed out earlier by the getters are left detached from the
        /// context. Subscribers are notified last, after the duration has been recomputed.
        /// </summary>
        private void EegDataContext_FileChanged(object sender, EventArgs e)
        {
            eegInfo = multiEegInfoManager.Get();
            connect = multiConnectManager.Get();
            sections = multiSectionManager.GetAll();
            // Impedance checks are concatenated in file order, the same way the ImpedanceChecks
            // getter builds them.
            impedanceChecks = new List<ImpedanceCheck>();
            foreach (var eegDataContext in EegDataContexts)
            {
                impedanceChecks.AddRange(eegDataContext.ImpedanceChecks);
            }

            eventMarkers = multiEventMarkerManager.GetAll();
            videos = multiVideoManager.GetAll();
            brainImage = multiBrainImageManager.Get();

            asRecordedMontages = multiAsRecordedMontageManager.GetAll();
            archivedMontages = multiArchivedMontageManager.GetAll();
            allRecordedElectrodesMontage = multiAllRecordedElectrodesMontageManager.Get();



            ActualDuration = TimeSpan.FromTicks(EegDataContexts.Sum(d => d.ActualDuration.Ticks));
            FileChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Used after a save: entities that report IsTransient receive a fresh Guid, and every
        /// entity is reset to Unchanged so the next save sees no pending work.
        /// </summary>
        public void PrepareEntitiesAfterSerialization<T>(List<T> t) where T : AuditableEntity<Guid>
        {
            foreach (var entity in t)
            {
                if (entity.IsTransient())
                {
                    entity.ID = Guid.NewGuid();
                }

                entity.EntityStatus = EntityStatus.Unchanged;
            }
        }

        /// <summary>
        /// Each manager receives its cached value and the shared readyToSaveChanges list, and
        /// reports whether it found changes, possibly adding contexts to the list. Only event
        /// markers, brain image, archived montages and connect are passed, so edits made through
        /// other setters stay in memory only. When the save completes, the result is true.
        /// </summary>
        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            bool changed = false;

            List<IEegDataContext> readyToSaveChanges = new List<IEegDataContext>();

            bool eventMarkersChanged = multiEventMarkerManager.SetAll(eventMarkers, readyToSaveChanges);
            changed |= eventMarkersChanged;

            bool brainImageChanged = multiBrainImageManager.Set(brainImage, readyToSaveChanges);
            changed |= brainImageChanged;

            bool archivedMontagesChanged = multiArchivedMontageManager.SetAll(archivedMontages, readyToSaveChanges);
            changed |= archivedMontagesChanged;


            bool connectChanged = multiConnectManager.Set(connect, readyToSaveChanges);
            changed |= connectChanged;


            // When no manager reports a change, no file context is saved.
            if (!changed)
            {
                return true; // is a no-op
            }

            foreach (var eegDataContext in readyToSaveChanges)
            {
                eegDataContext.SaveChanges(true);
            }

            if (eventMarkersChanged)
            {
                // Event markers are stamped and reset, then reloaded from the manager so the cache
                // matches what the files now hold.
                PrepareEntitiesAfterSerialization(eventMarkers);
                eventMarkers = multiEventMarkerManager.GetAll();
            }

            if (brainImageChanged)
            {
                brainImage.EntityStatus = EntityStatus.Unchanged;
            }


            if (archivedMontagesChanged)
            {
                // Deleted montages are dropped first, so resetting the status to Unchanged cannot
                // revive them in the cache.
                archivedMontages.RemoveAll(m => m.EntityStatus == EntityStatus.Deleted);
                PrepareEntitiesAfterSerialization(archivedMontages);
            }

            if (connectChanged)
            {
                connect.EntityStatus = EntityStatus.Unchanged;
            }


            return true;
        }

        /// <summary>
        /// The same pattern is used by each property below: the getter loads from the manager on
        /// the first read and caches the result, and the setter only swaps the cached reference. A
        /// manager that returns null is queried again on every read.
        /// </summary>
        public EegInfo EegInfo
        {
            get
            {
                if (eegInfo == null)
                {
                    eegInfo = multiEegInfoManager.Get();
                }

                return eegInfo;
            }
            set
            {
                if (eegInfo != value)
                {
                    eegInfo = value;
                }
            }
        }

        public Connect Connect
        {
            get
            {
                if (connect == null)
                {
                    connect = multiConnectManager.Get();
                }

                return connect;
            }
            set
            {
                if (connect != value)
                {
                    connect = value;
                }
            }
        }

        public List<Section> Sections
        {
            get
            {
                if (sections == null)
                {
                    sections = multiSectionManager.GetAll();
                }

                return sections;
            }
            set
            {
                if (sections != value)
                {
                    sections = value;
                }
            }
        }

        /// <summary>
        /// Built once by concatenating each file's impedance checks in file order; no manager is
        /// involved.
        /// </summary>
        public List<ImpedanceCheck> ImpedanceChecks
        {
            get
            {
                if (impedanceChecks == null)
                {
                    impedanceChecks = new List<ImpedanceCheck>();
                    foreach (var eegDataContext in EegDataContexts)
                    {
                        impedanceChecks.AddRange(eegDataContext.ImpedanceChecks);
                    }
                }

                return impedanceChecks;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The list returned here is the same instance that InternalEventRepository adds to and
        /// that SaveChanges passes to the event marker manager.
        /// </summary>
        public List<EventMarker> EventMarkers
        {
            get
            {
                if (eventMarkers == null)
                {
                    eventMarkers = multiEventMarkerManager.GetAll();
                }

                return eventMarkers;
            }
            set
            {
                if (eventMarkers != value)
                {
                    eventMarkers = value;
                }
            }
        }

        public List<VideoInfo> Videos
        {
            get
            {
                if (videos == null)
                {
                    videos = multiVideoManager.GetAll();
                }

                return videos;
            }
            set
            {
                if (videos != value)
                {
                    videos = value;
                }
            }
        }

        /// <summary>
        /// BrainImageRepository.Update writes through this setter, which is how its status change
        /// reaches SaveChanges.
        /// </summary>
        public BrainImage BrainImage
        {
            get
            {
                if (brainImage == null)
                {
                    brainImage = multiBrainImageManager.Get();
                }

                return brainImage;
            }
            set
            {
                if (brainImage != value)
                {
                    brainImage = value;
                }
            }
        }

        public List<Montage> AsRecordedMontages
        {
            get
            {
                if (asRecordedMontages == null)
                {
                    asRecordedMontages = multiAsRecordedMontageManager.GetAll();
                }

                return asRecordedMontages;
            }
            set
            {
                if (asRecordedMontages != value)
                {
                    asRecordedMontages = value;
                }
            }
        }

        /// <summary>
        /// ArchivedMontageRepository works directly on the list returned here.
        /// </summary>
        public List<Montage> ArchivedMontages
        {
            get
            {
                if (archivedMontages == null)
                {
                    archivedMontages = multiArchivedMontageManager.GetAll();
                }

                return archivedMontages;
            }
            set
            {
                if (archivedMontages != value)
                {
                    archivedMontages = value;
                }
            }
        }

        public Montage AllRecordedElectrodesMontage
        {
            get
            {
                if (allRecordedElectrodesMontage == null)
                {
                    allRecordedElectrodesMontage = multiAllRecordedElectrodesMontageManager.Get();
                }

                return allRecordedElectrodesMontage;

            }
            set
            {
                if (allRecordedElectrodesMontage != value)
                {
                    allRecordedElectrodesMontage = value;
                }
            }
        }

        /// <summary>
        /// Disposes each file context. The managers and caches are left as they are, and the
        /// constructor calls this method on failure.
        /// </summary>
        public void Dispose()
        {
            foreach (var eegDataContext in EegDataContexts)
            {
                eegDataContext.Dispose();
            }
        }

        [Obsolete]
        public List<int[]> GetRawDataCompressed(DateTime begin, TimeSpan duration)
        {
            return multiRawDataManager.GetByIntervalCompressed(begin, duration);
        }

        /// <summary>
        /// The time window is absolute and is passed to the raw data manager, which spans all
        /// opened files.
        /// </summary>
        public List<int[]> GetRawData(DateTime begin, TimeSpan duration)
        {
            return multiRawDataManager.GetByInterval(begin, duration);
        }

        /// <summary>
        /// The optional cache is passed through unchanged to the manager's GetDecodedByInterval.
        /// </summary>
        public List<double[]> GetDecodedData(DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {
            return multiRawDataManager.GetDecodedByInterval(begin, duration, cache);
        }

        public byte[] GetDataBuffer(DateTime begin, TimeSpan duration)
        {
            throw new NotImplementedException();
        }

        public IEegDataContext CreateDuplicatedHeader(string pathDest, FileOpenMode destOpenMode)
        {
            throw new NotImplementedException();
        }

        public void ResetAllRecordedMontage()
        {
            throw new NotImplementedException();
        }

        public void ReloadArchivedMontage(Guid montageID)
        {
            throw new NotImplementedException();
        }

        public void SaveArchivedMontage(Guid montageId)
        {
            throw new NotImplementedException();
        }

        public void AppendDecodedData(List<double[]> decodedData)
        {
            throw new NotImplementedException();
        }

        public void AppendRawData(List<int[]> rawData)
        {
            throw new NotImplementedException();
        }

        public void AppendDataBuffer(byte[] rawData)
        {
            throw new NotImplementedException();
        }

        public void AppendSection(DateTime startTime)
        {
            throw new NotImplementedException();
        }
    }
}
