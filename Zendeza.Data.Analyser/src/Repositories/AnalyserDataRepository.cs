/*
 * Adapts an IMultiAnalyserContext to the trend-data repository interface. Reading by interval,
 * appending a flat list of trend values at a timestamp and resetting all data are each passed
 * straight to the context.
 */
namespace Zendeza.Data.Analyser.Repositories
{
    using System;

    using Zendeza.Data.Common;
    using Zendeza.Domain.ComplexTypes;
    using Zendeza.Domain.Repositories;
    using System.Collections.Generic;

    public sealed class AnalyserDataRepository : IDataRepository<AnalyserTrendData>
    {
        private IMultiAnalyserContext multiAnalyserContext;

        public AnalyserDataRepository(IMultiAnalyserContext multiAnalyserContext)
        {
            this.multiAnalyserContext = multiAnalyserContext;
        }

        public List<AnalyserTrendData> GetListByInterval(DateTime begin, TimeSpan duration)
        {
            // Returns whatever list the context builds for the window that starts at begin and
            // lasts for duration; this method adds no filtering of its own.
            return this.multiAnalyserContext.GetAnalysedData(begin, duration);
        }

        public void Append(DateTime currDateTime, List<AnalyserTrendData[]> t)
        {
            throw new NotImplementedException();
        }

        public void Append(DateTime currDateTime, List<AnalyserTrendData> t)
        {
            this.multiAnalyserContext.Append(currDateTime, t);
        }

        public void ResetAllData()
        {
            multiAnalyserContext.ResetAllData();
        }

        public List<AnalyserTrendData[]> GetByInterval(DateTime begin, TimeSpan duration)
        {
            throw new NotImplementedException();
        }
    }
}
