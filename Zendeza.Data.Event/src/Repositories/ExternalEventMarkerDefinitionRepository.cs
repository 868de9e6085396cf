/*
 * Gives repository access to the merged marker definitions of an IMultiEventContext. All
 * operations act on the context's cached EventMarkerDefinitions list: Add appends and marks the
 * entity New, while Update and Remove only set EntityStatus and keep the entity where it is. No
 * file is touched by this class.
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
    public class ExternalEventMarkerDefinitionRepository : IRepository<EventMarkerDefinition, Guid>
    {
        private IMultiEventContext eventContextList;

        public ExternalEventMarkerDefinitionRepository(IMultiEventContext eventContextList)
        {
            this.eventContextList = eventContextList;
        }

        public bool IsReadOnly => false;

        public EventMarkerDefinition Add(EventMarkerDefinition t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException($"Cannot add {nameof(EventMarkerDefinition)} (file is read-only)");

            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot add {nameof(EventMarkerDefinition)} (eventContext is null)");

            // Appended to the merged cache shared through the context, so other readers of
            // EventMarkerDefinitions see it at once; the status is set after the append.
            eventContextList.EventMarkerDefinitions.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<EventMarkerDefinition> GetAll()
        {
            if (eventContextList == null)
                return new List<EventMarkerDefinition>();

            // The cached list is returned as is, so callers that change it change the cache, and
            // Deleted definitions are included.
            return eventContextList.EventMarkerDefinitions;
        }

        public EventMarkerDefinition GetByID(Guid ID)
        {
            // Null when the ID is absent; a definition marked Deleted is still returned.
            return eventContextList.EventMarkerDefinitions.Find(n => n.ID == ID);
        }

        public void Update(EventMarkerDefinition t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot update {nameof(EventMarkerDefinition)} (eventContext is null)");

            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(EventMarkerDefinition t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot remove {nameof(EventMarkerDefinition)} (eventContext is null)");

            // The definition remains in the list; only its status records the removal.
            t.EntityStatus = EntityStatus.Deleted;
        }

        /// <summary>
        /// Compiles the expression anew on each call; Where defers the filtering until the result
        /// is enumerated, and Deleted definitions are not skipped.
        /// </summary>
        public IEnumerable<EventMarkerDefinition> Find(Expression<Func<EventMarkerDefinition, bool>> filter)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot find {nameof(EventMarkerDefinition)} (eventContext is null)");

            // UWAGA: filter.Compile jest PO złączeniu list z wielu plików
            return eventContextList.EventMarkerDefinitions.Where(filter.Compile());
        }
    }
}
