/*
 * Merges the marker definitions of all contexts in an IMultiEventContext into a single list,
 * following the order of Contexts.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;

namespace Zendeza.Data.Event.MultiManagers
{
    public class MultiEventMarkerDefinitionManager : IMultiEntityManager<EventMarkerDefinition, IEventContext>
    {
        private IMultiEventContext eventFileContextList;

        public MultiEventMarkerDefinitionManager(IMultiEventContext eventFileContextList)
        {
            this.eventFileContextList = eventFileContextList;
        }
        /// <summary>
        /// Each call allocates a fresh list and appends each context's EventMarkerDefinitions in
        /// turn; with no contexts the result is empty, and nothing is cached here, so the caching
        /// is left to the multi context.
        /// </summary>
        public List<EventMarkerDefinition> GetAll()
        {
            List<EventMarkerDefinition> eventMarkers = new List<EventMarkerDefinition>();

            foreach (var eventFileContext in eventFileContextList.Contexts)
            {
                eventMarkers.AddRange(eventFileContext.EventMarkerDefinitions);
            }

            return eventMarkers;
        }

        public bool SetAll(List<EventMarkerDefinition> t, List<IEventContext> changedDataContext)
        {
            throw new NotImplementedException("NotImplementedException EventMarkerDefinition SetAll");
        }
    }
}
