/*
 * Reads all T items or writes them back with a list of U.
 */
using System.Collections.Generic;

namespace Zendeza.Data.Eeg.MultiManagers
{
    public interface IMultiEntityArrayManager<T, U>
    {
        List<T> GetAll();
        bool SetAll(List<T> t, List<U> changedDataContexts);
    }
}
