/*
 * Maps between sample indices, recording-relative time spans and absolute date-times by finding
 * the section whose half-open interval contains the given time: start inclusive, end exclusive. A
 * sample goes through relative time using the sampling frequency, then through the section lookup.
 * When no section matches, the throwing methods raise InvalidOperationException, while the Try
 * methods log an error and return false with a placeholder result. Find returns the first match in
 * list order, so where sections overlap, the earliest listed one wins.
 */
using System;
using System.Collections.Generic;

using Common.Logging;

using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4.ExtensionMethods
{
    static class SectionsExtensionMethods
    {
        /// <summary>
        /// Only the Try methods write to this logger, once per failed lookup.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        public static DateTime GetAbsoluteTimeFromSample(this List<Section> sections, long sample, long samplingFrequency)
        {
            return sections.GetAbsoluteTimeFromRelative(GetRelativeTimeFromSample(sample, samplingFrequency));
        }

        public static long GetSampleFromAbsoluteTime(this List<Section> sections, DateTime dateTime, long samplingFrequency)
        {
            return sections.GetRelativeTimeFromAbsolute(dateTime).ToSamples(samplingFrequency);
        }


        /// <summary>
        /// Example: a section starting at 10:00:00 with StartTimeRelative 00:05:00 maps 10:02:00 to
        /// 00:05:00 + 00:02:00 = 00:07:00. A time equal to a section's EndTime is not inside that
        /// section, so the exact end of the last section throws.
        /// </summary>
        public static TimeSpan GetRelativeTimeFromAbsolute(this List<Section> sections, DateTime timeAbsolute)
        {
            var currentSection = sections.Find(s => s.StartTime <= timeAbsolute && timeAbsolute < s.EndTime);

            if (currentSection == null)
                throw new InvalidOperationException("no section in the collection contains the time absolute passed");

            return currentSection.StartTimeRelative + (timeAbsolute - currentSection.StartTime);
        }

        public static DateTime GetAbsoluteTimeFromRelative(this List<Section> sections, TimeSpan timeRelative)
        {
            var currentSection = sections.Find(s => s.StartTimeRelative <= timeRelative && timeRelative < s.EndTimeRelative);

            if (currentSection == null)
                throw new InvalidOperationException("no section in the collection contains the time relative passed");

            // This is the inverse of the absolute-to-relative formula: with the same section,
            // 00:07:00 gives 10:00:00 + 00:07:00 − 00:05:00 = 10:02:00.
            return currentSection.StartTime + timeRelative - currentSection.StartTimeRelative;
        }

        public static bool TryGetAbsoluteTimeFromSample(this List<Section> sections, long sample, long samplingFrequency, out DateTime result)
        {
            return sections.TryGetAbsoluteTimeFromRelative(GetRelativeTimeFromSample(sample, samplingFrequency), out result);
        }

        public static bool TryGetSampleFromAbsoluteTime(this List<Section> sections, DateTime dateTime, long samplingFrequency, out long result)
        {
            TimeSpan timeSpan;
            if (sections.TryGetRelativeTimeFromAbsolute(dateTime, out timeSpan))
            {
                result = timeSpan.ToSamples(samplingFrequency);
                return true;
            }
            // The out value must be assigned, but 0 is also a valid sample, so callers must check
            // the returned bool.
            result = 0;
            return false;
        }


        public static bool TryGetRelativeTimeFromAbsolute(this List<Section> sections, DateTime timeAbsolute, out TimeSpan result)
        {
            var currentSection = sections.Find(s => s.StartTime <= timeAbsolute && timeAbsolute < s.EndTime);

            if (currentSection == null)
            {
                result = TimeSpan.Zero;
                log.Error(string.Format("no section in the collection contains the time absolute passed [{0}]", timeAbsolute));
                return false;
            }

            result = currentSection.StartTimeRelative + (timeAbsolute - currentSection.StartTime);
            return true;
        }

        public static bool TryGetAbsoluteTimeFromRelative(this List<Section> sections, TimeSpan timeRelative, out DateTime result)
        {
            var currentSection = sections.Find(s => s.StartTimeRelative <= timeRelative && timeRelative < s.EndTimeRelative);

            if (currentSection == null)
            {
                // DateTime.MinValue only fills the out parameter; the false return is what signals
                // the failure.
                result = DateTime.MinValue;
                log.Error(string.Format("no section in the collection contains the time relative passed [{0}]", timeRelative));
                return false;
            }
            result = currentSection.StartTime + timeRelative - currentSection.StartTimeRelative;
            return true;
        }





        /// <summary>
        /// Both sample-based entry points use this, so the throwing path and the Try path convert
        /// samples in the same way.
        /// </summary>
        private static TimeSpan GetRelativeTimeFromSample(long sample, long samplingFrequency)
        {
            return sample.ToTimeSpan(samplingFrequency);
        }
    }
}
