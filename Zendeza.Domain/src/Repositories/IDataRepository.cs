/*
 * Generic time-indexed data store. It reads by start time and duration as arrays or a flat list,
 * appends at a given time in either form, and clears all data.
 */
using System;
using System.Collections.Generic;

namespace Zendeza.Domain.Repositories
{
    public interface IDataRepository<T>
    {
        List<T[]> GetByInterval(DateTime begin, TimeSpan duration);
        List<T> GetListByInterval(DateTime begin, TimeSpan duration);
        void Append(DateTime currDateTime, List<T[]> t);
        void Append(DateTime currDateTime, List<T> t);
        void ResetAllData();
    }
}
