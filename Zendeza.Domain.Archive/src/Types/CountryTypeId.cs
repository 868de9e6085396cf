/*
 * Single-member enum naming 6; its default, 0, has no name.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum CountryTypeId
    {
        NullCountry = 6,
    }
}
