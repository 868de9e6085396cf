/*
 * Single-member enum naming 3; its default, 0, has no name.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum MarkerTypeId
    {
        NullMarker  = 3,
    }
}
