/*
 * Generic contract to read every T, and to write a list of T back along with a list of U contexts.
 */
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IMultiEntityManager<T, U>
    {
        List<T> GetAll();
        bool SetAll(List<T> t, List<U> changedDataContexts);
    }
}
