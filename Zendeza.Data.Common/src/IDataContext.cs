/*
 * Base contract for the data contexts: a single save call that reports a bool.
 */
namespace Zendeza.Data.Common
{
    public interface IDataContext
    {
        bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false);
    }
}
