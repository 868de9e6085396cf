/*
 * Single-member enum naming 10; its default, 0, has no name.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum ProvinceTypeId
    {
        NullProvince = 10,
    }
}
