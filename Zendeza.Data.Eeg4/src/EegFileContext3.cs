/*
 * Opens an EEG trace in the header-3 layout and exposes it through IEegDataContext. The
 * constructor reads the header at offset 0 and derives the sample count from the file length. It
 * then builds one serializer per header descriptor, all sharing the single stream opened here.
 * Connection data and sections are read eagerly, while event markers, montages and impedance
 * checks are read on first access and cached in fields. Appending data grows the last section,
 * AppendSection persists the section list, and SaveChanges writes connection data and the four
 * marker kinds back. Dispose closes the shared stream, after which no serializer can be used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Common.Logging;

using Zendeza.Data.Common;
using Zendeza.Data.Eeg;
using Zendeza.Data.Eeg4.Helpers;
using Zendeza.Data.Eeg4.Serializers;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Infrastructure.EegCommon.Hardware;

namespace Zendeza.Data.Eeg4
{
    public class EegFileContext3 : IEegDataContext
    {
        #region public properties
        public string FilePath { get; private set; }

        public EegFileType EegFileType => EegFileType.Header3;

        public DateTime RecordingDate => recordingDate;
        /// <summary>
        /// First() and Last() throw InvalidOperationException when the section list is empty, so
        /// these need at least one deserialized section.
        /// </summary>
        public DateTime RecordingBegin => Sections.First().StartTime;
        public DateTime RecordingEnd => Sections.Last().EndTime;
        /// <summary>
        /// Derived from the sample count rather than from section times, by converting
        /// TotalSamplesInFile with the sampling frequency.
        /// </summary>
        public TimeSpan ActualDuration => TotalSamplesInFile.ToTimeSpan((long)SamplingFrequency);
        public bool IsReadOnly => isReadOnly;


        #region Header information (raw data)
        public EegInfo EegInfo { get; private set; }

        /// <summary>
        /// The connection is deserialized once in the constructor and replacing it throws. Callers
        /// change the returned object instead, and SaveChanges serializes it.
        /// </summary>
        public Connect Connect
        {
            get => connect;
            set => throw new NotSupportedException();
        }
        #endregion

        #region file data (raw)
        /// <summary>
        /// Count of sample frames in the data area. AppendDataBuffer recomputes it from the stream
        /// length.
        /// </summary>
        public long TotalSamplesInFile { get; set; }

        /// <summary>
        /// list of sections (start time, end time; a section is a batch of raw data
        /// written subsequently)
        /// </summary>
        public List<Section> Sections => sections;
        #endregion

        /// <summary>
        /// Loaded once from four serializers and merged in a fixed order: notes, red flag pairs,
        /// cyan A events, then green B events. The setter replaces the cache, and assigning null
        /// makes the next get read the file again. SaveChanges passes the cached field as it is,
        /// and that field is null until this property has been read or set.
        /// </summary>
        public List<EventMarker> EventMarkers
        {
            get
            {
                if (eventMarkers == null)
                {
                    eventMarkers = new List<EventMarker>();
                    
                    eventMarkers.AddRange(notesSerializer.Deserialize());
                    eventMarkers.AddRange(redFlagPairsSerializer.Deserialize());
                    eventMarkers.AddRange(cyanEventASerializer.Deserialize());
                    eventMarkers.AddRange(greenEventBSerializer.Deserialize());
                    
                }
                return eventMarkers;
            }
            set
            {
                eventMarkers = value;
            }
        }
        /// <summary>
        /// Cached after the first read. ReloadArchivedMontage replaces single entries in this cache
        /// by position.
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
        }
        /// <summary>
        /// Built from connect.ActiveElectrodes on first access and cached until
        /// ResetAllRecordedMontage clears it. A change to the active electrodes is only seen here
        /// after that reset.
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
        /// Always two entries: the begin descriptor stamped with RecordingBegin and the end
        /// descriptor stamped with RecordingEnd. Building them therefore needs at least one
        /// section.
        /// </summary>
        public List<ImpedanceCheck> ImpedanceChecks
        {
            get
            {
                if (impedanceChecks == null)
                {
                    var beginImpedance = beginImpedanceSerializer.Deserialize();
                    var endImpedance = endImpedanceSerializer.Deserialize();
                    impedanceChecks = new List<ImpedanceCheck>()
                    {
                        new ImpedanceCheck(){ CheckTime = RecordingBegin, Impedances = beginImpedance },
                        new ImpedanceCheck(){ CheckTime = RecordingEnd, Impedances = endImpedance },
                    };
                }
                return impedanceChecks;
            }
        }

        /// <summary>
        /// This format carries no brain image: the getter returns null and setting throws.
        /// </summary>
        public BrainImage BrainImage
        {
            get => null;
            set => throw new NotSupportedException();
        }

        public List<VideoInfo> Videos
        {
            // A new empty list is returned on every get, so items added to it are not kept.
            get => new List<VideoInfo>();
            set => throw new NotSupportedException();
        }

        #region IEegDataContext
        /// <summary>
        /// Read from the open stream each time, so it reflects data appended since opening.
        /// </summary>
        public long FileSize => stream.Length;
        /// <summary>
        /// Change notification is not offered; subscribing or unsubscribing throws
        /// NotSupportedException.
        /// </summary>
        public event EventHandler FileChanged
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        public int ID { get; set; }

        public int SamplingFrequency => header3.SamplingFrequency;
        /// <summary>
        /// Used as the divisor that turns data-area bytes into sample frames when
        /// TotalSamplesInFile is computed.
        /// </summary>
        public long Multiplexer => header3.Multiplexer;
        public AverageInfo Average { get; set; } //just for Eeg4

        /// <summary>
        /// No locking is recorded for this format: both getters return empty strings and the
        /// setters discard the value.
        /// </summary>
        public string LockingCpuName { get => string.Empty; set { } }
        public string LockingUserName { get => string.Empty; set { } }
        #endregion
        #endregion

        #region private fields
        #region file instance
        private SafeStream stream;
        /// <summary>
        /// Taken from the out parameter of FileOperation.OpenFile, not from the requested open
        /// mode.
        /// </summary>
        private readonly bool isReadOnly;
        #endregion

        #region eeg deserialized
        /// <summary>
        /// Internal, and assigned twice: inside DeserializeHeader and again from its return value
        /// in the constructor.
        /// </summary>
        internal Header3 header3;
        private Connect connect;
        private DateTime patientBirthDate;
        private DateTime recordingDate;
        /// <summary>
        /// The reference is readonly, but the list changes in place through AppendSection and
        /// through Enlarge on its last item.
        /// </summary>
        private readonly List<Section> sections;
        private List<ImpedanceCheck> impedanceChecks;
        private List<EventMarker> eventMarkers;
        private List<Montage> asRecordedMontages;
        private List<Montage> archivedMontages;
        private Montage allRecordedElectrodesMontage;

        

        /// <summary>
        /// Capacity limits handed to the serializers. The archived-montage limit is used for both
        /// montage serializers.
        /// </summary>
        private const int MAX_SEGMENTS = 100;
        private const int MAX_IMPEDANCES = 128;
        private const int MAX_NOTES = 200;
        private const int MAX_FLAGS = 100;
        private const int MAX_EVENTS = 100;
        private const int MAX_HISTORY = 30;
        private const int MAX_ARCHIVED_MONTAGES = 30;
        #endregion

        #region serializers
        private readonly ConnectSerializer3 connectSerializer;
        private readonly SectionsSerializer sectionsSerializer;
        private readonly ImpedanceSerializer beginImpedanceSerializer;
        private readonly ImpedanceSerializer endImpedanceSerializer;
        private RawDataSerializer rawDataSerializer;
        private readonly NotesSerializer notesSerializer;
        private readonly RedFlagPairsSerializer redFlagPairsSerializer;
        private readonly EventABsSerializer cyanEventASerializer;
        private readonly EventABsSerializer greenEventBSerializer;
        private readonly AsRecordedMontagesSerializer3 asRecordedMontagesSerializer;
        private readonly ArchivedMontagesSerializer3 archivedMontagesSerializer;
        #endregion

        private static readonly ILog log = LogManager.GetLogger("filelogger");
        #endregion

        #region constructor and init
        /// <summary>
        /// Initialize eeg file object
        /// </summary>
        /// <remarks></remarks>
        public EegFileContext3(string eegFilePath, IReadOnlyCollection<string> videoFilePaths, FileOpenMode openMode)
        {
            // File.Exists is checked before opening, so a missing path fails with
            // ArgumentException rather than an open error.
            FilePath = eegFilePath;

            if (!File.Exists(FilePath)) throw new ArgumentException("Eeg file path '" + FilePath + "' does not exists!");

            bool open4Readonly = openMode == FileOpenMode.ReadOnly;

            // opening file stream (read only if requested)
            stream = FileOperation.OpenFile(FilePath, open4Readonly, out isReadOnly);

            // read the data in the file...
            try
            {
                // The header must come first because every serializer below is positioned by one
                // of its descriptors. DeserializeHeader also sets recordingDate, which the
                // sections serializer takes.
                header3 = DeserializeHeader();
                // Bytes after DataOffset are divided by the frame size. Example: a 41,000-byte
                // file with DataOffset 1,000 and Multiplexer 40 gives 40,000 / 40 = 1,000 frames.
                // Math.Abs turns a file shorter than DataOffset into a positive count instead of a
                // negative one, and integer division drops a trailing partial frame.
                TotalSamplesInFile = (Math.Abs(stream.Length - header3.DataOffset)) / header3.Multiplexer;

                connectSerializer = new ConnectSerializer3(stream, 
                    header3.DescOrder, header3.DescElectrode, header3.Channels, header3.SamplingFrequency, 
                    header3.SampleSizeByte);
                // Connect is read before the raw-data and impedance serializers are built, because
                // they take its ActiveElectrodes.
                connect = connectSerializer.Deserialize();

                sectionsSerializer = new SectionsSerializer(stream, header3.SamplingFrequency, 
                    recordingDate, header3.DescReduction,  MAX_SEGMENTS);
                // Sections are read here because the note, flag, event and as-recorded montage
                // serializers all receive this same list instance.
                sections = sectionsSerializer.Deserialize(TotalSamplesInFile);
            
            
                rawDataSerializer = new RawDataSerializer(stream, header3.DataOffset, 
                    header3.SamplingFrequency, header3.SampleSizeByte, connect.ActiveElectrodes);
            
                notesSerializer = new NotesSerializer(stream, sections, header3.SamplingFrequency, 
                    header3.DescNote, TotalSamplesInFile, MAX_NOTES,  EventMarkerDefinitionPredefined.DefinitionNote);

                beginImpedanceSerializer = new ImpedanceSerializer(stream, 
                    header3.DescImpedanceBegin, MAX_IMPEDANCES, connect.ActiveElectrodes);
                endImpedanceSerializer = new ImpedanceSerializer(stream, 
                    header3.DescImpedanceEnd, MAX_IMPEDANCES, connect.ActiveElectrodes);
            
                redFlagPairsSerializer = new RedFlagPairsSerializer(stream, sections, header3.SamplingFrequency, 
                    header3.DescFlag, TotalSamplesInFile, MAX_FLAGS, EventMarkerDefinitionPredefined.DefinitionRedFlagPair);
            
                cyanEventASerializer = new EventABsSerializer(stream, sections, header3.SamplingFrequency, 
                    header3.DescEventA, TotalSamplesInFile, MAX_EVENTS, EventMarkerDefinitionPredefined.DefinitionCyanEventA);
                greenEventBSerializer = new EventABsSerializer(stream, sections, header3.SamplingFrequency, 
                    header3.DescEventB, TotalSamplesInFile, MAX_EVENTS, EventMarkerDefinitionPredefined.DefinitionGreenEventB);
            
                asRecordedMontagesSerializer = new AsRecordedMontagesSerializer3(stream, sections, header3.SamplingFrequency, 
                    header3.DescAsRecordedMontages, TotalSamplesInFile, MAX_ARCHIVED_MONTAGES);

                archivedMontagesSerializer = new ArchivedMontagesSerializer3(stream, header3.DescArchivedMontages, 
                    MAX_ARCHIVED_MONTAGES);

                // A new file gets empty section and marker areas written. Impedance and montage
                // areas are left as they are.
                if (openMode == FileOpenMode.CreateNew)
                {
                    sectionsSerializer.SerializeEmptyValue();
                    notesSerializer.SerializeEmptyValue();
                    redFlagPairsSerializer.SerializeEmptyValue();
                    cyanEventASerializer.SerializeEmptyValue();
                    greenEventBSerializer.SerializeEmptyValue();
                }
            }
            catch
            {
                // Closes the stream on any failure so a half-built context does not keep the file
                // open, then rethrows the original exception.
                stream.Dispose();
                throw;
            }
        }
        /// <summary>
        /// Errors while closing are logged and swallowed, so disposal itself does not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                stream?.Dispose();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("EegFileContext3.Dispose failed: {0}", ex.ToString());
            }
        }

        #endregion

        #region public methods
        #region Append new raw data
        /// <summary>
        /// Writes the buffer, grows the last section by the buffer's duration, then recomputes
        /// TotalSamplesInFile from the new stream length. Sections must not be empty, or Last()
        /// throws.
        /// </summary>
        public void AppendDataBuffer(byte[] rawData)
        {
            rawDataSerializer.SerializeAppendDataBuffer(rawData);

            var lastSection = Sections.Last();
            var duration = rawData.ToTimeSpan(SamplingFrequency, Multiplexer);
            lastSection.Enlarge(duration);

            TotalSamplesInFile = Math.Abs(stream.Length - header3.DataOffset) / header3.Multiplexer;
        }

        /// <summary>
        /// Decoded values cannot be written in this format, so this always throws.
        /// </summary>
        public void AppendDecodedData(List<double[]> decodedData)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlike AppendDataBuffer, this neither enlarges the last section nor recomputes
        /// TotalSamplesInFile.
        /// </summary>
        public void AppendRawData(List<int[]> rawData)
        {
            rawDataSerializer.SerializeAppendRawData(rawData);
        }
        #endregion

        /// <summary>
        /// The new section starts and ends at startTime and is given the current ActualDuration,
        /// which is the length of data written so far.
        /// </summary>
        public void AppendSection(DateTime startTime)
        {
            var newSection = new Section(startTime, startTime, ActualDuration);
            // A trailing section with no data is replaced rather than kept, so repeated calls
            // without appended data leave a single empty section. Last() throws if there are no
            // sections.
            if (Sections.Last().IsEmpty()) { Sections.Remove(Sections.Last()); }
            Sections.Add(newSection);
            // The whole section list is rewritten after each change.
            sectionsSerializer.Serialize(sections);
        }

        
        public IEegDataContext CreateDuplicatedHeader(string destfilePath, FileOpenMode destOpenMode)
        {
            throw new NotSupportedException();
        }

        public byte[] GetDataBuffer(DateTime begin, TimeSpan duration)
        {
            // Every read hands the current sections list to rawDataSerializer together with the
            // requested time window.
            return rawDataSerializer.DeserializeDataBuffer(begin, duration, this.sections);            
        }

        public List<double[]> GetDecodedData(DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {
            return rawDataSerializer.DeserializeDecoded(begin, duration, sections, cache);
        }

        public List<int[]> GetRawData(DateTime begin, TimeSpan duration)
        {
            var raw = rawDataSerializer.DeserializeRaw(begin, duration, sections);
            return raw;
        }
        [Obsolete]
        public List<int[]> GetRawDataCompressed(DateTime begin, TimeSpan duration)
        {
            var compressed = rawDataSerializer.DeserializeCompressed(begin, duration, sections);
            return compressed;
        }
        public void ResetAllRecordedMontage()
        {
            allRecordedElectrodesMontage = null;
        }
        /// <summary>
        /// Rereads all archived montages from the file and swaps in the one at the same position as
        /// the cached montage with montageID. Example: with cache [A, B, C] and B's ID, the index
        /// is 1, so reloaded[1] takes B's ID, replaces B in the cache and is marked Unchanged. An
        /// unknown ID gives index -1 and nothing changes. The reloaded list is matched by position,
        /// not by ID.
        /// </summary>
        public void ReloadArchivedMontage(Guid montageID)
        {
            var reloadedMontages = archivedMontagesSerializer.Deserialize();

            if (archivedMontages == null)
            {
                archivedMontages = archivedMontagesSerializer.Deserialize();
            }

            var savedMontage = archivedMontages.Find(m => m.ID == montageID);
            int index = archivedMontages.IndexOf(savedMontage);
            var reloadedMontage = index >= 0 && index < reloadedMontages.Count ? reloadedMontages[index] : null;
            if (reloadedMontage != null && savedMontage != null)
            {
                // The reloaded montage keeps the cached ID so lookups by that ID still find it.
                reloadedMontage.ID = savedMontage.ID;
                archivedMontages[index] = reloadedMontage;
                reloadedMontage.EntityStatus = EntityStatus.Unchanged;
            }
        }
        
        /// <summary>
        /// Writes connection data and passes the shared marker list to all four marker serializers,
        /// along with forceSaveChanges. Montages and impedances are not written here, and the
        /// result is always true.
        /// </summary>
        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
        {            
            connectSerializer.Serialize(connect, false);
           
            notesSerializer.Serialize(this.eventMarkers, false, forceSaveChanges);
            redFlagPairsSerializer.Serialize(this.eventMarkers, false, forceSaveChanges);
            cyanEventASerializer.Serialize(this.eventMarkers, false, forceSaveChanges);
            greenEventBSerializer.Serialize(this.eventMarkers, false, forceSaveChanges);

            return true;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Reads the header structure at offset 0 and fills EegInfo. Any failure, including a wrong
        /// heading or invalid date fields, is rethrown as InvalidDataException with the cause as
        /// its inner exception.
        /// </summary>
        private Header3 DeserializeHeader()
        {
            try
            {
                var headerSerializer = new SerializationHelper<Header3>(stream);
                this.header3 = headerSerializer.SafeRead(0);
               
                // The heading string shared with EegHeader identifies the file, and a mismatch
                // stops before any other field is used.
                if (this.header3.FileHeading != EegHeader.FileHeading) throw new InvalidDataException("Trace header corrupted or not a Zendeza EEG file");
                
                this.patientBirthDate = DecodePatientBirthDate();
                this.recordingDate = DecodeRecordingStartTime();
                this.EegInfo = new EegInfo
                {
                    PatientData = new PatientData()
                    {
                        FirstName = header3.PatientData.FirstName,
                        LastName = header3.PatientData.LastName,
                        BirthDate = this.patientBirthDate
                    }
                };
                // The acquisition device code is mapped to headbox details, while LegacyId keeps
                // the raw code.
                var systemId = HeadboxInfoExtension.SystemPlusEegCodeToHeadboxInfo((int)header3.AcquisitionDevice);
                this.EegInfo.Headbox = new Headbox()
                {
                    Id = systemId.Id,
                    LegacyId = (int)header3.AcquisitionDevice,
                    Name = systemId.Name,
                    Description = systemId.Description
                };
                return header3;
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("Trace header corrupted!", ex);
            }
        }

        /// <summary>
        /// The DateTime constructor throws ArgumentOutOfRangeException for impossible fields such
        /// as month 0, and DeserializeHeader wraps that exception.
        /// </summary>
        private DateTime DecodePatientBirthDate()
        {
            var date = new DateTime(header3.PatientData.Year, header3.PatientData.Month, header3.PatientData.Day);
            return date;
        }

        /// <summary>
        /// Only whole seconds are stored, so the start time has no sub-second part.
        /// </summary>
        private DateTime DecodeRecordingStartTime()
        {
            var date = new DateTime(header3.AcquisitionDatetime.Year, header3.AcquisitionDatetime.Month, header3.AcquisitionDatetime.Day,
                    header3.AcquisitionDatetime.Hour, header3.AcquisitionDatetime.Minute, header3.AcquisitionDatetime.Second);
            return date;
        }
        #endregion
    }
}
