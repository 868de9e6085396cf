/*
 * Reads the EEG info from the first data context only. The other contexts' info is never
 * consulted, and an empty context list makes First throw.
 */
using Zendeza.Domain.ComplexTypes;
using System.Linq;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public class MultiEegInfoManager
    {
        private MultiEegContext eegFileContextList;

        public MultiEegInfoManager(MultiEegContext eegFileContextList)
        {
            this.eegFileContextList = eegFileContextList;
        }

        public EegInfo Get()
        {
            return eegFileContextList.EegDataContexts.First().EegInfo;
        }
    }
}
