/*
 * Repository over the context's archived montage list that records edits as EntityStatus flags
 * rather than writing files. MultiEegContext.SaveChanges later passes the list to its manager;
 * after the save, Deleted entries are removed and the rest are reset to Unchanged. Every mutating
 * call refuses when any opened file is read-only.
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
    public sealed class ArchivedMontageRepository : IRepository<Montage, Guid>
    {
        private MultiEegContext eegDataContext;

        public ArchivedMontageRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }

        public bool IsReadOnly => eegDataContext.IsReadOnly;

        public Montage Add(Montage t)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot add Montage (file is read-only)");
            }
            // The montage is appended to the context's shared cached list, so GetAll and Find see
            // it at once.
            eegDataContext.ArchivedMontages.Add(t);
            t.EntityStatus = EntityStatus.New;
            return t;
        }

        public List<Montage> GetAll()
        {
            return eegDataContext.ArchivedMontages;
        }

        public Montage GetByID(Guid ID)
        {
            // Returns null when no montage has that ID.
            return eegDataContext.ArchivedMontages.Find(e => e.ID == ID);
        }

        public void Update(Montage t)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot add Montage (file is read-only)");
            }
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(Montage t)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot add Montage (file is read-only)");
            }
            // This only flags the montage: it stays in the list and in GetAll and Find results
            // until a successful SaveChanges removes it.
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<Montage> Find(Expression<Func<Montage, bool>> filter)
        {
            // The filter is compiled on every call and evaluated in memory against the cached
            // list.
            return eegDataContext.ArchivedMontages.Where(filter.Compile());
        }
    }
}
