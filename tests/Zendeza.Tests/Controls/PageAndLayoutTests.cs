/*
 * Unit tests for three helpers: the page conversions between pixels, time and sample indices, the
 * layout of montage lines on relative baselines in normal and zoomed views, and the ticks of a
 * time axis. The page tests use a 10-second page mapped onto 1000 pixels unless a test says
 * otherwise, so 100 px stands for one second. The layout tests build their montage lines through a
 * helper that connects electrodes only to lines meant to be present. They then read the offsets,
 * baselines and mouse hits back from the resulting groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Tests.Controls
{
    public class PageSampleExtensionTests
    {
        static readonly DateTime Begin = new DateTime(2024, 1, 1, 10, 0, 0);
        static readonly TimeSpan Length = TimeSpan.FromSeconds(10);

        [Fact]
        public void PixelAndTimeMapBothWays()
        {
            // 250 px of a 1000 px page is a quarter of 10 s, so 2.5 s after Begin. The reverse
            // mapping is compared to 6 decimals because it goes through doubles.
            Assert.Equal(Begin.AddSeconds(2.5), 250.0.PositionToDateTime(Begin, Length, 1000));
            Assert.Equal(250.0, Begin.AddSeconds(2.5).DateTimeToPosition(Begin, Length, 1000), 6);
            // Widths convert without the page start: 100 / 1000 × 10 s = 1 s, and back again.
            Assert.Equal(TimeSpan.FromSeconds(1), 100.0.WidthToTimeSpan(Length, 1000));
            Assert.Equal(100.0, TimeSpan.FromSeconds(1).TimeSpanToWidth(Length, 1000), 6);
        }

        [Fact]
        public void CursorSnapsToTheNearestSampleOnlyWhenSamplesAreGiven()
        {
            // 11 samples over 1000 px: one sample every 100 px
            Assert.Equal(Begin.AddSeconds(1.49), 149.0.CalculateCursorPosition(Begin, Length, 1000));
            // With 11 samples there are 10 gaps of 100 px each. At 149 px the position is 1.49
            // samples and snaps back to sample 1, which is 1 s. At 150 px it is 1.5 samples and
            // the test expects sample 2, which is 2 s.
            Assert.Equal(Begin.AddSeconds(1), 149.0.CalculateCursorPosition(Begin, Length, 1000, 11));
            Assert.Equal(Begin.AddSeconds(2), 150.0.CalculateCursorPosition(Begin, Length, 1000, 11));
        }

        [Fact]
        public void SampleIndexRoundsToTheNearestSample()
        {
            // The same arithmetic without time: the pixel is divided by 100 px per sample and
            // rounded to the nearest index.
            Assert.Equal(1, 149.0.PositionToSample(1000, 11));
            Assert.Equal(2, 150.0.PositionToSample(1000, 11));
            // Sample 3 × 100 px per sample = 300 px.
            Assert.Equal(300.0, 3.SampleToPosition(1000, 11));
        }

        [Fact]
        public void SamplePositionKeepsTheFractionOfAPixel()
        {
            // 1001 samples over 100 px: one sample every 0.1 px
            Assert.Equal(0.5, 5.SampleToPosition(100, 1001), 9);
        }

        [Fact]
        public void DegeneratePagesMapToTheOrigin()
        {
            // A zero width, a zero page length or a single sample (no gaps to divide by) all map
            // to the origin instead of dividing by zero. Only a negative width is rejected, with
            // ArgumentException.
            Assert.Equal(Begin, 500.0.PositionToDateTime(Begin, Length, 0));
            Assert.Equal(0, Begin.AddSeconds(5).DateTimeToPosition(Begin, TimeSpan.Zero, 1000));
            Assert.Equal(0, 500.0.PositionToSample(1000, 1));
            Assert.Throws<ArgumentException>(() => 1.0.PositionToSample(-1, 10));
        }
    }

    public class LineGroupExtensionsTests
    {
        // One recorded (present) line per entry, in the given group; a negative group gives a line whose
        // electrodes are not in the recording, in group -g-1.
        static List<MontageLine> Lines(params int[] groupOfLine) =>
            groupOfLine.Select((g, i) =>
            {
                // A negative entry g is folded to group -g-1, so -1 puts an absent line in group
                // 0.
                var line = new MontageLine { ID = i, GroupIndex = g < 0 ? -g - 1 : g };
                // Only present lines get electrodes. The unconnected line is the one reported with
                // IsPresent false.
                if (g >= 0)
                    line.Connect(Electrode("E" + i), Electrode("Ref"), ReferenceType.G2);
                return line;
            }).ToList();

        static Electrode Electrode(string label) => new Electrode
        {
            Active = true, Type = ElectrodeType.Monopolar, SampleFrequency = 256,
            InvertingInputLabel = label, NotInvertingInputLabel = label
        };

        [Fact]
        public void NormalLayoutGivesEachLineABaselineAndACollapsedGroupOne()
        {
            var lines = Lines(0, 0, 1, 1, 1);
            // Group "a" stays open and group "b" is collapsed by its true flag.
            var groups = lines.InitializeNormalOffsetGroups(new List<string> { "a", "b" }, new[] { false, true });

            // 2 lines + 1 collapsed group = 3 baselines, at 1/4, 2/4, 3/4 of the height
            Assert.Equal(3, groups.TotalNumberOfBaselines());
            // Three baselines are placed at (i+1)/(n+1) of the height with n = 3, so at 0.25, 0.5
            // and 0.75.
            Assert.Equal(new[] { 0.25, 0.5, 0.75 }, groups.AbsoluteBaselines(1.0));
            // Line indices run on across groups in list order: group a holds 0 and 1, group b
            // holds 2 to 4.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, groups.SelectMany(g => g.LineProperties).Select(l => l.Index));
            // Every line of the collapsed group is drawn on that group's single baseline, at 0.75.
            Assert.All(groups[1].LineProperties, l => Assert.Equal(0.75, l.Offset));
            // Neighbouring baselines are 1/(3+1) = 0.25 apart.
            Assert.Equal(0.25, groups.BaselineDistanceRelative(), 9);
        }

        [Fact]
        public void MouseFindsTheNearestBaselineAndItsGroup()
        {
            var groups = Lines(0, 0, 1, 1, 1).InitializeNormalOffsetGroups(new List<string> { "a", "b" }, new[] { false, true });

            Assert.Equal(1, groups.LinePropertyFromMousePosition(55, 100).Index);
            // A mouse at y = 90 is nearest 75, which is the collapsed group's baseline.
            Assert.Equal(2, groups.LinePropertyFromMousePosition(90, 100).Index); // collapsed group: its first line
            Assert.Same(groups[1], groups.LineGroupFromMousePosition(90, 100));
            // A mouse at y = 120 is below the height, so no line is found.
            Assert.Null(groups.LinePropertyFromMousePosition(120, 100));
            Assert.Same(groups[1], groups.LineGroupFromLineIndex(4));
        }

        [Fact]
        public void LinesMissingFromTheRecordingAreSkippedUnlessAsked()
        {
            // The middle line belongs to group 0 but has no electrodes in the recording.
            var groups = Lines(0, -1, 0).InitializeNormalOffsetGroups(new List<string> { "a" }, new[] { false });

            Assert.False(groups[0].LineProperties[1].IsPresent);
            Assert.Equal(0, groups.LinePropertyFromMousePosition(45, 100).Index);
            Assert.Equal(1, groups.LinePropertyFromMousePosition(45, 100, includeNotPresentLines: true).Index);
        }

        [Fact]
        public void ZoomLayoutSpreadsTheZoomedLinesBetweenTheCollapsedRest()
        {
            var groups = Lines(0, 0, 0, 0, 0, 0).InitializeZoomOffsetGroups(2, 2);

            Assert.Equal(3, groups.Count);
            Assert.True(groups[0].IsCollapsed);
            Assert.Equal(new[] { 2, 3 }, groups[1].LineProperties.Select(l => l.Index));
            // The four baselines sit at k/5. The collapsed group before takes 1/5, the zoomed
            // lines take 2/5 and 3/5, and the rest takes 4/5.
            Assert.Equal(new[] { 2.0 / 5, 3.0 / 5 }, groups[1].LineProperties.Select(l => l.Offset));
            Assert.Equal(new[] { 4, 5 }, groups[2].LineProperties.Select(l => l.Index));
            // 1 collapsed group + 2 zoomed lines + 1 group for the rest = 4 baselines.
            Assert.Equal(4, groups.TotalNumberOfBaselines());
        }

        [Fact]
        public void ZoomFromTheFirstTraceHasABaselineDistance()
        {
            // No line lies before the zoomed ones, yet the expected spacing is still one fifth of
            // the height.
            var groups = Lines(0, 0, 0, 0).InitializeZoomOffsetGroups(2, 0);

            Assert.Equal(1.0 / 5, groups.BaselineDistanceRelative(), 9);
        }

        [Fact]
        public void WithoutZoomAllLinesShareTheMiddleBaseline()
        {
            // With nothing zoomed, every line shares one group on the middle baseline, and the
            // spacing is 0.
            var groups = Lines(0, 0, 0).InitializeZoomOffsetGroups(0, 0);

            Assert.Single(groups);
            Assert.All(groups[0].LineProperties, l => Assert.Equal(0.5, l.Offset));
            Assert.Equal(0, groups.BaselineDistanceRelative());
        }

        [Fact]
        public void EmptyLayoutsAreRejected()
        {
            // An empty layout throws InvalidOperationException. A null layout throws
            // ArgumentNullException.
            Assert.Throws<InvalidOperationException>(() => new List<LineGroup>().TotalNumberOfBaselines());
            Assert.Throws<ArgumentNullException>(() => ((List<LineGroup>)null).AbsoluteBaselines(100));
        }
    }

    public class TimeDivisionHelperTests
    {
        [Fact]
        public void TicksFollowTheIntervalScale()
        {
            // The axis starts at 10:00:03, off any whole tick.
            var begin = new DateTime(2024, 1, 1, 10, 0, 3);

            // Over 7 s the ticks fall on every second from 10:00:03 through 10:00:10, so both page
            // ends are included. Over 30 s they fall on every 5 s, from 10:00:05 to 10:00:30, and
            // stay inside 10:00:03–10:00:33.
            Assert.Equal(Enumerable.Range(3, 8).Select(s => begin.Date.AddHours(10).AddSeconds(s)),
                TimeDivisionHelper.GetTimeDivisions(begin, TimeSpan.FromSeconds(7)));
            Assert.Equal(new[] { 5, 10, 15, 20, 25, 30 }.Select(s => begin.Date.AddHours(10).AddSeconds(s)),
                TimeDivisionHelper.GetTimeDivisions(begin, TimeSpan.FromSeconds(30)));
            // two hours: one tick every 10 minutes, from the start of the day
            var ticks = TimeDivisionHelper.GetTimeDivisions(begin, TimeSpan.FromHours(2));
            // The page runs from 10:00:03 to 12:00:03. Its ticks go from 10:10 to 12:00.
            Assert.Equal(begin.Date.AddHours(10).AddMinutes(10), ticks.First());
            Assert.Equal(begin.Date.AddHours(12), ticks.Last());
            // A zero-length page gives no ticks.
            Assert.Empty(TimeDivisionHelper.GetTimeDivisions(begin, TimeSpan.Zero));
        }
    }
}
