/*
 * Reads raw and decoded sample data for a time window that can span several EEG data contexts. The
 * contexts that overlap the window are sorted by RecordingBegin. Each one supplies the slice from
 * the current cursor up to the next context's start, and the slices are joined with
 * ConcatenateArrays. The obsolete compressed path instead clips each context's window in
 * section-relative time.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Eeg.ExtensionMethods;
using Zendeza.Framework.Utility;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.ExtensionMethods;

namespace Zendeza.Data.Eeg.MultiManagers
{
    class MultiRawDataManager
    {
        private MultiEegContext eegFileContextList;

        internal MultiRawDataManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        [Obsolete]
        internal List<int[]> GetByIntervalCompressed(DateTime begin, TimeSpan duration)
        {
            var eegFileContext4s = eegFileContextList.GetOverlappedEegFileContextCompressed(begin, duration);
            eegFileContext4s.Sort((e1, e2) => e1.RecordingBegin.CompareTo(e2.RecordingBegin));

            List<int[]> result = new List<int[]>();

            foreach (var p in eegFileContext4s)
            {
                Tuple<DateTime, TimeSpan> interval = GetActualIntervalByIntervalCompressed(p, begin, duration);
                var tmp = p.GetRawDataCompressed(interval.Item1, interval.Item2);
                result = result.Count == 0 ? tmp : result.ConcatenateArrays(tmp);
            }

            return result;
        }

        [Obsolete]
        private Tuple<DateTime, TimeSpan> GetActualIntervalByIntervalCompressed(IEegDataContext eegFileContext4, DateTime begin, TimeSpan duration)
        {
            // The duration is counted in section-relative time. Begin is mapped to a relative
            // offset, the duration is added, and the sum is mapped back to an absolute end, so the
            // end is measured along the sections rather than as begin plus duration in clock time.
            TimeSpan relativeBegin = eegFileContextList.Sections.ToRelative(begin);
            DateTime sectionEnd = eegFileContextList.Sections.ToAbsolute(relativeBegin + duration);

            // Clamps the window to this context's recording by taking the later of the two begins
            // and the earlier of the two ends. The returned length is the relative distance
            // between them.
            DateTime dateTimeBegin = begin > eegFileContext4.RecordingBegin ? begin : eegFileContext4.RecordingBegin;
            DateTime dateTimeEnd = sectionEnd < eegFileContext4.RecordingEnd ? sectionEnd : eegFileContext4.RecordingEnd;

            TimeSpan endRelative = eegFileContextList.Sections.ToRelative(dateTimeEnd);
            TimeSpan beginRelative = eegFileContextList.Sections.ToRelative(dateTimeBegin);

            return new Tuple<DateTime, TimeSpan>(dateTimeBegin, endRelative - beginRelative);
        }

        internal List<int[]> GetByInterval(DateTime begin, TimeSpan duration)
        {
            // FindAll returns a new list, so sorting it below leaves EegDataContexts in its own
            // order. The overlap test is strict, so a context that ends exactly at begin is left
            // out.
            List<IEegDataContext> eegFileContext4s = eegFileContextList.EegDataContexts.FindAll(e => e.RecordingEnd > begin && e.RecordingBegin < begin + duration);
            if (eegFileContext4s.Count == 0)
            {
                // When no context overlaps the window, the whole request goes to the first
                // context.
                return eegFileContextList.EegDataContexts.First().GetRawData(begin, duration);
            }

            eegFileContext4s.Sort((e1, e2) => e1.RecordingBegin.CompareTo(e2.RecordingBegin));
            List<int[]> result = new List<int[]>();
            DateTime tempBegin = begin;
            // Example: for a window from 10:00 to 10:10 with context A at 09:50–10:04 and B at
            // 10:03–10:20, A is asked for 10:00–10:03 and B for 10:03–10:10. The later context
            // takes the overlap, and the last context always runs to the window end.
            for (int i = 0; i < eegFileContext4s.Count; i++)
            {
                DateTime tempeEnd;
                if (i == eegFileContext4s.Count - 1)
                {
                    tempeEnd = begin + duration;
                }
                else
                {
                    tempeEnd = eegFileContext4s[i + 1].RecordingBegin;
                }
                var tmp = eegFileContext4s[i].GetRawData(tempBegin, tempeEnd - tempBegin);
                // The first slice is taken as it is, and each later slice is joined onto the
                // result.
                result = result.Count == 0 ? tmp : result.ConcatenateArrays(tmp);
                tempBegin = tempeEnd;
            }

            return result;
        }

        /// <summary>
        /// Uses the same slicing as GetByInterval, but each context decodes its slice with the
        /// given cache. The no-overlap fallback passes null instead of the cache.
        /// </summary>
        internal List<double[]> GetDecodedByInterval(DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {

            List<IEegDataContext> eegFileContext4s = eegFileContextList.EegDataContexts.FindAll(e => e.RecordingEnd > begin && e.RecordingBegin < begin + duration);
            if (eegFileContext4s.Count == 0)
            {
                return eegFileContextList.EegDataContexts.First().GetDecodedData(begin, duration, null);
            }

            eegFileContext4s.Sort((e1, e2) => e1.RecordingBegin.CompareTo(e2.RecordingBegin));
            List<double[]> result = new List<double[]>();
            DateTime tempBegin = begin;
            for (int i = 0; i < eegFileContext4s.Count; i++)
            {
                DateTime tempeEnd;
                if (i == eegFileContext4s.Count - 1)
                {
                    tempeEnd = begin + duration;
                }
                else
                {
                    tempeEnd = eegFileContext4s[i + 1].RecordingBegin;
                }
                var tmp = eegFileContext4s[i].GetDecodedData(tempBegin, tempeEnd - tempBegin, cache);
                result = result.Count == 0 ? tmp : result.ConcatenateArrays(tmp);
                tempBegin = tempeEnd;
            }

            return result;
        }
    }
}
