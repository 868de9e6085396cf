using System.Diagnostics;
using System.IO;

namespace Zendeza.Framework.Utility
{
    public static class ExplorerHelper
    {
        /// <summary>
        /// Shows a file selected in its folder, or opens a folder, in the file explorer.
        /// </summary>
        public static void FileOrFolder(string path, bool openFolder)
        {
            if (openFolder || Directory.Exists(path))
            {
                Process.Start("explorer.exe", "\"" + (Directory.Exists(path) ? path : Path.GetDirectoryName(path)) + "\"");
            }
            else
            {
                Process.Start("explorer.exe", "/select,\"" + path + "\"");
            }
        }
    }
}
