/*
 * Exposes the all-recorded-electrodes montage of a MultiEegContext as a single-item repository,
 * reading it through the context's cached property.
 */
using System;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Core.Repositories;

namespace Zendeza.Data.Eeg.Repositories
{
    public sealed class AllRecordedElectrodesMontageRepository : ISingleRepository<Montage>
    {
        private MultiEegContext eegDataContext;

        public AllRecordedElectrodesMontageRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }

        /// <summary>
        /// The montage is loaded on the first read and then cached by the context, so repeated
        /// calls return the same instance.
        /// </summary>
        public Montage Get()
        {
            return eegDataContext.AllRecordedElectrodesMontage;
        }

        public Montage Reload()
        {
            eegDataContext.ResetAllRecordedMontage();
            return eegDataContext.AllRecordedElectrodesMontage;
        }

        public bool IsReadOnly => throw new NotImplementedException();

        public void Update(Montage t)
        {
            throw new NotImplementedException();
        }
    }
}
