// Stand-in for Microsoft.WindowsAPICodePack.Shell (Windows Shell property system, not served as a package).
// Only the members VideoService (Zendeza.EegReviewX.Services) calls: ShellFile.FromFilePath(path).Properties.System.Video.FrameRate.Value.
// The Windows property store is not available here, so the frame rate is unknown (null) and the caller falls
// back to its default frame duration.
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        private ShellFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public ShellProperties Properties { get; } = new ShellProperties();

        public static ShellFile FromFilePath(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(path);
            }
            return new ShellFile(path);
        }
    }

    public class ShellProperties
    {
        public ShellSystemProperties System { get; } = new ShellSystemProperties();
    }

    public class ShellSystemProperties
    {
        public ShellVideoProperties Video { get; } = new ShellVideoProperties();
    }

    public class ShellVideoProperties
    {
        /// <summary>Frames per 1000 seconds.</summary>
        public ShellProperty<uint?> FrameRate { get; } = new ShellProperty<uint?>();
    }

    public class ShellProperty<T>
    {
        public T Value { get; set; }
    }
}
