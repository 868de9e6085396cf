/*
 * Checks two helpers: one turns a list of sections into label, start and end tuples, and the other
 * gives the folder where HFO statistics are written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Domain.Entities;

namespace Zendeza.Tests.Controls
{
    public class SectionsAndExportTests
    {
        static Section Section(DateTime start, DateTime end) => new Section(start, end, TimeSpan.Zero);

        [Fact]
        public void SectionsBecomeSelectableIntervalsNamedByDayAndTime()
        {
            var day = new DateTime(2024, 3, 1);
            // Sections within one day are labelled by times alone; the overnight section runs from
            // hour 23 to hour 47.5, so its label numbers the days from the first.
            var sameDay = new List<Section> { Section(day.AddHours(10), day.AddHours(10.5)), Section(day.AddHours(11), day.AddHours(12)) }.ToTuple();
            var overNight = new List<Section> { Section(day.AddHours(23), day.AddHours(47.5)) }.ToTuple();

            Assert.Equal("10:00 - 10:30", sameDay[0].Item1);
            Assert.Equal(day.AddHours(11), sameDay[1].Item2);
            Assert.Equal(day.AddHours(12), sameDay[1].Item3);
            Assert.Equal("Day 1 23:00 - day 2 23:30", overNight[0].Item1);
        }

        [Fact]
        public void HfoStatisticsGoIntoTheirFolderUnderTheDocumentsFolder()
        {
            // The test checks that the folder exists after the call, under the user's Personal
            // folder at the path asserted below.
            string folder = DataExportHelper.GetBrainQuickHfoStatisticsCalculationFolder();

            Assert.True(Directory.Exists(folder));
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Zendeza", "BrainQuickEEG", "Hfo statistics calculations"), folder);
        }
    }
}
