/*
 * Gives external callers repository access to the merged event markers of an IMultiEventContext.
 * Add and AddWithUser append to the context's cached EventMarkers list and differ only in the
 * status they set; Update and Remove change EntityStatus alone. GetAll hides Deleted markers,
 * while GetByID and Find still see them.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Zendeza.Data.Event.Repositories
{
    /// <summary>
    /// for external usage we implement repository
    /// </summary>
    public class ExternalEventRepository : IRepositoryEx<EventMarker, Guid>
    {
        private IMultiEventContext eventContextList;
        public ExternalEventRepository(IMultiEventContext eventContextList)
        {
            this.eventContextList = eventContextList;
        }

        public bool IsReadOnly => false;

        public EventMarker Add(EventMarker t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException($"Cannot add {nameof(EventMarker)} (file is read-only)");

            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot add {nameof(EventMarker)} (eventContext is null)");

            // Appended to the merged cache; MultiEventContext.SaveChanges passes this list to its
            // marker manager for writing.
            eventContextList.EventMarkers.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public EventMarker AddWithUser(EventMarker t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException($"Cannot add {nameof(EventMarker)} (file is read-only)");

            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot add {nameof(EventMarker)} (eventContext is null)");

            eventContextList.EventMarkers.Add(t);
            // Same steps as Add, but the marker is marked AddedWithNicControlUser instead of New.
            t.EntityStatus = EntityStatus.AddedWithNicControlUser;

            return t;
        }

        public List<EventMarker> GetAll()
        {
            if (eventContextList == null)
                return new List<EventMarker>();

            // Builds a new filtered list, so adding to the result does not reach the cache; Add
            // must be used for that.
            return eventContextList.EventMarkers.Where(w => w.EntityStatus!= EntityStatus.Deleted).ToList();
        }

        public EventMarker GetByID(Guid ID)
        {
            // No status filter here: a marker that Remove set to Deleted is still returned; null
            // when the ID is absent.
            return eventContextList.EventMarkers.Find(n => n.ID == ID);
        }

        public void Update(EventMarker t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot update {nameof(EventMarker)} (eventContext is null)");

            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(EventMarker t)
        {
            if (eventContextList == null)
                throw new InvalidOperationException($"Cannot remove {nameof(EventMarker)} (eventContext is null)");

            // The marker stays in EventMarkers; only GetAll leaves it out.
            t.EntityStatus = EntityStatus.Deleted;
        }

        /// <summary>
        /// With no context this returns an empty list instead of throwing; otherwise the expression
        /// is compiled on each call and evaluated lazily, without skipping Deleted markers.
        /// </summary>
        public IEnumerable<EventMarker> Find(Expression<Func<EventMarker, bool>> filter)
        {
            if (eventContextList == null)
                return new List<EventMarker>();

            // UWAGA: filter.Compile jest PO złączeniu list z wielu plików
            return eventContextList.EventMarkers.Where(filter.Compile());
        }        
    }
}
