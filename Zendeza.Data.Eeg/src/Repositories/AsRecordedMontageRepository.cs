/*
 * Read-only repository view over the context's as-recorded montages. IsReadOnly is always true,
 * whatever mode the files were opened in. Lookups read the context's lazily loaded list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Core.Repositories;

namespace Zendeza.Data.Eeg.Repositories
{
    public sealed class AsRecordedMontageRepository :
        IRepository<Montage, Guid>
    {
        private readonly MultiEegContext eegDataContext;

        public AsRecordedMontageRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }

        public bool IsReadOnly => true;

        public Montage Add(Montage t)
        {
            throw new NotImplementedException();
        }

        public List<Montage> GetAll()
        {
            // Returns the context's cached list itself, so edits made to it by callers are not
            // flagged or saved; SaveChanges never passes as-recorded montages to a manager.
            return eegDataContext.AsRecordedMontages;
        }

        public Montage GetByID(Guid ID)
        {
            // Returns null when no as-recorded montage has that ID.
            return eegDataContext.AsRecordedMontages.Find(e => e.ID == ID);
        }

        public void Update(Montage t)
        {
            throw new NotImplementedException();
        }

        public void Remove(Montage t)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Montage> Find(Expression<Func<Montage, bool>> filter)
        {
            // The filter is compiled on each call and run in memory over the cached list.
            return eegDataContext.AsRecordedMontages.Where(filter.Compile());
        }

        public void Rollback()
        {
            throw new NotImplementedException();
        }

        public void Rollback(Guid ID)
        {
            throw new NotImplementedException();
        }

        public void Commit()
        {
            throw new NotImplementedException();
        }

        public void Commit(Guid ID)
        {
            throw new NotImplementedException();
        }
    }
}
