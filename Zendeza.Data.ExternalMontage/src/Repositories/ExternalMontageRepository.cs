/*
 * Exposes an external montage context as a repository. Reads and Add go to the context's Montages
 * list. Update and Remove only change a montage's EntityStatus and leave the list untouched.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Zendeza.Data.ExternalMontage.Repositories
{
    public sealed class ExternalMontageRepository : IRepository<Montage, Guid>
    {
        /// <summary>
        /// Filled from the context on the first GetAll or GetByID call and not refreshed
        /// afterwards.
        /// </summary>
        private List<Montage> montages;
        private IExternalMontageContext externalMontageContext;

        public ExternalMontageRepository(IExternalMontageContext externalMontageContext)
        {
            this.externalMontageContext = externalMontageContext;
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public Montage Add(Montage t)
        {
            if(IsReadOnly)
            {
                throw new InvalidOperationException("Cannot add Montage (file is read-only)");
            }

            // Every added montage is forced to the System type, whatever type it had.
            t.MontageType = MontageType.System;

            externalMontageContext.Montages.Add(t);

            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<Montage> GetAll()
        {
            if (montages == null)
            {
                montages = externalMontageContext.Montages;
            }
            
            return montages;
        }

        public Montage GetByID(Guid ID)
        {
            if (montages == null)
            {
                montages = externalMontageContext.Montages;
            }

            // Returns null when no montage has the ID.
            return montages.Find(m => m.ID == ID);
        }

        public void Update(Montage t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(Montage t)
        {
            // The montage stays in the list marked Deleted, so GetAll still returns it.
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<Montage> Find(Expression<Func<Montage, bool>> filter)
        {
            // Skips the cached list and compiles the expression on each call. The result is
            // evaluated lazily against the context's list.
            return externalMontageContext.Montages.Where(filter.Compile());
        }
    }
}
