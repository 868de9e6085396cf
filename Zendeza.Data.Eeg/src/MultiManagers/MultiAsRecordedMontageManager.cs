/*
 * Gives a flat view of as-recorded montages across all EEG data contexts. GetAll appends each
 * context's list in context order without removing duplicates. SetAll changes nothing and always
 * returns false, so these montages cannot be written back through this manager.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Entities;
using System.Collections.Generic;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiAsRecordedMontageManager : IMultiEntityArrayManager<Montage, IEegDataContext>
    {
        private readonly MultiEegContext eegFileContextList;

        public MultiAsRecordedMontageManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public List<Montage> GetAll()
        {
            var montages = new List<Montage>();

            foreach (var eegFileContext in eegFileContextList.EegDataContexts)
            {
                montages.AddRange(eegFileContext.AsRecordedMontages);
            }
            return montages;
        }

        public bool SetAll(List<Montage> montages, List<IEegDataContext> changedDataContexts)
        {
            return false;
        }
    }
}
