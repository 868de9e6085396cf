/*
 * Returns a new list of the markers whose EventDefinition ID equals the given definition's ID; the
 * list is empty when none match.
 */
using System.Collections.Generic;

using Zendeza.Domain.Entities;

namespace Zendeza.Data.Eeg4.ExtensionMethods
{
    static class EventMarkersExtensionMethods
    {


        public static List<EventMarker> GetEventMarkers(this List<EventMarker> eventMarkers, EventMarkerDefinition definition)
        {
            return eventMarkers.FindAll(e => e.EventDefinition.ID == definition.ID);
        }

    }
}
