/*
 * Opens an EEG file in the header-4 layout as an IEegDataContext. The constructor reads the fixed
 * header at offset 0 and builds one serializer per file block over a single shared stream. The
 * header, channel layout, section list and sample count are shared state handed to those
 * serializers. Event markers, videos, montages and the brain image load lazily on first access and
 * are dropped by ResetEntitiesCache, while SaveChanges writes each block back and raw samples are
 * read or appended through RawDataSerializer. A FileSystemWatcher plus a five-second timer reload
 * the file after outside writes, may start a remote review session when samples grow, and raise
 * FileChanged; Dispose waits for a running timer callback before tearing this down and clearing
 * the lock name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Zendeza.Data.Common;
using Zendeza.Data.Eeg4.Helpers;
using Zendeza.Data.Eeg4.Serializers;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Graphics.Helpers;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Infrastructure.EegCommon.Hardware;
using Zendeza.Infrastructure.EegCommon.Helpers;
using Zendeza.Services.EvolutionClient;

namespace Zendeza.Data.Eeg4
{
    /// <summary>
    /// Holds one open stream for its whole lifetime, so Dispose must be called to stop the watcher
    /// and timer, clear the lock name and close the file.
    /// </summary>
    public sealed class EegFileContext4 : IEegDataContext
    {
        //logger
        private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");

        //Fields:
        private Header4 header4;
        /// <summary>
        /// Channel layout read by connectSerializer; it is replaced on every reload and written
        /// back in SaveChanges.
        /// </summary>
        private Connect connect;
        /// <summary>
        /// Derived from the section block and the current sample count; the same list instance is
        /// handed to the event, video and montage serializers, which is why Reload pushes each new
        /// instance to them.
        /// </summary>
        private List<Section> sections;
        /// <summary>
        /// Lazy cache built from the begin and end impedance blocks; nothing in this class clears
        /// it once built.
        /// </summary>
        private List<ImpedanceCheck> impedanceChecks;
        /// <summary>
        /// Lazy merge of the five event-marker blocks; null means the next access reads them again.
        /// </summary>
        private List<EventMarker> eventMarkers;
        /// <summary>
        /// Lazy cache, dropped by ResetEntitiesCache.
        /// </summary>
        private List<VideoInfo> videos;
        /// <summary>
        /// Lazy cache that ResetEntitiesCache does not drop, so it keeps its first read across
        /// reloads.
        /// </summary>
        private List<Montage> asRecordedMontages;
        /// <summary>
        /// Lazy cache, dropped by ResetEntitiesCache and patched entry by entry in
        /// ReloadArchivedMontage.
        /// </summary>
        private List<Montage> archivedMontages;
        /// <summary>
        /// Built from connect.ActiveElectrodes on first read; only ResetAllRecordedMontage clears
        /// it.
        /// </summary>
        private Montage allRecordedElectrodesMontage;
        /// <summary>
        /// Lazy cache, dropped by ResetEntitiesCache.
        /// </summary>
        private BrainImage brainImage;
        /// <summary>
        /// Filled by DeserializeHeader and copied into EegInfo.PatientData by GetEegInfo.
        /// </summary>
        private DateTime patientBirthdate;
        /// <summary>
        /// Comes from the out value of FileOperation.OpenFile, not from the requested mode. It
        /// decides whether the lock name is written and whether the timer reloads on every tick.
        /// </summary>
        private readonly bool isReadOnly;
        private readonly ConnectSerializer connectSerializer;
        private readonly SectionsSerializer sectionsSerializer;
        /// <summary>
        /// Not readonly because CreateNewSerializerForDataAverage rebuilds it after changing
        /// electrode ranges.
        /// </summary>
        private RawDataSerializer rawDataSerializer;
        private readonly NotesSerializer notesSerializer;
        private readonly ImpedanceSerializer beginImpedanceSerializer;
        private readonly ImpedanceSerializer endImpedanceSerializer;
        private readonly TriggersSerializer triggersSerializer;
        private readonly RedFlagPairsSerializer redFlagPairsSerializer;
        /// <summary>
        /// Event A and event B share this serializer type and differ only in the descriptor and
        /// marker definition passed at construction.
        /// </summary>
        private readonly EventABsSerializer cyanEventASerializer;
        private readonly EventABsSerializer greenEventBSerializer;
        private readonly AsRecordedMontagesSerializer asRecordedMontagesSerializer;
        private readonly DataAverageSerializer dataAverageSerializer;
        private readonly VideoSerializer videoSerializer;
        private readonly ArchivedMontagesSerializer archivedMontagesSerializer;
        private readonly BrainImageSerializer brainImageSerializer;
        /// <summary>
        /// Remote review session started by the timer callback when a reload shows the file
        /// growing; it is ended by session_TraceChanged or Dispose.
        /// </summary>
        private ISession session = null;

        /// <summary>
        /// Watches only this file's name in its directory. It is created with events disabled and
        /// is first enabled by the timer callback.
        /// </summary>
        private FileSystemWatcher watcher;
        /// <summary>
        /// The handlers are kept in fields so the same delegates can be detached from the old
        /// watcher in watcher_OnError and in Dispose.
        /// </summary>
        private FileSystemEventHandler watcherEventHandler;
        private ErrorEventHandler watcherErrorHandler;
        /// <summary>
        /// Set on the watcher's thread, then read and cleared by the timer callback and by
        /// session_TraceChanged.
        /// </summary>
        private bool ChangesDetected;
        /// <summary>
        /// Fires every five seconds; the callback stops it while working and restarts it when done.
        /// </summary>
        private Timer watcherTimeout;
        /// <summary>
        /// Starts signaled. The timer callback resets it while it works, so Dispose, which waits on
        /// it, cannot tear things down in the middle of a reload.
        /// </summary>
        private ManualResetEvent watcherEwh;

        /// <summary>
        /// Raised on the timer thread after a reload, and from session_TraceChanged.
        /// </summary>
        public event EventHandler FileChanged;

        //Constructors:
        public EegFileContext4(string eegFilePath, IReadOnlyCollection<string> videoFilePaths = null,
            FileOpenMode openMode = FileOpenMode.ReadOnly)
        {
            // Any failure below disposes whatever timer, watcher, event and stream exist so far,
            // then rethrows wrapped with the file path.
            try
            {
                FilePath = eegFilePath;

                //Open stream
                bool readOnly = (openMode == FileOpenMode.ReadOnly);
                // OpenFile can report read-only even when editing was requested; that out value,
                // not openMode, ends up in isReadOnly.
                this.Stream = FileOperation.OpenFile(eegFilePath, readOnly, out this.isReadOnly);

                //Header
                header4 = DeserializeHeader();
                this.EegInfo = GetEegInfo(header4);

                FileInfo originalEeg = new System.IO.FileInfo(eegFilePath);
                this.watcherErrorHandler = new System.IO.ErrorEventHandler(watcher_OnError);
                this.watcherEventHandler = new System.IO.FileSystemEventHandler(watcher_OnChanged);
                // The watcher and timer are created here, but the timer is started only at the end
                // of the constructor and only for ReadOnly or Edit modes.
                this.watcher = new System.IO.FileSystemWatcher(originalEeg.DirectoryName, originalEeg.Name);
                this.watcherEwh = new ManualResetEvent(true);
                this.watcher.Changed += this.watcherEventHandler;
                this.watcher.Error += this.watcherErrorHandler;
                this.watcherTimeout = new Timer(this.watcherTimerCallback);

                // A read-only context only records which machine holds the lock; a writable one
                // stamps the local machine name into the header.
                if (this.isReadOnly)
                {
                    LockingCpuName = header4.CpuName;
                }
                else
                {
                    this.SetLockingStatus(header4, true);
                }

                //Connect
                this.connectSerializer = new ConnectSerializer(Stream, header4.DescOrder, header4.DescElectrode,
                    header4.Channels,
                    header4.SamplingFrequency, header4.SampleSizeByte);
                // The active electrodes of this layout size the raw data, impedance and brain
                // image serializers created below.
                this.connect = connectSerializer.Deserialize();

                //section
                this.sectionsSerializer = new SectionsSerializer(Stream, header4.SamplingFrequency, RecordingDate,
                    header4.DescReduction, maxSegment: 100);
                // A new file gets its empty section block written before anything reads it, so the
                // deserialize call below finds a valid block.
                if (openMode == FileOpenMode.CreateNew)
                {
                    this.sectionsSerializer.SerializeEmptyValue();
                }

                this.TotalSamplesInFile = GetTotalSamples();
                // An empty file is accepted only for CreateNew and Append, where data is still to
                // be written.
                if (this.TotalSamplesInFile == 0 && openMode.In(FileOpenMode.ReadOnly, FileOpenMode.Edit))
                {
                    throw new InvalidDataException("eeg file has no samples");
                }

                // Sections depend on the sample count, so this must follow GetTotalSamples.
                this.sections = sectionsSerializer.Deserialize(TotalSamplesInFile);

                // Built with the active electrodes of the connect block just read;
                // CreateNewSerializerForDataAverage rebuilds it when those change.
                this.rawDataSerializer = new RawDataSerializer(Stream, header4.DataOffset, header4.SamplingFrequency,
                    header4.SampleSizeByte, connect.ActiveElectrodes);

                //note :
                this.notesSerializer = new NotesSerializer(Stream, sections, header4.SamplingFrequency,
                    header4.DescNote, TotalSamplesInFile, 1000, EventMarkerDefinitionPredefined.DefinitionNote);
                //impedance :
                this.beginImpedanceSerializer = new ImpedanceSerializer(Stream, header4.DescImpedanceBegin, 256,
                    connect.ActiveElectrodes);
                this.endImpedanceSerializer = new ImpedanceSerializer(Stream, header4.DescImpedanceEnd, 256,
                    connect.ActiveElectrodes);

                //triggers
                this.triggersSerializer = new TriggersSerializer(Stream, sections, header4.SamplingFrequency,
                    header4.DescTrigger, TotalSamplesInFile, 8192, EventMarkerDefinitionPredefined.DefinitionDigitalTrigger);

                //red Flags:
                this.redFlagPairsSerializer = new RedFlagPairsSerializer(Stream, sections, header4.SamplingFrequency,
                    header4.DescFlag, this.TotalSamplesInFile, 100, EventMarkerDefinitionPredefined.DefinitionRedFlagPair);


                //Event A:
                this.cyanEventASerializer = new EventABsSerializer(Stream, sections, header4.SamplingFrequency,
                    header4.DescEventA, this.TotalSamplesInFile, 100, EventMarkerDefinitionPredefined.DefinitionCyanEventA);


                //Event B:
                this.greenEventBSerializer = new EventABsSerializer(Stream, sections, header4.SamplingFrequency,
                    header4.DescEventB, this.TotalSamplesInFile, 100, EventMarkerDefinitionPredefined.DefinitionGreenEventB);

                //as-recorded montages:
                this.asRecordedMontagesSerializer = new AsRecordedMontagesSerializer(Stream, sections,
                    header4.SamplingFrequency,
                    header4.DescAsRecordedMontages, TotalSamplesInFile, 30);

                //average seg. :
                this.dataAverageSerializer = new DataAverageSerializer(Stream, header4.DescAverageAnalysis);

                //videos
                this.videoSerializer = new VideoSerializer(Stream, sections, header4.DigitalVideoOffset,
                    header4.SamplingFrequency,
                    header4.DescDigitalVideo, 1024, videoFilePaths);

                //arcived montage
                this.archivedMontagesSerializer = new ArchivedMontagesSerializer(Stream, header4.DescArchivedMontages, 30);

                //brain image
                this.brainImageSerializer = new BrainImageSerializer(Stream, header4.DescBrainImage, connectSerializer);

                // For a new file the event list starts empty instead of being read. Each block
                // below gets its empty value written, so later reads and SaveChanges find it in
                // place.
                if (openMode == FileOpenMode.CreateNew)
                {
                    //events:
                    this.eventMarkers = new List<EventMarker>();

                    this.notesSerializer.SerializeEmptyValue();
                    this.triggersSerializer.SerializeEmptyValue();
                    this.redFlagPairsSerializer.SerializeEmptyValue();
                    this.cyanEventASerializer.SerializeEmptyValue();
                    this.greenEventBSerializer.SerializeEmptyValue();
                    this.dataAverageSerializer.SerializeEmptyValue();
                    this.videoSerializer.SerializeEmptyValue();
                }

                // Read eagerly, after the empty value has been written for a new file.
                this.Average = dataAverageSerializer.Deserialize();

                // DumpHeader reads RecordingBegin, RecordingEnd and Videos, so it throws on an
                // empty section list and loads the video cache during construction.
                DumpHeader();

                // Polling starts after a five-second delay only for ReadOnly and Edit opens.
                // CreateNew and Append contexts never start the timer, so their watcher is never
                // enabled.
                if (openMode != FileOpenMode.CreateNew && openMode != FileOpenMode.Append)
                {
                    watcherTimeout.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception ex)
            {
                // Null-conditional calls cover failures that occur before these objects were
                // created.
                this.watcherTimeout?.Dispose();
                this.watcher?.Dispose();
                this.watcherEwh?.Dispose();
                this.Stream?.Dispose();
                // The original exception is kept as the inner exception so the cause stays
                // available.
                throw new InvalidDataException("Cannot open EEG file \"" + eegFilePath + "\" (" + ex.Message + ")", ex);
            }
        }

        //Properties
        public string FilePath { get; }
        /// <summary>
        /// Used as part of the remote review session name built in the timer callback.
        /// </summary>
        public int ID { get; set; }

        public EegFileType EegFileType => EegFileType.Header4;

        /// <summary>
        /// Set by DeserializeHeader from the header's acquisition date and time, to whole seconds.
        /// </summary>
        public DateTime RecordingDate { get; private set; }

        /// <summary>
        /// First and Last throw when the section list is empty.
        /// </summary>
        public DateTime RecordingBegin => Sections.First().StartTime;

        public DateTime RecordingEnd => Sections.Last().EndTime;

        /// <summary>
        /// Recomputed from the current stream length on each call, so it includes data appended
        /// since the last reload.
        /// </summary>
        public TimeSpan ActualDuration => GetTotalSamples().ToTimeSpan(SamplingFrequency);

        public bool IsReadOnly => isReadOnly;

        public EegInfo EegInfo { get; private set; }

        public Connect Connect
        {
            get => connect;
            set => connect = value;
        }

        /// <summary>
        /// SaveChanges compares this cached count with a fresh GetTotalSamples and resyncs the
        /// event serializers when they differ.
        /// </summary>
        public long TotalSamplesInFile { get; set; }

        public long FileSize => (long)Stream.Length;

        public List<Section> Sections => sections;

        /// <summary>
        /// Loaded on first read and dropped by ResetEntitiesCache; SaveChanges reads it, so a save
        /// also loads it.
        /// </summary>
        public BrainImage BrainImage
        {
            get
            {
                if (brainImage == null)
                {
                    brainImage = brainImageSerializer.Deserialize();
                }
                return brainImage;
            }
            set => brainImage = value;
        }

        /// <summary>
        /// The five blocks are merged into one list in a fixed order, and SaveChanges later hands
        /// that whole list to each serializer.
        /// </summary>
        public List<EventMarker> EventMarkers
        {
            get
            {
                if (eventMarkers == null)
                {
                    eventMarkers = new List<EventMarker>();
                    //deserialize note: trigger, redFlag and cyanEventA and greed EventB
                    eventMarkers.AddRange(notesSerializer.Deserialize());
                    eventMarkers.AddRange(triggersSerializer.Deserialize());
                    eventMarkers.AddRange(redFlagPairsSerializer.Deserialize());
                    eventMarkers.AddRange(cyanEventASerializer.Deserialize());
                    eventMarkers.AddRange(greenEventBSerializer.Deserialize());
                }
                return eventMarkers;
            }
            set => eventMarkers = value;
        }

        /// <summary>
        /// Built with exactly two checks, timed at RecordingBegin and RecordingEnd, because only
        /// begin and end impedance blocks exist.
        /// </summary>
        public List<ImpedanceCheck> ImpedanceChecks
        {
            get
            {
                if (impedanceChecks == null)
                {
                    List<LineImpedance> beginImpedances = beginImpedanceSerializer.Deserialize();
                    List<LineImpedance> endImpedances = endImpedanceSerializer.Deserialize();

                    impedanceChecks = new List<ImpedanceCheck>
                    {
                        new ImpedanceCheck
                        {
                            CheckTime = RecordingBegin,
                            Impedances = beginImpedances
                        },
                        new ImpedanceCheck
                        {
                            CheckTime = RecordingEnd,
                            Impedances = endImpedances
                        }
                    };
                }
                return impedanceChecks;
            }
        }

        /// <summary>
        /// The constructor already fills this cache through DumpHeader.
        /// </summary>
        public List<VideoInfo> Videos
        {
            get
            {
                if (videos == null)
                {
                    videos = videoSerializer.Deserialize();
                }
                return videos;
            }
            set => videos = value;
        }

        /// <summary>
        /// ReloadArchivedMontage relies on this getter to fill the field before it indexes into it.
        /// </summary>
        public List<Montage> ArchivedMontages
        {
            get
            {
                if (archivedMontages == null)
                {
                    archivedMontages = archivedMontagesSerializer.Deserialize();
                }
                return archivedMontages;
            }
        }

        /// <summary>
        /// The setter throws NotSupportedException, and ResetEntitiesCache does not clear this
        /// cache.
        /// </summary>
        public List<Montage> AsRecordedMontages
        {
            get
            {
                if (asRecordedMontages == null)
                {
                    asRecordedMontages = asRecordedMontagesSerializer.Deserialize();
                }
                return asRecordedMontages;
            }
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Built once and kept even when Reload replaces connect; ResetAllRecordedMontage clears
        /// it.
        /// </summary>
        public Montage AllRecordedElectrodesMontage
        {
            get
            {
                if (allRecordedElectrodesMontage == null)
                {
                    allRecordedElectrodesMontage = AllRecordedElectrodesMontageCreator.Create(connect.ActiveElectrodes);
                }
                return allRecordedElectrodesMontage;
            }
        }

        /// <summary>
        /// Holds this machine's name after a writable open, or the header's CpuName after a
        /// read-only open. Dispose sets it to empty when it clears the lock.
        /// </summary>
        public string LockingCpuName { get; private set; }
        public string LockingUserName { get; private set; }

        public SafeStream Stream { get; private set; }

        public int SamplingFrequency
        {
            get { return header4.SamplingFrequency; }
        }

        /// <summary>
        /// The setter changes only the in-memory header and keeps the low 16 bits of the value.
        /// GetTotalSamples divides by this value.
        /// </summary>
        public long Multiplexer
        {
            get { return (long)(header4.Multiplexer); }
            set { header4.Multiplexer = (ushort)value; }
        }

        public AverageInfo Average { get; set; }

        //Methods:
        private void ResetEntitiesCache()
        {
            this.TotalSamplesInFile = GetTotalSamples();
            this.sections = sectionsSerializer.Deserialize(TotalSamplesInFile);

            notesSerializer.ResyncSectionsAndSamplesNumber(sections, TotalSamplesInFile);
            triggersSerializer.ResyncSectionsAndSamplesNumber(sections, TotalSamplesInFile);
            redFlagPairsSerializer.ResyncSectionsAndSamplesNumber(sections, TotalSamplesInFile);
            cyanEventASerializer.ResyncSectionsAndSamplesNumber(sections, TotalSamplesInFile);
            greenEventBSerializer.ResyncSectionsAndSamplesNumber(sections, TotalSamplesInFile);
            connect = connectSerializer.Deserialize();
            eventMarkers = null;
            archivedMontages = null;
            videos = null;
            brainImage = null;
        }

        [Obsolete]
        public void ResetAllRecordedMontage()
        {
            allRecordedElectrodesMontage = null;
        }

        [Obsolete]
        public List<int[]> GetRawDataCompressed(DateTime begin, TimeSpan duration)
        {
            return rawDataSerializer.DeserializeCompressed(begin, duration, sections);
        }

        public List<int[]> GetRawData(DateTime begin, TimeSpan duration)
        {
            var rawData = rawDataSerializer.DeserializeRaw(begin, duration, sections);
            return rawData;
        }

        /// <summary>
        /// The optional cache list is passed straight through to the serializer together with the
        /// current sections.
        /// </summary>
        public List<double[]> GetDecodedData(DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {
            return rawDataSerializer.DeserializeDecoded(begin, duration, sections, cache);
        }

        /// <summary>
        /// Unlike the other two append methods, this one does not widen the last section.
        /// </summary>
        public void AppendRawData(List<int[]> rawData)
        {
            this.rawDataSerializer.SerializeAppendRawData(rawData);
        }

        public void AppendDecodedData(List<double[]> decodedData)
        {
            if (decodedData == null)
            {
                throw new ArgumentNullException(nameof(decodedData));
            }

            // Exactly one array per active electrode is required.
            if (decodedData.Count != connect.ActiveElectrodes.Count)
            {
                throw new InvalidOperationException(
                    "decodedData must have same number of items of connect.ActiveElectrodes");
            }

            rawDataSerializer.SerializeAppendDecodedData(decodedData);

            //update the last section
            var lastSection = Sections.Last();
            // Duration comes from the first array's length at SamplingFrequency; for example, 512
            // values at 256 Hz widen the last section by two seconds. TotalSamplesInFile is left
            // for SaveChanges to resync.
            var duration = decodedData.First().Length.ToTimeSpan(SamplingFrequency);
            lastSection.Enlarge(duration);
        }

        /// <summary>
        /// Copies every byte before DataOffset into a new file, so no sample data, and opens the
        /// copy. The using block closes the copy before the new context reopens it.
        /// </summary>
        public IEegDataContext CreateDuplicatedHeader(string destfilePath, FileOpenMode destOpenMode = FileOpenMode.CreateNew)
        {
            if (this.Stream == null)
            {
                throw new ArgumentException("Stream is null in EegFileContext4!");
            }

            using (var m_header = new SafeStream(destfilePath, FileMode.Create))
            {
                FileOperation.CopyStream(this.Stream, m_header, 0, header4.DataOffset);
            }
            // With the default CreateNew mode, the new context writes empty section, event,
            // average and video blocks over the copied ones and never starts its polling timer.
            return new EegFileContext4(destfilePath, new List<string>(), destOpenMode);
        }

        public byte[] GetDataBuffer(DateTime begin, TimeSpan duration)
        {
            return rawDataSerializer.DeserializeDataBuffer(begin, duration, sections);
        }

        public void AppendDataBuffer(byte[] dataBuffer)
        {
            this.rawDataSerializer.SerializeAppendDataBuffer(dataBuffer);

            //update the last section
            var lastSection = Sections.Last();
            // Duration is derived from the byte count, SamplingFrequency and Multiplexer.
            var duration = dataBuffer.ToTimeSpan(SamplingFrequency, Multiplexer);
            lastSection.Enlarge(duration);
        }

        /// <summary>
        /// Adds a section starting at startTime whose position is ActualDuration, the data already
        /// in the file. An empty last section is replaced rather than kept, and the whole list is
        /// written back at once.
        /// </summary>
        public void AppendSection(DateTime startTime)
        {
            var section = new Section(startTime, startTime, ActualDuration);

            if (Sections.Last().IsEmpty())
            {
                Sections.Remove(Sections.Last());
            }

            Sections.Add(section);
            sectionsSerializer.Serialize(sections);
        }

        public void Dispose()
        {
            // Blocks until any running timer callback finishes; a later callback then finds the
            // event disposed and returns.
            this.watcherEwh.WaitOne();
            try
            {
                this.ChangesDetected = false;
                // The timer is stopped before unhooking, so no new tick starts a reload during
                // teardown.
                this.watcherTimeout.Change(-1, -1);
                this.watcher.Changed -= this.watcherEventHandler;
                this.watcher.Error -= this.watcherErrorHandler;
                if (this.watcher.EnableRaisingEvents)
                {
                    this.watcher.EnableRaisingEvents = false;
                }

                this.watcher.Dispose();
                this.watcherTimeout.Dispose();
                if (session != null)
                {
                    session.End();
                    session = null;
                }

                // The lock name must be cleared while the stream is still open, so this step
                // precedes Stream.Dispose.
                if (!this.isReadOnly)
                {
                    this.SetLockingStatus(header4, false);
                }

                if (Stream != null)
                {
                    Stream.Dispose();
                }

                this.watcherEwh.Dispose();
            }
            catch (Exception ex)
            {
                // Failures are logged rather than thrown, and the stream and event are still
                // released.
                log.ErrorFormat("EegFileContext4.Dispose failed: {0}", ex.ToString());
                Stream?.Dispose();
                this.watcherEwh.Dispose();
            }
        }

        /// <summary>
        /// Writes every block back through its serializer and flushes. It returns true whenever it
        /// finishes; any serializer exception propagates to the caller.
        /// </summary>
        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            //resync sectioms
            if (TotalSamplesInFile != GetTotalSamples())
            {
                // Appends change the stream length without touching TotalSamplesInFile, so a
                // mismatch resyncs the event serializers before they write.
                TotalSamplesInFile = GetTotalSamples();
                notesSerializer.ResyncSectionsAndSamplesNumber(Sections, TotalSamplesInFile);
                triggersSerializer.ResyncSectionsAndSamplesNumber(Sections, TotalSamplesInFile);
                redFlagPairsSerializer.ResyncSectionsAndSamplesNumber(Sections, TotalSamplesInFile);
                cyanEventASerializer.ResyncSectionsAndSamplesNumber(Sections, TotalSamplesInFile);
                greenEventBSerializer.ResyncSectionsAndSamplesNumber(Sections, TotalSamplesInFile);
            }

            //connect:
            connectSerializer.Serialize(this.Connect, keepEntityStatus);

            //note, triggers, event A and event B :
            notesSerializer.Serialize(this.EventMarkers, keepEntityStatus, forceSaveChanges);
            // Each event serializer receives the same merged list from EventMarkers, which is read
            // from disk first if it was never loaded.
            triggersSerializer.Serialize(this.EventMarkers, keepEntityStatus, forceSaveChanges);
            redFlagPairsSerializer.Serialize(this.EventMarkers, keepEntityStatus, forceSaveChanges);
            cyanEventASerializer.Serialize(this.EventMarkers, keepEntityStatus, forceSaveChanges);
            greenEventBSerializer.Serialize(this.EventMarkers, keepEntityStatus, forceSaveChanges);

            //average segmentation:
            dataAverageSerializer.Serialize(this.Average, keepEntityStatus);

            // Reading Videos and ArchivedMontages here loads them if they were never read, so
            // unread blocks are written back as loaded.
            videoSerializer.Serialize(this.Videos, keepEntityStatus);

            ////montages:
            archivedMontagesSerializer.Serialize(this.ArchivedMontages, keepEntityStatus);
            // The getter deserializes on first use, so this check reads the brain image block when
            // needed.
            if (BrainImage != null)
            {
                brainImageSerializer.Serialize(BrainImage, keepEntityStatus);
            }
            // The flush comes before the last-write-time update below.
            Stream.Flush();

            //在用 reflection 查看 FilePath 文件的最后写入时间时，若该文件程序刚写入，时间可能滞后，造成判断错误
            //强制更新写入时间
            System.IO.File.SetLastWriteTime(FilePath, DateTime.Now);

            return true;
        }

        /// <summary>
        /// Replaces one cached archived montage with the entry at the same index in a fresh read
        /// from disk, keeping the old ID and marking it Unchanged. If the ID is the third cached
        /// entry, index 2 of the new list replaces it; an unknown ID gives index -1 and nothing
        /// changes, and so does a new list too short for the index.
        /// </summary>
        public void ReloadArchivedMontage(Guid montageID)
        {
            List<Montage> newArchivedMontages = this.archivedMontagesSerializer.Deserialize();

            // The property call fills the cache first, so the field used on the next line is set.
            var oldArchivedMontage = this.ArchivedMontages.Find(m => m.ID == montageID);
            int index = this.archivedMontages.IndexOf(oldArchivedMontage);

            Montage newArchivedMontage = index >= 0 && index < newArchivedMontages.Count
                ? newArchivedMontages[index]
                : null;

            if (newArchivedMontage != null && oldArchivedMontage != null)
            {
                newArchivedMontage.ID = oldArchivedMontage.ID;
                this.archivedMontages[index] = newArchivedMontage;
                newArchivedMontage.EntityStatus = EntityStatus.Unchanged;
            }
        }

        /// <summary>
        /// Fits channel ranges to an output window and rewrites the connect block. Monopolar and
        /// ECG channels in microvolts always get the window; bipolar ones get it only when
        /// applyWindowToPolygraphic is set; other types are left alone. With outputWindow 200, the
        /// range becomes -200 to 200.
        /// </summary>
        public void CreateNewSerializerForDataAverage(decimal outputWindow, bool applyWindowToPolygraphic)
        {
            // The event list is replaced by an empty one, so a later SaveChanges passes no markers
            // to the event serializers.
            this.eventMarkers = new List<EventMarker>();
            foreach (Electrode electrode in this.connect.Electrodes)
            {
                switch (electrode.Type)
                {
                    case ElectrodeType.Monopolar:
                    case ElectrodeType.Ecg:
                        if (electrode.UnitOfMeasure == UnitOfMeasure.MicroVolt)
                        {
                            electrode.PhysicMax = outputWindow;
                            electrode.PhysicMin = -outputWindow;
                        }

                        break;
                    case ElectrodeType.Bipolar:
                        if (applyWindowToPolygraphic && electrode.UnitOfMeasure == UnitOfMeasure.MicroVolt)
                        {
                            electrode.PhysicMax = outputWindow;
                            electrode.PhysicMin = -outputWindow;
                            electrode.UnitOfMeasure = UnitOfMeasure.MicroVolt;
                        }

                        break;
                    case ElectrodeType.Analog:
                        break;
                    case ElectrodeType.Spectrum:
                        break;
                    case ElectrodeType.Manual:
                        break;
                }
            }

            connect.EntityStatus = EntityStatus.Modified;
            connectSerializer.SerializeForDataAverage(this.connect, false);
            // Rebuilt so that raw data access uses the electrodes of the rewritten layout.
            rawDataSerializer = new RawDataSerializer(Stream, header4.DataOffset, header4.SamplingFrequency,
                header4.SampleSizeByte, connect.ActiveElectrodes);
        }

        /// <summary>
        /// Replaces a failed watcher with a new one on the same directory and filter, moves both
        /// handlers over, enables it and disposes the old one.
        /// </summary>
        private void watcher_OnError(object sender, ErrorEventArgs e)
        {
            log.Error("EegFileContext4 FileSystemWatcher Error", e.GetException());
            var oldWatcher = this.watcher;
            oldWatcher.Changed -= this.watcherEventHandler;
            oldWatcher.Error -= this.watcherErrorHandler;
            this.watcher = new FileSystemWatcher(oldWatcher.Path, oldWatcher.Filter);
            this.watcher.Changed += this.watcherEventHandler;
            this.watcher.Error += this.watcherErrorHandler;
            this.watcher.EnableRaisingEvents = true;
            oldWatcher.Dispose();
        }

        /// <summary>
        /// Runs on a watcher thread. It only disables further events and sets the flag, leaving the
        /// reload to the next timer tick, which re-enables events. An ObjectDisposedException from
        /// a watcher disposed in the meantime is ignored.
        /// </summary>
        private void watcher_OnChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                this.watcher.EnableRaisingEvents = false;
                this.ChangesDetected = true;
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Polling step that reloads when the watcher flagged a change, and on every tick for
        /// read-only contexts.
        /// </summary>
        private void watcherTimerCallback(object state)
        {
            try
            {
                // Resetting the event makes Dispose wait. If Dispose has already disposed the
                // event, the callback quits here.
                this.watcherEwh.Reset();
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            try
            {
                // Stops the timer so that ticks cannot overlap while Reload runs.
                this.watcherTimeout.Change(-1, -1);
                if (this.ChangesDetected || this.IsReadOnly)
                {
                    long currentTotalSamplesInFile = this.TotalSamplesInFile;
                    this.Reload();
                    // A session starts only when the reload found more samples than before and
                    // none is running. Its name joins the current user and ID, its host comes from
                    // FilePath read as a URI, and the five event serializers share it.
                    if (this.TotalSamplesInFile > currentTotalSamplesInFile && session == null)
                    {
                        session = new RemoteReviewSession($@"{SessionHelpers.GetUsernameBySessionId(Process.GetCurrentProcess().SessionId, true)}\{ID}",
                            new Uri(FilePath).Host, 1002);
                        session.TraceChanged += this.session_TraceChanged;
                        session.Begin();
                        session.Open();
                        notesSerializer.Session = session;
                        triggersSerializer.Session = session;
                        redFlagPairsSerializer.Session = session;
                        cyanEventASerializer.Session = session;
                        greenEventBSerializer.Session = session;
                    }

                    this.FileChanged?.Invoke(this, new EventArgs());
                    this.ChangesDetected = false;
                }

                // Re-arms the watcher that watcher_OnChanged disabled, and restarts five-second
                // polling.
                this.watcher.EnableRaisingEvents = true;
                this.watcherTimeout.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
            }
            catch (Exception)
            {
                // On any failure, polling restarts without re-enabling the watcher; the finally
                // block releases Dispose in every case.
                try
                {
                    this.watcherTimeout.Change(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
                }
                catch (ObjectDisposedException)
                {
                }
            }
            finally
            {
                this.watcherEwh.Set();
            }
        }

        /// <summary>
        /// Ends the remote session, detaches it from the event serializers, reloads and raises
        /// FileChanged; the next growth seen by the timer can start a new session.
        /// </summary>
        private void session_TraceChanged(object sender, EventArgs e)
        {
            this.ChangesDetected = false;
            session.End();
            notesSerializer.Session = null;
            triggersSerializer.Session = null;
            redFlagPairsSerializer.Session = null;
            cyanEventASerializer.Session = null;
            greenEventBSerializer.Session = null;
            session = null;
            this.Reload();
            this.FileChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Rereads the header, layout, sample count and sections, then copies the predefined
        /// markers that have unsaved edits. It resets the caches, adds those copies to the freshly
        /// read list and saves, so local edits survive the reload.
        /// </summary>
        private void Reload()
        {
            header4 = DeserializeHeader();
            this.EegInfo = GetEegInfo(header4);
            connect = connectSerializer.Deserialize();
            TotalSamplesInFile = GetTotalSamples();
            sections = sectionsSerializer.Deserialize(TotalSamplesInFile);
            // Each serializer keeps its own reference to the section list, so the new instance is
            // pushed into each one.
            notesSerializer.sections = sections;
            triggersSerializer.sections = sections;
            redFlagPairsSerializer.sections = sections;
            cyanEventASerializer.sections = sections;
            greenEventBSerializer.sections = sections;
            videoSerializer.sections = sections;
            asRecordedMontagesSerializer.sections = sections;

            List<EventMarker> predefinedEventMarkers = new List<EventMarker>();
            // Reading EventMarkers here may load it from disk. Only markers internal to the
            // header-4 format whose status is not Unchanged are copied.
            foreach (var eventMarker in this.EventMarkers)
            {
                if (eventMarker.EventDefinition.ID.IsInternalInEegHeader4() &&
                    eventMarker.EntityStatus != EntityStatus.Unchanged)
                {
                    predefinedEventMarkers.Add(new EventMarker(eventMarker));
                }
            }

            // Recomputes the sections again and drops the event list, which is reread on the next
            // access.
            ResetEntitiesCache();
            if (predefinedEventMarkers.Count > 0)
            {
                foreach (var eventMarker in predefinedEventMarkers)
                {
                    this.EventMarkers.Add(eventMarker);
                }
                this.SaveChanges(keepEntityStatus: false);
            }
        }

        /// <summary>
        /// Sets the lock name to the machine name, or to empty when releasing, and writes it as 16
        /// ANSI bytes at offset 432.
        /// </summary>
        private void SetLockingStatus(Header4 header4, bool status)
        {
            if (status)
            {
                LockingCpuName = System.Environment.MachineName;
            }
            else
            {
                LockingCpuName = string.Empty;
            }

            byte[] buffer = LockingCpuName.TrimStringToAnsiByteArray(16);
            Stream.SafeWrite(432, buffer, 16);
        }

        private int GetFileversion()
        {
            byte[] buffer = new byte[1];
            Stream.SafeRead(175, buffer, 1);

            return buffer[0];
        }

        /// <summary>
        /// Reads the header structure from offset 0, then decodes the birth and recording dates
        /// from it. The field is assigned before decoding because both decoders read it, and any
        /// failure, such as an invalid day, is rethrown as InvalidDataException.
        /// </summary>
        private Header4 DeserializeHeader()
        {
            try
            {
                var helper = new SerializationHelper<Header4>(Stream);
                header4 = helper.SafeRead(0);
                patientBirthdate = this.DecodePatientBirthDate();
                RecordingDate = this.DecodeRecordingStartTime();
                return header4;
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("Trace header corrupted!", ex);
            }
        }

        /// <summary>
        /// Builds the patient name and birth date, plus a headbox description looked up from the
        /// acquisition device code; failures are logged and rethrown.
        /// </summary>
        private EegInfo GetEegInfo(Header4 header4)
        {
            try
            {
                this.EegInfo = new EegInfo
                {
                    PatientData = new PatientData
                    {
                        FirstName = header4.PatientData.FirstName,
                        LastName = header4.PatientData.LastName,
                        BirthDate = patientBirthdate
                    }
                };

                HeadboxInfo hb = HeadboxInfoExtension.SystemPlusEegCodeToHeadboxInfo((int)header4.AcquisitionDevice);
                this.EegInfo.Headbox = new Headbox
                {
                    Id = hb.Id,
                    LegacyId = (int)header4.AcquisitionDevice,
                    Name = hb.Name,
                    Description = hb.Description
                };
                return this.EegInfo;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("GetEegInfo failed: {0}", ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Writes the in-memory header back at offset 0; failures are logged and swallowed, so
        /// callers see no error.
        /// </summary>
        private void SerializeHeader()
        {
            try
            {
                SerializationHelper<Header4> helper = new SerializationHelper<Header4>(Stream);
                helper.SafeWrite(header4, 0);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("SerializeHeader failed: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Date only; invalid parts make the DateTime constructor throw, and DeserializeHeader
        /// wraps that exception.
        /// </summary>
        private DateTime DecodePatientBirthDate()
        {
            return new DateTime(header4.PatientData.Year,
                header4.PatientData.Month,
                header4.PatientData.Day);
        }

        /// <summary>
        /// Whole-second precision with an unspecified DateTimeKind.
        /// </summary>
        private DateTime DecodeRecordingStartTime()
        {
            return new DateTime(header4.AcquisitionDatetime.Year,
                header4.AcquisitionDatetime.Month,
                header4.AcquisitionDatetime.Day,
                header4.AcquisitionDatetime.Hour,
                header4.AcquisitionDatetime.Minute,
                header4.AcquisitionDatetime.Second);
        }

        /// <summary>
        /// Counts whole frames after the data offset, using Multiplexer as the bytes per frame. A
        /// 1,000,512-byte stream with DataOffset 512 and Multiplexer 40 gives 25,000 samples.
        /// Trailing partial bytes are dropped by integer division, and a stream no longer than the
        /// offset gives 0.
        /// </summary>
        private long GetTotalSamples()
        {
            if (Stream.Length <= header4.DataOffset)
            {
                return 0;
            }

            return (Stream.Length - header4.DataOffset) / (long)header4.Multiplexer;
        }

        /// <summary>
        /// Writes a trace-level dump of header values, sections and videos to the file logger.
        /// </summary>
        private void DumpHeader()
        {
            log.Trace("------------------------------------------");
            log.TraceFormat("EEG header dump of file \"{0}\"", FilePath);
            log.TraceFormat("patient: {0}", EegInfo.PatientData);
            log.TraceFormat("recording begin: {0}", RecordingBegin.ToString("dd/MM/yyyy HH:mm:ss.fffffff"));
            log.TraceFormat("recording end: {0}", RecordingEnd.ToString("dd/MM/yyyy HH:mm:ss.fffffff"));
            log.TraceFormat("total duration: {0}", (RecordingEnd - RecordingBegin).ToString("d\\:hh\\:mm\\:ss\\.fffffff"));
            log.TraceFormat("number of sections {0}", sections.Count);
            foreach (var section in sections)
            {
                log.TraceFormat("section #{0}: {1}", sections.IndexOf(section) + 1, section);
            }
            log.TraceFormat("sampling frequency: {0} Hz", SamplingFrequency);
            log.TraceFormat("number of channels: {0}", header4.Channels);
            log.TraceFormat("sample size: {0} bytes", header4.SampleSizeByte);
            log.TraceFormat("multiplexer: {0}", header4.Multiplexer);
            log.TraceFormat("total samples: {0}", GetTotalSamples());
            log.TraceFormat("data start offset: {0}", header4.DataOffset);
            log.TraceFormat("number of video files: {0}", Videos.Count);
            foreach (var video in Videos)
            {
                log.TraceFormat("video #{0}: {1}", Videos.IndexOf(video) + 1, video);
            }
            log.Trace("------------------------------------------");
        }
    }
}
