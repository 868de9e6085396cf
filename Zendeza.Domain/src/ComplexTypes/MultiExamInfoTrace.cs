/*
 * Settable record of an exam's recording metadata. It holds recording times and durations, section
 * and active electrode counts, sampling frequency, resolution bits, acquisition device, trace file
 * entries and impedance checks. The constructor only sets EegFileType to Header4, so both lists
 * start as null until assigned.
 */
using System;
using System.Collections.Generic;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.ComplexTypes
{
    public class MultiExamInfoTrace
    {
        public DateTime RecordingDate { get; set; }
        public DateTime RecordingBegin { get; set; }
        public DateTime RecordingEnd { get; set; }
        /// <summary>
        /// These obsolete properties are not linked to RecordingBegin or RecordingDate in this
        /// class, so each keeps whatever value it is given.
        /// </summary>
        [Obsolete("Use RecordingBegin instead")]
        public DateTime StartRecordingDate { get; set; }
        [Obsolete("Use RecordingDate instead")]
        public DateTime EndRecordingDate { get; set; }

        /// <summary>
        /// Durata totale in caso di esame interrotto
        /// </summary>
        public TimeSpan RecordingTotalDuration { get; set; }
        /// <summary>
        /// Durata effettiva in caso di esame interrotto
        /// </summary>
        public TimeSpan RecordingActualDuration { get; set; }

        public int NumberOfSections { get; set; }
        public bool IsReadOnly { get; set; }
        public EegFileType EegFileType { get; set; }
        public int NumberOfActiveElectrodes { get; set; }
        public int MainSamplingFrequency { get; set; }
        public int ResolutionBits { get; set; }
        public string AcquisitionDevice { get; set; }
        /// <summary>
        /// Each entry is a pair of strings, and the class gives neither item a meaning.
        /// </summary>
        public List<Tuple<string, string>> TraceFileInfoList { get; set; }
        public List<ImpedanceCheck> ImpedanceChecks { get; set; }

        public MultiExamInfoTrace()
        {
            EegFileType = EegFileType.Header4;
        }
    }
}
