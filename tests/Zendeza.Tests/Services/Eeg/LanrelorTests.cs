/*
 * Checks conversion between file time and real time over EEG sections listed out of file order,
 * plus the total duration.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zendeza.Lanrelor.Common;
using Zendeza.Services.Dto;

namespace Zendeza.Tests.Services
{
    public class LanrelorTests
    {
        [Fact]
        public void FileTimeAndRealTimeAreConvertedOverTheSections()
        {
            var file = new Uri("file:///data/eeg_0001.trc");
            var t = new DateTime(2024, 3, 5, 10, 0, 0);
            // the second section was recorded an hour after the first but follows it in the file
            var sections = new List<EegSectionInfo>
            {
                new EegSectionInfo { Begin = t.AddHours(1), FileBegin = t.AddMinutes(1), Duration = TimeSpan.FromMinutes(1), Source = file },
                new EegSectionInfo { Begin = t, FileBegin = t, Duration = TimeSpan.FromMinutes(1), Source = file }
            };
            var real = DateTime.MinValue;
            var fileTime = TimeSpan.Zero;

            // 90 s of file time lies 30 s into the second minute of the file, which belongs to the
            // section recorded at t + 1 h.
            Assert.True(sections.GetRealDateTime(ref real, TimeSpan.FromSeconds(90), file));
            Assert.Equal(t.AddHours(1).AddSeconds(30), real);
            Assert.True(sections.GetFileDateTime(ref fileTime, out var section, t.AddHours(1).AddSeconds(30)));
            Assert.Equal((TimeSpan.FromSeconds(90), t.AddHours(1)), (fileTime, section.Begin));
            // t + 30 min falls between the two recorded sections, so it has no file time.
            Assert.False(sections.GetFileDateTime(ref fileTime, out section, t.AddMinutes(30)));
            // The duration is the sum of both one-minute sections.
            Assert.Equal(TimeSpan.FromMinutes(2), sections.GetDuration());
        }
    }
}
