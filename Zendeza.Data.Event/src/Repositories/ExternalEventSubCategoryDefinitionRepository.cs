/*
 * Provides repository operations over the merged sub-category definitions of an
 * IMultiEventContext. Reads and Add use the context's cached EventSubCategoryDefinitions list
 * directly, and Update and Remove record the change only in EntityStatus, leaving the list
 * unchanged. Persisting these statuses is outside this class.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Zendeza.Data.Event.Repositories
{
    public class ExternalEventSubCategoryDefinitionRepository : IRepository<EventSubCategoryDefinition, Guid>
    {
        private IMultiEventContext eventContextList;

        public ExternalEventSubCategoryDefinitionRepository(IMultiEventContext eventContextList)
        {
            this.eventContextList = eventContextList;
        }

        public bool IsReadOnly => false;

        public EventSubCategoryDefinition Add(EventSubCategoryDefinition t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException($"Cannot add {nameof(EventSubCategoryDefinition)} (file is read-only)");

            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot add {nameof(EventSubCategoryDefinition)} (eventContext is null)");

            // The new definition lives only in the merged cached list; its status becomes New
            // after the append, overriding whatever it held.
            eventContextList.EventSubCategoryDefinitions.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<EventSubCategoryDefinition> GetAll()
        {
            if (eventContextList == null)
                return new List<EventSubCategoryDefinition>();

            // No copy is made: the caller receives the cache itself, including entries with status
            // Deleted.
            return eventContextList.EventSubCategoryDefinitions;
        }

        public EventSubCategoryDefinition GetByID(Guid ID)
        {
            // Returns the first definition with a matching ID, or null; Deleted entries are still
            // matched.
            return eventContextList.EventSubCategoryDefinitions.Find(n => n.ID == ID);
        }

        public void Update(EventSubCategoryDefinition t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot update {nameof(EventSubCategoryDefinition)} (eventContext is null)");

            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(EventSubCategoryDefinition t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot remove {nameof(EventSubCategoryDefinition)} (eventContext is null)");

            // Only the status changes; the definition is still listed by GetAll and found by
            // GetByID.
            t.EntityStatus = EntityStatus.Deleted;
        }

        /// <summary>
        /// Compiles the filter on every call and returns a lazy sequence over the cached list, so
        /// changes made to the list before enumeration show up in the result.
        /// </summary>
        public IEnumerable<EventSubCategoryDefinition> Find(Expression<Func<EventSubCategoryDefinition, bool>> filter)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot find {nameof(EventSubCategoryDefinition)} (eventContext is null)");

            // UWAGA: filter.Compile jest PO złączeniu list z wielu plików
            return eventContextList.EventSubCategoryDefinitions.Where(filter.Compile());
        }
    }
}
