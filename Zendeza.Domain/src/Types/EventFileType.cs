/*
 * Event file formats; Unknown is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum EventFileType
    {
        Unknown,
        Event4,
        Bin
    }
}
