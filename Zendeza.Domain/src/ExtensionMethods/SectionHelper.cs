/*
 * Converts between an absolute DateTime and a relative TimeSpan across a list of sections, each
 * with absolute and relative start and end times. ToAbsolute clamps out-of-range input using the
 * first and last sections, so the list is used as if in time order. ToRelative does not clamp and
 * throws for any time outside every section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.Domain.ExtensionMethods
{
    [Obsolete]
    public static class SectionHelper
    {
        public static DateTime ToAbsolute(this List<Section> sections, TimeSpan timeRelative)
        {
            if (timeRelative > sections.Last().EndTimeRelative)
                return sections.Last().EndTime;

            if (timeRelative < TimeSpan.Zero)
                return sections.First().StartTime;

            var section = sections.Find(s => s.StartTimeRelative <= timeRelative && timeRelative <= s.EndTimeRelative);

            if (section == null)
                throw new InvalidOperationException("no section in the collection contains the time relative passed");

            // Adds the offset within the matching section: StartTime 10:00, StartTimeRelative 5
            // min and timeRelative 7 min give 10:02. A time that falls in a gap between sections
            // throws, and an empty list throws from Last.
            return section.StartTime + timeRelative - section.StartTimeRelative;
        }

        public static TimeSpan ToRelative(this List<Section> sections, DateTime timeAbsolute)
        {
            var section = sections.Find(s => s.StartTime <= timeAbsolute && timeAbsolute <= s.EndTime);

            if (section == null)
                throw new InvalidOperationException("no section in the collection contains the time absolute passed");

            return section.StartTimeRelative + (timeAbsolute - section.StartTime);
        }
    }
}
