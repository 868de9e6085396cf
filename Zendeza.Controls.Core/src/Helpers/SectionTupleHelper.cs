using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Reflection;

namespace Zendeza.Controls.Core.Helpers
{
    public static class SectionTupleHelper
    {
        private static readonly ResourceManager resMgr = 
            Framework.Utility.ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        /// <summary>
        /// Converts a collection of Section into a list of tuples. Each tuple contains the description of the section
        /// (and its length in days), and the start and end that the section spans.
        /// </summary>
        public static List<Tuple<string, DateTime, DateTime>> ToTuple(this List<Section> sections)
        {
            DateTime minVal = sections.Min(s => s.StartTime);
            DateTime maxVal = sections.Max(s => s.EndTime);
            bool isSameDay = minVal.Year == maxVal.Year && minVal.Month == maxVal.Month && minVal.Day == maxVal.Day;

            return sections.Select(s =>
            {
                TimeSpan startTs = s.StartTime - minVal;
                TimeSpan endTs = s.EndTime - minVal;
                var text = string.Format(
                    resMgr.GetString(isSameDay ? "IntervalSelectionSameDayFormatString" : "IntervalSelectionMultiDayFormatString"),
                    startTs.Days + 1, s.StartTime, endTs.Days + 1, s.EndTime);
                return new Tuple<string, DateTime, DateTime>(text, s.StartTime, s.EndTime);
            }).ToList();
        }
    }
}
