/*
 * Holds the file names of the resource database, its default copy, the storage database and the
 * system resources XML file.
 */
namespace Zendeza.Domain.Archive
{
    /// <summary>
    /// Public names of the files
    /// </summary>
    public static class SettingsFiles
    {
        public static string ResourceSystem98 = "resource system98.mdb";
        public static string ResourceSystem98Default = "resource system98 Default.mdb";
        public static string SystemResources = "systemResources.xml";
        public static string StorageSystem98 = "Storage System98.mdb";
    }
}
