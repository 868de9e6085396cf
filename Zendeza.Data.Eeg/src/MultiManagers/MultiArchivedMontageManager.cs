/*
 * Merges archived montages across every EEG data context and writes edited montages back to all of
 * them. GetAll builds one list that holds each montage name once. SetAll routes each montage by
 * its EntityStatus to AddArchivedMontage or ModifyArchivedMontage, which apply the change to every
 * context and append all contexts to the caller's changed list.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using System.Collections.Generic;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiArchivedMontageManager : IMultiEntityArrayManager<Montage, IEegDataContext>
    {
        private readonly MultiEegContext eegFileContextList;

        public MultiArchivedMontageManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        /// <summary>
        /// Names must match exactly, and the first context wins: contexts holding A, B and B, C
        /// yield A and B from the first context, then C.
        /// </summary>
        public List<Montage> GetAll()
        {
            var montages = new List<Montage>();

            foreach (var eegFileContext in eegFileContextList.EegDataContexts)
            {
                foreach (var archivedMontage in eegFileContext.ArchivedMontages)
                {
                    if (!montages.Exists(m => m.Name == archivedMontage.Name))
                    {
                        montages.Add(archivedMontage);
                    }
                }
            }

            return montages;
        }

        /// <summary>
        /// Returns false for null input. Otherwise it returns true when at least one montage is not
        /// Unchanged, because Unchanged skips the flag through continue.
        /// </summary>
        public bool SetAll(List<Montage> montages, List<IEegDataContext> changedEegFileContext4s)
        {
            if (montages == null) return false;

            bool modified = false;
            foreach (var montage in montages)
            {
                switch (montage.EntityStatus)
                {
                    case EntityStatus.New:
                        AddArchivedMontage(montage, changedEegFileContext4s);
                        break;
                    case EntityStatus.Modified:
                    // Deleted takes the same path as Modified, so the matched entry is overwritten
                    // with the montage rather than removed from the list.
                    case EntityStatus.Deleted:
                        ModifyArchivedMontage(montage, changedEegFileContext4s);
                        break;
                    case EntityStatus.Unchanged:
                        continue;
                }
                modified = true;
            }
            return modified;
        }

        private void AddArchivedMontage(Montage montage, List<IEegDataContext> changedEegFileContext4s)
        {
            foreach(var t in eegFileContextList.EegDataContexts)
            {
                t.ArchivedMontages.Add(montage);
            }

            changedEegFileContext4s.AddRange(eegFileContextList.EegDataContexts);
        }

        private void ModifyArchivedMontage(Montage montage, List<IEegDataContext> changedEegFileContext4s)
        {
            foreach (var t in eegFileContextList.EegDataContexts)
            {
                // Either an equal ID or an equal OrderNumber counts as a match. Only the first
                // match in each context is replaced, and contexts with no match keep their list as
                // it is.
                var index = t.ArchivedMontages.FindIndex(m => m.ID == montage.ID || m.OrderNumber == montage.OrderNumber);
                if (index >= 0)
                {
                    t.ArchivedMontages[index] = montage;
                }
            }

            changedEegFileContext4s.AddRange(eegFileContextList.EegDataContexts);
        }
    }
}
