using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;

namespace Zendeza.Infrastructure.EegCommon.EventManagers
{
    /// <summary>
    /// Collects the event definitions that a list of event markers refers to.
    /// </summary>
    public static class EventMarkerDefinitionManager
    {
        /// <summary>
        /// The distinct definitions (by ID) of the given markers, in the order of their first use.
        /// </summary>
        public static List<EventMarkerDefinition> GetFromEventMarker(List<EventMarker> eventMarkers)
        {
            if (eventMarkers == null)
            {
                return new List<EventMarkerDefinition>();
            }

            return eventMarkers.Where(m => m.EventDefinition != null)
                               .Select(m => m.EventDefinition)
                               .GroupBy(d => d.ID)
                               .Select(g => g.First())
                               .ToList();
        }

        /// <summary>
        /// The definitions an event file must hold for its markers.
        /// </summary>
        public static List<EventMarkerDefinition> BuildDefinitionsToSerialize(List<EventMarker> eventMarkers)
        {
            return GetFromEventMarker(eventMarkers);
        }
    }
}
