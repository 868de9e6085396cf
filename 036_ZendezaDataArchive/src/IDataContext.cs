using Zendeza.Domain.Archive.Entities;
using Zendeza.Data.Archive.Repos;
using Zendeza.Domain.Archive.Properties;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Archive
{
    public interface IDataContext
    {

        bool SaveChanges(bool keepEntityStatus = false);

    }
}
