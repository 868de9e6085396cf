/*
 * Joins the sections of every file context into one list, in context order, and converts between
 * relative and absolute times over it. Relative times past the last section's end clamp to that
 * end, and negative ones clamp to the first section's start. A time that falls in no section
 * throws, and the first matching section in the joined order is used.
 */
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Data.Eeg4.Helpers
{
    /// <summary>
    /// utilities to locate information from a Section collection
    /// </summary>
    [Obsolete]
    public class TimeAdapter
    {
        private List<EegFileContext4> eegFileContext4List;
        private List<Section> sections;

        public TimeAdapter(List<EegFileContext4> eegFileContext4List)
        {
            this.eegFileContext4List = eegFileContext4List;
            // Sections are gathered once here. Sections added to a context later are not seen, and
            // an empty result makes ToAbsolute throw at Last.
            sections = new List<Section>();
            foreach (var item in eegFileContext4List)
            {
                sections.AddRange(item.Sections);
            }
        }

        public DateTime ToAbsolute(TimeSpan timeRelative)
        {
            if (timeRelative > sections.Last().EndTimeRelative)
            {
                return sections.Last().EndTime;
            }

            if (timeRelative < TimeSpan.Zero)
            {
                return sections.First().StartTime;
            }

            var section = sections.Find(s => s.StartTimeRelative <= timeRelative && timeRelative <= s.EndTimeRelative);
            if (section == null)
            {
                throw new InvalidOperationException("no section in the collection contains the time relative passed");
            }
            // Example: relative 45 s in a section starting at 10:00:00 with StartTimeRelative 30 s
            // gives 10:00:15.
            return section.StartTime + timeRelative - section.StartTimeRelative;
        }

        public TimeSpan ToRelative(DateTime timeAbsolute)
        {
            var section = sections.Find(s => s.StartTime <= timeAbsolute && timeAbsolute <= s.EndTime);
            if (section == null)
            {
                throw new InvalidOperationException("no section in the collection contains the time absolute passed");
            }
            // Adds the time elapsed since the section's start to its relative start, the inverse
            // of ToAbsolute.
            return section.StartTimeRelative + (timeAbsolute - section.StartTime);
        }
    }
}
