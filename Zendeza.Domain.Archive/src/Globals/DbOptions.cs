/*
 * Reads the DB_Id1Primary_CopyDifferentDb setting from the current user's registry once, in the
 * static constructor, and exposes it as a flag. Later registry changes are not seen while the
 * process keeps running.
 */
using Microsoft.Win32;


namespace Zendeza.Domain.Archive.Globals
{
    public static class DbOptions
    {
        static readonly bool optId1AsPrimaryKeyEnabled;
        static DbOptions()
        {
            optId1AsPrimaryKeyEnabled = false;
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey("Software\\VB and VBA Program Settings\\Brain Quick - System 98\\GEN_Settings\\"))
            {
                object value = reg?.GetValue("DB_Id1Primary_CopyDifferentDb");
                // A missing key or value leaves the flag false, and only the string "1" turns it
                // on.
                if (value != null)
                    optId1AsPrimaryKeyEnabled = ((string)value) == "1";
            }
        }
        public static bool OptId1AsPrimaryKeyEnabled
        {
            get { return optId1AsPrimaryKeyEnabled; }
        }
    }
}
