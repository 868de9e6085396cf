/*
 * Presents the event subcategory definitions of every context in an IMultiEventContext as one
 * list. GetAll builds a new list by concatenating each context's definitions in context order, so
 * adding to or removing from the result leaves the contexts' own lists unchanged. SetAll always
 * throws NotImplementedException.
 */
using Zendeza.Data.Common;
using Zendeza.Data.Event4;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;

namespace Zendeza.Data.Event.MultiManagers
{
    public class MultiEventSubCategoryDefinitionManager : IMultiEntityManager<EventSubCategoryDefinition, IEventContext>
    {
        /// <summary>
        /// Contexts is read again on each GetAll, so contexts present at call time are the ones
        /// included.
        /// </summary>
        private IMultiEventContext eventFileContextList;


        public MultiEventSubCategoryDefinitionManager(IMultiEventContext eventFileContextList)
        {
            this.eventFileContextList = eventFileContextList;
        }

        public List<EventSubCategoryDefinition> GetAll()
        {
            var result = new List<EventSubCategoryDefinition>();
            foreach (var eventFileContext in this.eventFileContextList.Contexts)
            {
                // Appended without removing duplicates. For example, contexts holding 2 and 3
                // definitions give a list of 5.
                result.AddRange(eventFileContext.EventSubCategoryDefinitions);
            }
            return result;
        }

        
        public bool SetAll(List<EventSubCategoryDefinition> t, List<IEventContext> changedDataContext)
        {
            throw new NotImplementedException("NotImplementedException EventSubCategoryDefinition SetAll");
        }


        private void DeleteEntity(EventSubCategoryDefinition e, List<IEventContext> changedEventFileContexts)
        {
           

        }

        private void AddEntity(EventSubCategoryDefinition e, List<IEventContext> changedEegFileContext4s)
        {
           
        }


        private void ModifyEntity(EventSubCategoryDefinition e, List<IEventContext> changedEventFileContexts)
        {
           
        }
    }
}
