/*
 * Merges the category definitions of every context in an IMultiEventContext into one list,
 * following the order of its Contexts.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;

namespace Zendeza.Data.Event.MultiManagers
{
    public class MultiEventCategoryDefinitionManager : IMultiEntityManager<EventCategoryDefinition, IEventContext>
    {
        private IMultiEventContext eventFileContextList;

        public MultiEventCategoryDefinitionManager(IMultiEventContext eventFileContextList)
        {
            this.eventFileContextList = eventFileContextList;
        }

        /// <summary>
        /// Builds a new list on each call, so adding to the result never adds to any single
        /// context's list. Example: contexts holding 3 and 2 definitions give a 5-item list, with
        /// the first context's three first.
        /// </summary>
        public List<EventCategoryDefinition> GetAll()
        {
            List<EventCategoryDefinition> eventCategoryDefinitions = new List<EventCategoryDefinition>();

            foreach (var eventFileContext in eventFileContextList.Contexts)
            {
                eventCategoryDefinitions.AddRange(eventFileContext.EventCategoryDefinitions);
            }

            return eventCategoryDefinitions;
        }

        public bool SetAll(List<EventCategoryDefinition> t, List<IEventContext> changedDataContext)
        {
            throw new NotImplementedException("NotImplementedException EventCategoryDefinition SetAll");
        }
    }
}
