/*
 * Adds two extension methods on Guid that test whether an event definition ID belongs to one of
 * two fixed sets. Both sets are built from the IDs of predefined event marker definitions when the
 * class is first used.
 */
using Zendeza.Infrastructure.EegCommon.Events;
using System;
using System.Collections.Generic;

namespace Zendeza.Infrastructure.EegCommon.Helpers
{
    public static class EventMarkerDefinitionExtension
    {
        /// <summary>
        /// The IDs are read once, in the static initializer, and Contains scans the list with
        /// Equals.
        /// </summary>
        private static List<Guid> zendezaHfoGuids = new List<Guid>() 
        { 
            EventMarkerDefinitionPredefined.DefinitionHfoGamma.ID,
            EventMarkerDefinitionPredefined.DefinitionHfoSpike.ID,
            EventMarkerDefinitionPredefined.DefinitionHfoRipple.ID,
            EventMarkerDefinitionPredefined.DefinitionHfoFastRipple.ID
        };

        private static List<Guid> zendezaHeader4InternalEvents = new List<Guid>()
        {
            EventMarkerDefinitionPredefined.DefinitionNote.ID,
            EventMarkerDefinitionPredefined.DefinitionDigitalTrigger.ID,

            EventMarkerDefinitionPredefined.DefinitionRedFlagPair.ID,
            EventMarkerDefinitionPredefined.DefinitionCyanEventA.ID,
            EventMarkerDefinitionPredefined.DefinitionGreenEventB.ID,
        };

        /// <summary>
        /// Guid is a value type, so the receiver can never be null; this returns true only for the
        /// four HFO IDs listed above.
        /// </summary>
        public static bool IsZendezaHfo(this Guid eventDefinitionId)
        {
            return zendezaHfoGuids.Contains(eventDefinitionId);
        }

        /// <summary>
        /// This checks a separate list from the HFO test, so the two methods answer independently
        /// of each other.
        /// </summary>
        public static bool IsInternalInEegHeader4(this Guid eventDefinitionId)
        {
            return zendezaHeader4InternalEvents.Contains(eventDefinitionId);
        }
    }
}
