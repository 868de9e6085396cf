/*
 * Adapts a CNS monitor recording to the EEG data-context interface so the rest of the program can
 * read it like any other trace. The constructor opens the signal reader and builds the section,
 * the video list and one electrode per channel from it. Afterwards the timing properties and
 * GetDecodedData keep going through that same reader. Every writing or raw-data member either does
 * nothing or throws NotSupportedException, and Dispose closes the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Moberg.CnsReader;
using Zendeza.Data.Common;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Data.EegMoberg
{
    /// <summary>
    /// Recording of a Moberg CNS monitor ("patient.info"). The videos come from the playlist.mbg beside it;
    /// the signal comes from the monitor's reader. The recording is read-only.
    /// </summary>
    public sealed class MobergCNSFileContext : IEegDataContext
    {
        private readonly CnsSignalReader reader;
        private readonly List<Section> sections;
        private List<VideoInfo> videos;

        public MobergCNSFileContext(string filePath, IReadOnlyCollection<string> videoFilePaths, FileOpenMode openMode)
        {
            FilePath = filePath;
            reader = new CnsSignalReader(filePath);
            // A single section spans the whole recording with a zero offset, so RecordingBegin and
            // RecordingEnd are the reader's start and end times and ActualDuration is their
            // difference.
            sections = new List<Section> { new Section(reader.StartTime, reader.EndTime, TimeSpan.Zero) };
            // The video list is built from the folder that holds the recording file.
            videos = new VideoSegmentList(Path.GetDirectoryName(filePath)).Videos;
            EegInfo.Headbox = new Headbox { Name = "Moberg CNS", Description = "Moberg CNS monitor" };
            // Each reader channel becomes one active monopolar electrode whose ID and acquire
            // position equal its index, so the third channel gets ID 2, and whose inverting label
            // is empty.
            Connect = new Connect(EegInfo.Headbox.Name, reader.Channels.Select((c, i) => new Electrode
            {
                ID = i,
                Active = true,
                Type = ElectrodeType.Monopolar,
                NotInvertingInputLabel = c.Label,
                InvertingInputLabel = string.Empty,
                Description = c.Label,
                SampleFrequency = c.SampleRate,
                AcquirePosition = i
            }).ToList());
        }

        public string FilePath { get; }
        public int ID { get; set; }
        public EegFileType EegFileType => EegFileType.Moberg;
        public DateTime RecordingDate => reader.StartTime;
        public DateTime RecordingBegin => sections.First().StartTime;
        public DateTime RecordingEnd => sections.Last().EndTime;
        public TimeSpan ActualDuration => RecordingEnd - RecordingBegin;
        public bool IsReadOnly => true;
        public EegInfo EegInfo { get; } = new EegInfo();
        public Connect Connect { get; set; }
        /// <summary>
        /// No sample count is kept; the property always reports zero.
        /// </summary>
        public long TotalSamplesInFile => 0;
        public List<Section> Sections => sections;
        /// <summary>
        /// Reading always gives null and assigning throws NotSupportedException.
        /// </summary>
        public BrainImage BrainImage { get => null; set => throw new NotSupportedException(); }
        public List<EventMarker> EventMarkers { get; set; } = new List<EventMarker>();
        public List<ImpedanceCheck> ImpedanceChecks { get; } = new List<ImpedanceCheck>();
        public List<VideoInfo> Videos { get => videos; set => videos = value; }
        public List<Montage> ArchivedMontages { get; } = new List<Montage>();
        public List<Montage> AsRecordedMontages { get; } = new List<Montage>();
        public Montage AllRecordedElectrodesMontage => null;
        public string LockingCpuName => string.Empty;
        public string LockingUserName => string.Empty;
        /// <summary>
        /// The length is read from disk on every call, so it throws if the file is gone.
        /// </summary>
        public long FileSize => new FileInfo(FilePath).Length;

        /// <summary>
        /// Handlers are accepted and dropped, so subscribers are never notified.
        /// </summary>
        public event EventHandler FileChanged { add { } remove { } }

        /// <summary>
        /// Nothing is written, and the call reports false whatever the flags.
        /// </summary>
        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false) => false;

        public void ResetAllRecordedMontage() { }

        /// <summary>
        /// Raw integer data is not offered by this context; only GetDecodedData returns samples.
        /// </summary>
        public List<int[]> GetRawDataCompressed(DateTime begin, TimeSpan duration) => throw new NotSupportedException();

        public List<int[]> GetRawData(DateTime begin, TimeSpan duration) => throw new NotSupportedException();

        public List<double[]> GetDecodedData(DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {
            // The reader's result is copied into a new list on each call, so every read goes back
            // to the reader.
            return reader.ReadSamples(begin, duration).ToList();
        }

        public void AppendRawData(List<int[]> rawData) => throw new NotSupportedException();

        public void AppendDecodedData(List<double[]> decodedData) => throw new NotSupportedException();

        public IEegDataContext CreateDuplicatedHeader(string pathDest, FileOpenMode destOpenMode) => throw new NotSupportedException();

        public byte[] GetDataBuffer(DateTime begin, TimeSpan duration) => throw new NotSupportedException();

        public void AppendDataBuffer(byte[] rawData) => throw new NotSupportedException();

        public void AppendSection(DateTime startTime) => throw new NotSupportedException();

        public void Dispose()
        {
            // Once the reader is closed, the properties and GetDecodedData that use it should not
            // be called.
            reader.Dispose();
        }
    }
}
