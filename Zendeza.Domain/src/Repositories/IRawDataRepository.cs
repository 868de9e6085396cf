/*
 * Integer data store that also reports total samples and file size and returns decoded doubles for
 * an interval; cache defaults to null.
 */
using System;
using System.Collections.Generic;

namespace Zendeza.Domain.Repositories
{
    public interface IRawDataRepository : IDataRepository<int>
    {
        long TotalSamples { get; }
        long FileSize { get; }
        List<double[]> GetDecodedByInterval(DateTime begin, TimeSpan duration, List<double[]> cache=null);
    }
}
