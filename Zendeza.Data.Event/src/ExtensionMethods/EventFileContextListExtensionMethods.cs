/*
 * Extension methods on IMultiEventContext that pick one context from its Contexts list, either the
 * one whose date range covers a given time or the one holding a given event marker. When nothing
 * matches, both throw InvalidOperationException rather than return null.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Event4;
using Zendeza.Domain.Core;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using System;

namespace Zendeza.Data.Event.ExtensionMethods
{
    public static class EventFileContextListExtensionMethods
    {
        public static IEventContext GetEventFileContextByDateTime(this IMultiEventContext eventFileContextList, DateTime dateTime)
        {
            // Both bounds are inclusive, and Find returns the first match in list order. For
            // example, if context A ends at 10:00 and B starts at 10:00, a time of 10:00 yields A.
            var result = eventFileContextList.Contexts.Find(e => e.StartDate <= dateTime && dateTime <= e.EndDate);
            if (result == null)
            {
                throw new InvalidOperationException("no eventFileContext in the collection contains the section passed");
            }
            return result;
        }

        public static IEventContext GetEventFileContextByEventMarkerID(this IMultiEventContext eventFileContextList, Guid id)
        {
            // Scans contexts in list order and returns the first whose markers contain the ID, so
            // the same ID in a later context is never reached.
            foreach (var eventFileContext in eventFileContextList.Contexts)
            {
                if (eventFileContext.EventMarkers.Exists(n => n.ID == id))
                {
                    return eventFileContext;
                }
            }
            throw new InvalidOperationException("no eventFileContext in the collection contains the eventMarker ID passed");
        }

    }
}
