/*
 * Declares a disposable, saveable view of one EEG recording file. It exposes header facts such as
 * file type, recording times, size, lock holder and a read-only flag, plus sections, event
 * markers, impedance checks, videos and montages. Signal data for a time window can be read as raw
 * integer arrays, decoded double arrays or a byte buffer, and each form has a matching Append
 * method. CreateDuplicatedHeader returns a new context at another path, opened in the given mode.
 */
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IEegDataContext : IDataContext, IDisposable
    {
        string FilePath { get; }

        int ID { get; set; }

        EegFileType EegFileType { get; }

        DateTime RecordingDate { get; }

        DateTime RecordingBegin { get; }

        DateTime RecordingEnd { get; }

        TimeSpan ActualDuration { get; }

        bool IsReadOnly { get; }

        EegInfo EegInfo { get; }

        Connect Connect { get; set; }

        long TotalSamplesInFile { get; }

        List<Section> Sections { get; }

        BrainImage BrainImage { get; set; }

        List<EventMarker> EventMarkers { get; set; }

        List<ImpedanceCheck> ImpedanceChecks { get; }

        List<VideoInfo> Videos { get; set; }

        List<Montage> ArchivedMontages { get; }

        List<Montage> AsRecordedMontages { get; }

        Montage AllRecordedElectrodesMontage { get; }

        string LockingCpuName { get; }

        string LockingUserName { get; }

        long FileSize { get; }

        [Obsolete]
        void ResetAllRecordedMontage();

        [Obsolete]
        List<int[]> GetRawDataCompressed(DateTime begin, TimeSpan duration);
        List<int[]> GetRawData(DateTime begin, TimeSpan duration);
        /// <summary>
        /// The cache list is optional and defaults to null, so callers may leave it out.
        /// </summary>
        List<double[]> GetDecodedData(DateTime begin, TimeSpan duration, List<double[]> cache = null);

        void AppendRawData(List<int[]> rawData);
        void AppendDecodedData(List<double[]> decodedData);

        IEegDataContext CreateDuplicatedHeader(string pathDest, FileOpenMode destOpenMode);

        byte[] GetDataBuffer(DateTime begin, TimeSpan duration);

        void AppendDataBuffer(byte[] rawData);

        void AppendSection(DateTime startTime);

        event EventHandler FileChanged;
    }
}
