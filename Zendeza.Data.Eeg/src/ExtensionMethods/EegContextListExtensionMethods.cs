/*
 * Adds time and ID lookups to a MultiEegContext, which holds Sections and EEG data contexts. Each
 * lookup scans its list in order and takes the first match. The date lookups return null when
 * nothing covers the instant, and the ID lookups throw instead. MultiVideoManager uses these
 * lookups to place videos and to find the contexts a change touches.
 */
using Zendeza.Data.Common;
using System;
using System.Collections.Generic;
using Zendeza.Data.Eeg.MultiManagers;
using Zendeza.Domain;
using Zendeza.Domain.ExtensionMethods;

namespace Zendeza.Data.Eeg.ExtensionMethods
{
    public static class EegContextListExtensionMethods
    {
        public static Domain.Entities.Section GetSectionByDateTime(this MultiEegContext eegFileContextList, DateTime dateTime)
        {
            // Both bounds are inclusive, so an instant equal to one section's EndTime and the next
            // section's StartTime matches whichever comes first in the list.
            var section = eegFileContextList.Sections.Find(s => s.StartTime <= dateTime && dateTime <= s.EndTime);
            return section;
        }

        public static IEegDataContext GetEegFileContextByDateTime(this MultiEegContext eegFileContextList, DateTime dateTime)
        {
            var eegFileContext = eegFileContextList.EegDataContexts.Find(e => e.RecordingBegin <= dateTime && dateTime <= e.RecordingEnd);

            if (eegFileContext == null)
                return null;
            // A context is returned only when some section also covers the instant, so a time
            // inside a recording but outside every section still yields null.
            if (eegFileContextList.GetSectionByDateTime(dateTime) == null)
                return null;

            return eegFileContext;
        }

        public static IEegDataContext GetEegFileContextByEventMarkerID(this MultiEegContext eegDataContextList, Guid id)
        {
            foreach (var eegFileContext in eegDataContextList.EegDataContexts)
            {
                if (eegFileContext.EventMarkers.Exists(n => n.ID == id))
                {
                    return eegFileContext;
                }
            }

            throw new InvalidOperationException("no eegFileContext4 in the collection contains the eventMarker ID passed");
        }

        public static IEegDataContext GetEegFileContextByVideoID(this MultiEegContext eegDataContextList, long id)
        {
            foreach (var eegFileContext in eegDataContextList.EegDataContexts)
            {
                if (eegFileContext.Videos.Exists(n => n.ID == id))
                {
                    return eegFileContext;
                }
            }

            throw new InvalidOperationException("no eegFileContext4 in the collection contains the video ID passed");
        }

        /// <summary>
        /// Get a list of eegFileContext that have some overlapp with  the TimeSpan expressed by begin and duration
        /// </summary>
        /// <param name="eegDataContextList">the eegFileContext list</param>
        /// <param name="begin">the beginning of the TimeSpan the convert</param>
        /// <param name="duration">the duration of the TimeSpan the convert</param>
        /// <returns>the eegFileContext list that ovelapp with the TimeSpan</returns>
        [Obsolete]
        public static List<IEegDataContext> GetOverlappedEegFileContextCompressed(this MultiEegContext eegDataContextList, DateTime begin, TimeSpan duration)
        {
            // The duration is added on the timeline produced by ToRelative, and the sum is then
            // mapped back with ToAbsolute, rather than being added to begin directly.
            var relBegin = eegDataContextList.Sections.ToRelative(begin);
            var end = eegDataContextList.Sections.ToAbsolute(relBegin + duration);

            // The comparisons are strict, so a context that ends exactly at begin, or starts
            // exactly at end, is left out.
            return eegDataContextList.EegDataContexts
                .FindAll(e => e.RecordingEnd > begin && e.RecordingBegin < end);
        }
    }
}
