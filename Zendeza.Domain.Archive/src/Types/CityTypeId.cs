/*
 * Single-member enum naming 23; default(CityTypeId) is 0, which has no name.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum CityTypeId
    {
        NullCity    = 23,
    }
}
