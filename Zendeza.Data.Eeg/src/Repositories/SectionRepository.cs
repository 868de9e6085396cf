/*
 * Repository over the sections held by a MultiEegContext. Add inserts into the context's Sections
 * list and marks the section New. Update and Remove only set EntityStatus to Modified or Deleted
 * and leave the list as it is. Reads go straight to the same list. IsReadOnly returns false, so
 * none of the guards throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.Eeg.Repositories
{
    public sealed class SectionRepository : IRepository<Section, Int64>
    {
        private MultiEegContext eegDataContext;

        public SectionRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public Section Add(Section t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add Section (file is read-only)");

            eegDataContext.Sections.Add(t);
            t.EntityStatus = EntityStatus.New;
            return t;
        }

        public void Update(Section t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add Section (file is read-only)");

            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(Section t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add Section (file is read-only)");

            t.EntityStatus = EntityStatus.Deleted;
        }

        public List<Section> GetAll()
        {
            return eegDataContext.Sections;
        }

        public Section GetByID(Int64 ID)
        {
            // Returns null when no section has the given ID.
            return eegDataContext.Sections.Find(t => t.ID == ID);
        }

        public IEnumerable<Section> Find(Expression<Func<Section, bool>> filter)
        {
            // The expression is compiled on each call and evaluated lazily in memory, so the
            // result reflects the list at the time it is enumerated.
            return eegDataContext.Sections.Where(filter.Compile());
        }
    }
}
