/*
 * Declares the save operation that IResourceContext extends; keepEntityStatus defaults to false.
 */
using Zendeza.Domain.Archive.Entities;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Archive
{
    public interface IDataContext
    {

        bool SaveChanges(bool keepEntityStatus = false);

    }
}
