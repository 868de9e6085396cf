/*
 * Exposes the merged category definitions of an IMultiEventContext through the generic repository
 * interface. Every method works on the context's cached EventCategoryDefinitions list: Add appends
 * to it, while Update and Remove only change an entity's EntityStatus and leave the list as it is.
 * Nothing here writes to a file.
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
    public class ExternalEventCategoryDefinitionRepository : IRepository<EventCategoryDefinition, Guid>
    {
        private IMultiEventContext eventContextList;

        public ExternalEventCategoryDefinitionRepository(IMultiEventContext eventContextList)
        {
            this.eventContextList = eventContextList;
        }

        public bool IsReadOnly => false;

        public EventCategoryDefinition Add(EventCategoryDefinition t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException($"Cannot add {nameof(EventCategoryDefinition)} (file is read-only)");

            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot add {nameof(EventCategoryDefinition)} (eventContext is null)");

            // The entity joins the merged cached list, not any single file's list, and is marked
            // New after the append whatever status it arrived with.
            eventContextList.EventCategoryDefinitions.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<EventCategoryDefinition> GetAll()
        {
            if (eventContextList == null)
                return new List<EventCategoryDefinition>();

            // Returns the cached list itself rather than a copy, so removed entities still appear
            // in it with status Deleted.
            return eventContextList.EventCategoryDefinitions;
        }

        public EventCategoryDefinition GetByID(Guid ID)
        {
            // Null when no definition has this ID; definitions marked Deleted are still found.
            return eventContextList.EventCategoryDefinitions.Find(n => n.ID == ID);
        }

        public void Update(EventCategoryDefinition t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot update {nameof(EventCategoryDefinition)} (eventContext is null)");

            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(EventCategoryDefinition t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot remove {nameof(EventCategoryDefinition)} (eventContext is null)");

            // Removal is by status only; the entity stays in the list and in GetAll.
            t.EntityStatus = EntityStatus.Deleted;
        }

        /// <summary>
        /// The expression is compiled to a delegate on every call and applied lazily, so the result
        /// reflects the list as it stands when it is enumerated.
        /// </summary>
        public IEnumerable<EventCategoryDefinition> Find(Expression<Func<EventCategoryDefinition, bool>> filter)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot find {nameof(EventCategoryDefinition)} (eventContext is null)");

            // UWAGA: filter.Compile jest PO złączeniu list z wielu plików
            return eventContextList.EventCategoryDefinitions.Where(filter.Compile());
        }
    }
}
