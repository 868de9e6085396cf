/*
 * Unknown is 0, so default(EventFileType) is Unknown.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum EventFileType
    {
        Unknown = 0,
        Event4 = 1,
    }
}
