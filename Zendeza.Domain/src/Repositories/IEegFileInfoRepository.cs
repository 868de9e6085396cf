/*
 * Obsolete source of a single EegInfo through a parameterless Get.
 */
using Zendeza.Domain.ComplexTypes;

namespace Zendeza.Domain.Repositories
{
    [System.Obsolete]
    public interface IEegFileInfoRepository
    {
        EegInfo Get();
    }
}
