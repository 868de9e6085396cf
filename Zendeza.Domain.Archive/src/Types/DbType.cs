/*
 * Archive is 0, so default(DbType) is Archive, not Undefined.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum DbType
    {
        Archive = 0,
        Undefined = 1,
    }
}
