/*
 * Single-value counterpart of the list contract: get one T, set it with a list of U.
 */
using System.Collections.Generic;
using Zendeza.Data.Eeg4;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public interface IMultiEntityManager<T, U>
    {
        T Get();
        bool Set(T t, List<U> changedDataContexts);
    }
}
