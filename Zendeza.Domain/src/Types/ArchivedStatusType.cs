/*
 * Archive status: Archived is zero, External is one.
 */
namespace Zendeza.Domain.Types
{
    public enum ArchivedStatusType
    {
        Archived,
        External,
    }
}
