/*
 * Repository over the merged event marker list. Adds, edits and removals are recorded as
 * EntityStatus flags. MultiEegContext.SaveChanges passes the list to its manager, gives transient
 * markers new IDs, and reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Core.Repositories;

namespace Zendeza.Data.Eeg.Repositories
{
    public class InternalEventRepository : IRepository<EventMarker, Guid>
    {
        private MultiEegContext eegDataContext;

        public InternalEventRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }


        /// <summary>
        /// Constant false: unlike the montage repositories, it does not consult
        /// MultiEegContext.IsReadOnly, so the guards below do not throw.
        /// </summary>
        public bool IsReadOnly => false;

        public EventMarker Add(EventMarker t)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot add EventMarkers (file is read-only)");
            }
            // The marker is appended to the context's shared list, which SaveChanges hands to the
            // event marker manager.
            eegDataContext.EventMarkers.Add(t);
            t.EntityStatus = EntityStatus.New;
            return t;
        }

        public List<EventMarker> GetAll()
        {
            return eegDataContext.EventMarkers;
        }

        public EventMarker GetByID(Guid ID)
        {
            // Returns null when no marker has that ID.
            return eegDataContext.EventMarkers.Find(n => n.ID == ID);
        }

        [Obsolete]
        public void Update(EventMarker t)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot add EventMarkers (file is read-only)");
            }

            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(EventMarker t)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot add EventMarkers (file is read-only)");
            }
            // This only flags the marker; it stays in GetAll and Find results until SaveChanges
            // runs and the list is reloaded.
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<EventMarker> Find(Expression<Func<EventMarker, bool>> filter)
        {
            // The filter is compiled on each call and evaluated in memory over the cached markers.
            return eegDataContext.EventMarkers.Where(filter.Compile());
        }

    }
}
