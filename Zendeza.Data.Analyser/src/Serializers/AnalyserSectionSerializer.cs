/*
 * Converts between a list of Section objects and the table of section boundaries stored in the
 * area a Descriptor4 points to. Each stored AnalyserSection4 marks where the next section begins,
 * both as its relative start in samples (Sample) and as its offset from recording start in samples
 * (Time). A record with both values zero ends the table. Serialize writes one record for each
 * section after the first, and Deserialize rebuilds the sections by pairing consecutive
 * boundaries, closing the last one with the file's total sample count. The recording start and the
 * sampling period fixed at construction drive every conversion between samples and times.
 */
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Common4.Structures;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Infrastructure.EegCommon.Analyser;

namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserSectionSerializer : IDisposable
    {
        private Descriptor4 Descriptor4;
        private SerializationHelper<AnalyserSection4> serializationHelper;
        private List<Section> analyserSections;
        private AnalyserSection4 analyserSection4;
        private Section analyserSection;
        private uint maxSectionsInFile;
        private TimeSpan samplingPeriod;
        private long totalSamplesInFile;
        private DateTime recordingStartTime;

        /// <summary>
        /// Leaves samplingPeriod at TimeSpan.Zero and totalSamplesInFile at 0, and both Serialize
        /// and Deserialize use those fields in their conversions.
        /// </summary>
        public AnalyserSectionSerializer(Descriptor4 descriptor4, DateTime recordingStartTime)
        {
            this.Descriptor4 = descriptor4;
            this.recordingStartTime = recordingStartTime;
        }

        public AnalyserSectionSerializer(Descriptor4 descriptor4, DateTime recordingStartTime, TimeSpan samplingPeriod, long totalSamplesInFile)
        {
            this.Descriptor4 = descriptor4;
            this.samplingPeriod = samplingPeriod;
            this.totalSamplesInFile = totalSamplesInFile;
            this.recordingStartTime = recordingStartTime;
        }

        public void Serialize(List<Section> sections, SafeStream stream)
        {
            serializationHelper = new SerializationHelper<AnalyserSection4>(stream);

            // A single section that starts at the recording start has no boundary to store, so
            // every slot up to MAX_SECTION is cleared and the method returns early.
            if (sections.Count == 1 && sections.First().StartTime == recordingStartTime)
            {
                for (int j = 0; j < (uint)MaxElementDefinitions.MAX_SECTION; j++)
                {
                    AnalyserSection4 emptyAnalyserSection4 = new AnalyserSection4()
                    {
                        Time = 0,
                    };
                    this.serializationHelper.SafeWrite(emptyAnalyserSection4, (int)(Descriptor4.Offset + j * System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserSection4))));
                }
                return;
            }
            // Slot count comes from the area length by integer division.
            maxSectionsInFile = this.Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;
            for (int i = 0; i < maxSectionsInFile; i++)
            {
                this.analyserSection4 = new AnalyserSection4();
                // Once no section follows slot i, an empty terminator is written and the loop
                // stops. With three sections, slots 0 and 1 hold the starts of sections 1 and 2,
                // and slot 2 is the terminator. Slots after the terminator are left untouched.
                if (i >= sections.Count - 1)
                {
                    serializationHelper.SafeWrite(this.analyserSection4, (int)(this.Descriptor4.Offset + i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserSection4))));
                    break;
                }
                else
                {
                    // Both values are narrowed to uint after conversion with the sampling period.
                    this.analyserSection4.Sample = (uint)sections[i + 1].StartTimeRelative.ToSamples(samplingPeriod);
                    this.analyserSection4.Time = (uint)(sections[i + 1].StartTime - recordingStartTime).ToSamples(samplingPeriod);
                    serializationHelper.SafeWrite(this.analyserSection4, (int)(this.Descriptor4.Offset + i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserSection4))));
                }
            }
        }

        public List<Section> Deserialize(SafeStream stream)
        {
            serializationHelper = new SerializationHelper<AnalyserSection4>(stream);
            this.analyserSections = new List<Section>();
            DateTime startDateTime = recordingStartTime;
            TimeSpan durationTotal = TimeSpan.Zero;
            TimeSpan timePassed = TimeSpan.Zero;
            this.maxSectionsInFile = this.Descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize;
            for (int i = 0; i < maxSectionsInFile; i++)
            {
                this.analyserSection4 = serializationHelper.SafeRead(this.Descriptor4.Offset + System.Runtime.InteropServices.Marshal.SizeOf(typeof(AnalyserSection4)) * i);
                // Sample holds the relative time reached at this boundary. The terminator uses the
                // file's total instead, so the last section runs to the end of the data.
                if (analyserSection4.Time != 0 || analyserSection4.Sample != 0)
                {
                    timePassed = ((long)analyserSection4.Sample).ToTimeSpan(samplingPeriod);
                }
                else
                { timePassed = totalSamplesInFile.ToTimeSpan(samplingPeriod); }
                // A section lasts for the relative time at its end minus the relative time at its
                // start. Example: with one boundary of Sample 4 s and Time 6 s and a 10 s total,
                // the first section runs from the start to +4 s. The second starts at +6 s and
                // ends at 6 + 10 − 4 = +12 s.
                var endDateTime = startDateTime + timePassed - durationTotal;
                // The third argument is the relative time already passed before this section
                // begins.
                Section analyserSection = new Section(startDateTime, endDateTime, durationTotal);
                analyserSections.Add(analyserSection);
                durationTotal = timePassed;
                //last section read
                if (analyserSection4.Time == 0 && analyserSection4.Sample == 0)
                {
                    break;
                }
                // The next start is taken from Time, so gaps in wall-clock time are kept (6 s
                // against 4 s in the example above).
                startDateTime = recordingStartTime + ((long)analyserSection4.Time).ToTimeSpan(samplingPeriod);
            }
            // Sections whose IsEmpty returns true are removed only when there are several; a lone
            // section is returned even if empty.
            if (analyserSections.Count > 1)
            {
                analyserSections.RemoveAll(s => s.IsEmpty());
            }
            return analyserSections;
        }

        /// <summary>
        /// Uses the helper created by an earlier Serialize or Deserialize call and ignores the
        /// stream argument. It writes a single empty record at Offset, which Deserialize reads as a
        /// terminator in slot 0.
        /// </summary>
        public void SerializeEmptyValue(SafeStream stream)
        {
            serializationHelper.SafeWrite(new AnalyserSection4() { Time = 0 }, Descriptor4.Offset);
        }

        public void Dispose()
        {
            this.serializationHelper = null;
        }
    }
}
