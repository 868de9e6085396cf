/*
 * Change-tracking states that every entity carries through EntityBase.
 */
namespace Zendeza.Domain.Core.Common.Types
{
    public enum EntityStatus
    {
        Unchanged = 0,
        New = 1,
        Modified = 2,
        Deleted = 3,
        AddedWithNicControlUser = 4,
        Separated = 5,
    }
}
