/*
 * Single-item repository for the shared Connect; Update only flags the object, and
 * MultiEegContext.SaveChanges writes it through the connect manager.
 */
using System;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Core.Repositories;

namespace Zendeza.Data.Eeg.Repositories
{
    public class ConnectRepository : ISingleRepository<Connect>
    {
        private MultiEegContext eegDataContext;

        public ConnectRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }
        public Connect Get()
        {
            return eegDataContext.Connect;
        }

        /// <summary>
        /// The object is not stored in the context, so only the instance obtained from Get is saved
        /// when flagged here.
        /// </summary>
        public void Update(Connect t)
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Cannot modify connect (file is read-only)");
            }

            t.EntityStatus = EntityStatus.Modified;
        }

        public bool IsReadOnly => eegDataContext.IsReadOnly;
    }
}
