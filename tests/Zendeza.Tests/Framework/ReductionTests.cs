/*
 * Tests that a reduction task survives a round trip through its XML serialization, and that a list
 * of intervals inverts into the gaps inside an overall range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;

namespace Zendeza.Tests.Framework
{
    public class ReductionTests
    {
        [Fact]
        public void ReductionTaskReadsBackWhatItWrites()
        {
            // The 250 ms part of the start checks that milliseconds survive serialization.
            var start = new DateTime(2024, 3, 1, 10, 0, 0, 250);
            var interval = new ReductionInterval(new Range<DateTime>(start, start.AddMinutes(2)), IntervalDataTypes.VideoEEG)
            {
                StartNote = "seizure", EndNote = "end", Trigger = "T1"
            };
            var archive = new ArchiveParameters { ResourceName = "R1", DatabaseName = "db", PatientID = 4, ExamID = 5, FileID = 6, UseSqlAuth = true };
            var task = new ReductionTask("nurse")
            {
                Groups = new[]
                {
                    new ReductionIntervalGroup
                    {
                        ProtocolName = "Epilepsy", ExamCommentMode = ExamCommentModes.Trigger, ExamDateTimeMode = ExamDateTimeModes.Real,
                        Combine = true, Intervals = new[] { interval },
                        SourceArchiveParameters = archive, DestinationArchiveParameters = new ArchiveParameters { ResourceName = "R2" }
                    }
                }
            };
            task.Files.Add("a.eeg");

            // The task is rebuilt from the XElement parsed from its own serialized text.
            var read = new ReductionTask(XElement.Parse(task.Serialize()));

            Assert.Equal(task.ID, read.ID);
            // Owner ID and username come back, the username being the one passed to the
            // constructor.
            Assert.Equal(task.Owner.ID, read.Owner.ID);
            Assert.Equal("nurse", read.Owner.Username);
            Assert.Equal(new[] { "a.eeg" }, read.Files);
            var group = read.Groups.Single();
            Assert.Equal(ExamCommentModes.Trigger, group.ExamCommentMode);
            Assert.Equal(ExamDateTimeModes.Real, group.ExamDateTimeMode);
            Assert.True(group.Combine);
            Assert.Equal("R1", group.SourceArchiveParameters.ResourceName);
            Assert.Equal(5, group.SourceArchiveParameters.ExamID);
            Assert.Equal("R2", group.DestinationArchiveParameters.ResourceName);
            var readInterval = group.Intervals.Single();
            // CompareTo returning 0 shows the rebuilt range matches the original, milliseconds
            // included.
            Assert.Equal(0, interval.CompareTo(readInterval));      // milliseconds kept
            Assert.Equal("seizure", readInterval.StartNote);
            // A VideoEEG interval carries a video interval that ends where the interval ends.
            Assert.Equal(start.AddMinutes(2), readInterval.VideoIntervals.Single().Max);
        }

        [Fact]
        public void IntervalsInvertInsideTheOverallRange()
        {
            var t0 = new DateTime(2024, 1, 1);
            var overall = new Range<DateTime>(t0, t0.AddHours(1));
            // The intervals are listed out of order, and the first one (40–70 min) runs past the
            // 60 min end of the overall range.
            var intervals = new List<ReductionInterval>
            {
                new ReductionInterval(new Range<DateTime>(t0.AddMinutes(40), t0.AddMinutes(70)), IntervalDataTypes.EEG),
                new ReductionInterval(new Range<DateTime>(t0.AddMinutes(10), t0.AddMinutes(20)), IntervalDataTypes.EEG),
            };

            // The gaps come out sorted: 0–10 and 20–40 min. No gap follows, because the clamped
            // first interval reaches the 60 min end.
            var gaps = intervals.Invert(overall);

            Assert.Equal(new[] { "0-10", "20-40" }, gaps.Select(g => $"{(g.Min - t0).TotalMinutes}-{(g.Max - t0).TotalMinutes}"));
            // A range wholly outside the overall range clamps to null.
            Assert.Null(overall.Clamp(new Range<DateTime>(t0.AddHours(2), t0.AddHours(3))));
        }
    }
}
