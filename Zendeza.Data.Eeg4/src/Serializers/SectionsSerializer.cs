/*
 * Converts between a table of Segment4 records stored at descriptor4's offset and a list of
 * Section objects with absolute start and end times. Each record holds a position in the stored
 * samples (Sample) and an offset from recordingStartTime in samples (Time). Deserialize pairs
 * consecutive records into sections, and Serialize writes sections back as records across
 * maxSegment slots. A record with Time and Sample both zero ends the table. A table holding only
 * that record is what SerializeEmptyValue writes, and Deserialize reads it as one section covering
 * the whole file.
 */
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using Common.Logging;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal class SectionsSerializer : StreamSerializerBase
    {
        private readonly Descriptor4 descriptor4;
        /// <summary>
        /// Number of Segment4 slots in the table. Reads stop at this count and writes pad up to it.
        /// </summary>
        private readonly int maxSegment;
        private readonly long samplingFrequency;
        private readonly DateTime recordingStartTime;
        /// <summary>
        /// Default record, used as the table terminator and to fill unused slots.
        /// </summary>
        private readonly Segment4 emptySegment4 = new Segment4();
        private readonly SerializationHelper<Segment4> serializationHelper;

        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private static readonly string className = "SectionsSerializer";

        public SectionsSerializer(SafeStream safeStream, long samplingFrequency, DateTime recordingStartTime,
            Descriptor4 descriptor4, int maxSegment)
            : base(safeStream)
        {
            this.samplingFrequency = samplingFrequency;
            this.recordingStartTime = recordingStartTime;
            this.descriptor4 = descriptor4;
            this.maxSegment = maxSegment;

            DescriptorHelper.Validate(descriptor4, "TRONCA", true, true);
            serializationHelper = new SerializationHelper<Segment4>(safeStream);
        }

        public List<Section> Deserialize(long totalSamplesInFile)
        {
            List<Segment4> segments4 = new List<Segment4>();

            // Reads at most maxSegment records. The terminating all-zero record is added to the
            // list before the break, so the list ends with it whenever one is found.
            for (int i = 0; i < maxSegment; ++i)
            {
                Segment4 segment4 = serializationHelper.SafeRead(descriptor4.Offset + Marshal.SizeOf<Segment4>() * i);
                log.TraceFormat("segment4: time {0} sample {1} diff {2}", segment4.Time, segment4.Sample, segment4.Time - segment4.Sample);
                segments4.Add(segment4);
                if (segment4.Time == 0 && segment4.Sample == 0)
                {
                    break;
                }
            }

            // If maxSegment records were read without a terminator, a default record is appended.
            // The last entry then acts as the end marker for the pairing loop below.
            if (segments4.Count > 0 && (segments4[segments4.Count - 1].Time != 0 || segments4[segments4.Count - 1].Sample != 0))
            {
                segments4.Add(new Segment4());
            }

            List<Section> sections = new List<Section>();

            // Only a terminator means there are no recorded breaks, so one section spans
            // totalSamplesInFile samples from the recording start, with a zero relative start.
            if (segments4.Count == 1)
            {
                sections.Add(new Section(recordingStartTime, recordingStartTime + ((long)totalSamplesInFile).ToTimeSpan(samplingFrequency), TimeSpan.Zero));
            }
            else
            {
                // Data before the first record's Sample has no record of its own, so it becomes a
                // leading section that starts at recordingStartTime. Serialize drops that section
                // again for the same reason.
                if (segments4[0].Sample > 0)
                {
                    DateTime endTime = recordingStartTime + ((long)segments4[0].Sample).ToTimeSpan(samplingFrequency);
                    sections.Add(new Section(recordingStartTime, endTime, TimeSpan.Zero));
                }

                // Record i-1 opens a section at its Time offset. The section lasts until the next
                // record's Sample, or, for the last real record, until totalSamplesInFile. Example
                // in samples: with records {Sample 1000, Time 5000} and then the terminator, and
                // 3000 samples in the file, the leading section covers 0 to 1000. This loop then
                // adds one from 5000 to 5000 + 3000 - 1000 = 7000, with relative start 1000.
                for (int i = 1; i < segments4.Count; ++i)
                {
                    DateTime startTime = recordingStartTime + ((long)segments4[i - 1].Time).ToTimeSpan(samplingFrequency);
                    DateTime endTime = recordingStartTime;

                    if (i == (segments4.Count - 1))
                    {
                        endTime += (segments4[i - 1].Time + totalSamplesInFile - segments4[i - 1].Sample).ToTimeSpan(samplingFrequency);
                    }
                    else
                    {
                        endTime += ((long)(segments4[i - 1].Time + (segments4[i].Sample - segments4[i - 1].Sample))).ToTimeSpan(samplingFrequency);
                    }

                    // The relative start is the section's position within the stored samples, not
                    // within wall-clock time.
                    TimeSpan startTimeRelative = ((long)segments4[i - 1].Sample).ToTimeSpan(samplingFrequency);

                    sections.Add(new Section(startTime, endTime, startTimeRelative));
                }
            }

            // A single forward pass: where a section ends after the next one starts, its end is
            // cut back to that start and the overlap is logged.
            for (int i = 0; i < sections.Count - 1; ++i)
            {
                if (sections[i].EndTime > sections[i + 1].StartTime)
                {
                    log.ErrorFormat("SectionSerializer->Deserialize: found overlapped sections [{0}] and [{1}]", sections[i], sections[i + 1]);
                    sections[i].EndTime = sections[i + 1].StartTime;
                }
            }

            return sections;
        }

        public void Serialize(List<Section> sections)
        {
            // A lone section at the recording start is what Deserialize rebuilds from a lone
            // terminator, so only that first record is written and the other slots are left as
            // they were.
            if (sections.Count == 1 && sections.First().StartTime == recordingStartTime)
            {
                SerializeEmptyValue();
                return;
            }

            // Works on a copy, so removing the leading section leaves the caller's list unchanged.
            List<Section> sectionsToSet = new List<Section>(sections);

            // On reading, the leading section is implied by the first record's Sample, so it gets
            // no record here.
            if (sectionsToSet.First().StartTime == recordingStartTime)
            {
                sectionsToSet.RemoveAt(0);
            }

            Segment4 segment4 = new Segment4();

            // Sections beyond maxSegment are not written, and slots past the last section get the
            // terminator record. When every slot is used, no terminator is written, and
            // Deserialize then appends one itself.
            for (int i = 0; i < maxSegment; ++i)
            {
                if (i < sectionsToSet.Count)
                {
                    // Sample holds the relative start and Time the offset from recordingStartTime,
                    // both in samples and cast to uint, which is how Deserialize reads them back.
                    segment4.Sample = (uint)sectionsToSet[i].StartTimeRelative.ToSamples(samplingFrequency);
                    segment4.Time = (uint)(sectionsToSet[i].StartTime - recordingStartTime).ToSamples(samplingFrequency);
                    serializationHelper.SafeWrite(segment4, descriptor4.Offset + i * Marshal.SizeOf<Segment4>());
                }
                else
                {
                    serializationHelper.SafeWrite(emptySegment4, descriptor4.Offset + i * Marshal.SizeOf<Segment4>());
                }
            }
        }

        public void SerializeEmptyValue()
        {
            // Errors are logged and not rethrown, so the caller is not told that the write failed.
            try
            {
                serializationHelper.SafeWrite(emptySegment4, descriptor4.Offset);
            }
            catch (Exception exception)
            {
                log.Error(className + "->SerializeEmptyValue failed: " + exception.Message);
            }
        }
    }
}
