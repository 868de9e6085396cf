/*
 * Declares a disposable subset of the EEG context with recording times, actual duration and
 * decoded data for a time window. It has no save or append members.
 */
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IEegSignalReader : IDisposable
    {
        DateTime RecordingDate { get; }

        DateTime RecordingBegin { get; }

        DateTime RecordingEnd { get; }

        TimeSpan ActualDuration { get; }
        List<double[]> GetDecodedData(DateTime begin, TimeSpan duration, List<double[]> cache = null);
    }
}
