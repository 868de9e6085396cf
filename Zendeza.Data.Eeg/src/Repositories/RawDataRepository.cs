/*
 * Raw-data repository that forwards sample reads and size queries to a MultiEegContext, which in
 * turn delegates to its raw data manager across every opened file.
 */
using System;
using System.Collections.Generic;
using Zendeza.Domain.Repositories;

namespace Zendeza.Data.Eeg.Repositories
{
    public class RawDataRepository : IRawDataRepository
    {
        private MultiEegContext eegDataContext;

        public RawDataRepository(MultiEegContext eegDataContext)
        {
            this.eegDataContext = eegDataContext;
        }

        /// <summary>
        /// Both values are sums over every file context in the set.
        /// </summary>
        public long TotalSamples => eegDataContext.TotalSamples;

        public long FileSize => eegDataContext.FileSize;

        public List<int[]> GetByInterval(DateTime begin, TimeSpan duration)
        {
            // Begin and duration form an absolute time window; the samples come back as integer
            // arrays from the context's raw data manager.
            return eegDataContext.GetRawData(begin, duration);
        }

        public List<double[]> GetDecodedByInterval(DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {
            // The optional cache list is passed through unchanged to
            // MultiEegContext.GetDecodedData.
            return eegDataContext.GetDecodedData(begin, duration, cache);
        }

        public void Append(DateTime currDateTime, List<int[]> t)
        {
            throw new NotImplementedException();
        }

        public void Append(DateTime currDateTime, List<int> t)
        {
            throw new NotImplementedException();
        }

        public void ResetAllData()
        {
            throw new NotImplementedException();
        }

        public List<int> GetListByInterval(DateTime begin, TimeSpan duration)
        {
            throw new NotImplementedException();
        }
    }
}
