// Stand-in for the Moberg CNS monitor vendor's signal reader (its recording format is not available here).
// It opens the recording's patient.info file and reports a recording without channels and without samples.
using System;
using System.Collections.Generic;
using System.IO;

namespace Moberg.CnsReader
{
    public sealed class CnsSignalReader : IDisposable
    {
        public CnsSignalReader(string patientInfoPath)
        {
            if (!File.Exists(patientInfoPath))
                throw new FileNotFoundException("recording not found", patientInfoPath);
            StartTime = File.GetLastWriteTime(patientInfoPath);
        }

        public DateTime StartTime { get; }

        public DateTime EndTime => StartTime;

        public IReadOnlyList<CnsChannel> Channels { get; } = new CnsChannel[0];

        public int ChannelCount => Channels.Count;

        public double[][] ReadSamples(DateTime begin, TimeSpan duration)
        {
            return new double[ChannelCount][];
        }

        public void Dispose()
        {
        }
    }

    public sealed class CnsChannel
    {
        public string Label { get; set; }

        public int SampleRate { get; set; }
    }
}
