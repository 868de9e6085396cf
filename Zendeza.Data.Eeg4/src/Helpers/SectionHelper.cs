/*
 * Maps times between absolute clock values and relative offsets along a list of sections. A
 * relative time is found in the section whose relative range holds it and offset from that
 * section's absolute start; an absolute time is mapped the reverse way. Relative times past the
 * last section clamp to its end, and negative ones clamp to the first section's start. Times that
 * fall in no section throw. Lookups scan in list order, so where two ranges share a boundary the
 * earlier section wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.Eeg4.Helpers
{
    /// <summary>
    /// utilities to locate information from a Section collection
    /// </summary>
    [Obsolete]
    public sealed class SectionHelper
    {
        /// <summary>
        /// The caller's list is kept by reference, so later changes the caller makes to it are seen
        /// here.
        /// </summary>
        private readonly List<Section> sectionList;
        public Section this[int index]
        {
            get
            {
                return sectionList[index];
            }
        }

        public int IndexOf(Section section)
        {
            return sectionList.IndexOf(section);
        }

        public SectionHelper(List<Section> sectionList)
        {
            this.sectionList = sectionList;
        }

        /// <summary>
        /// Returns null when no section's inclusive start-to-end range contains the time.
        /// </summary>
        public Section GetByDateTime(DateTime dateTime)
        {
            return sectionList.FirstOrDefault(s => s.StartTime <= dateTime && dateTime <= s.EndTime);
        }

        public DateTime GetAbsoluteTimeFromRelative(TimeSpan timeRelative)
        {
            // Last and First throw on an empty list, so the clamping needs at least one section.
            if (timeRelative > sectionList.Last().EndTimeRelative)
            {
                return sectionList.Last().EndTime;
            }

            if (timeRelative < TimeSpan.Zero)
            {
                return sectionList.First().StartTime;
            }

            var section = sectionList.Find(s => s.StartTimeRelative <= timeRelative && timeRelative <= s.EndTimeRelative);
            if (section == null)
            {
                throw new InvalidOperationException("no section in the collection contains the time relative passed");
            }
            // Example: a section starting at 10:00:00 with StartTimeRelative 30 s maps a relative
            // time of 45 s to 10:00:15.
            return section.StartTime + timeRelative - section.StartTimeRelative;
        }

        public TimeSpan GetRelativeTimeFromAbsolute(DateTime timeAbsolute)
        {
            var section = sectionList.Find(s => s.StartTime <= timeAbsolute && timeAbsolute <= s.EndTime);
            if (section == null)
            {
                throw new InvalidOperationException("no section in the collection contains the time absolute passed");
            }
            // Inverse of the mapping above: 10:00:15 in that section gives 30 s + 15 s = 45 s.
            return section.StartTimeRelative + (timeAbsolute - section.StartTime);
        }

        /// <summary>
        /// Uses the same inclusive range test as GetRelativeTimeFromAbsolute, but returns false
        /// instead of throwing.
        /// </summary>
        public bool IsAbsoluteTimeInSections(DateTime timeAbsolute)
        {
            var section = sectionList.Find(s => s.StartTime <= timeAbsolute && timeAbsolute <= s.EndTime);
            return section != null;
        }
    }
}
