/*
 * Returns the all-recorded-electrodes montage of the first EEG data context only. The other
 * contexts are never read, and an empty context list makes First throw.
 */
using Zendeza.Domain.Entities;
using System.Linq;


namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiAllRecordedElectrodesMontageManager
    {
        private MultiEegContext eegFileContextList;

        public MultiAllRecordedElectrodesMontageManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public Montage Get()
        {
            return eegFileContextList.EegDataContexts.First().AllRecordedElectrodesMontage;
        }
    }
}
