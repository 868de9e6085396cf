using System.Collections;
using System.Data.Entity;
using System.Reflection;
using MySql.Data.Entity;
using MySql.Data.MySqlClient;

namespace Zendeza.Data.Archive
{
    /// <summary>
    /// Registers the EF6 MySQL/MariaDB provider in code (the hosts have no app.config entry for it);
    /// SQL Server stays EF's default provider.
    /// </summary>
    public class ArchiveDbConfiguration : DbConfiguration
    {
        public ArchiveDbConfiguration()
        {
            SetProviderFactory("MySql.Data.MySqlClient", MySqlClientFactory.Instance);
            SetProviderServices("MySql.Data.MySqlClient", new MySqlProviderServices());
        }

        /// <summary>
        /// MariaDB 10.6+ names the charset of its metadata (SHOW WARNINGS, system variables) "utf8mb3", a name MySql.Data 6.9
        /// does not know: it is mapped like "utf8", which is the same charset.
        /// </summary>
        public static void MapMariaDbCharsets()
        {
            var mapping = (IDictionary)typeof(MySqlConnection).Assembly.GetType("MySql.Data.MySqlClient.CharSetMap")
                ?.GetField("mapping", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            lock (typeof(ArchiveDbConfiguration))
            {
                if (mapping != null && !mapping.Contains("utf8mb3"))
                    mapping["utf8mb3"] = mapping["utf8"];
            }
        }
    }
}
