// Stand-in for DevExpress.Utils, DevExpress.Portable.Input and DevExpress.Xpf.LayoutControl (not served), written from the project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Controls;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Utils.Zip
{
    public class InternalZipFile
    {
        public string FileName { get; internal set; }
    }

    /// <summary>Lists the entries of a zip archive read from a stream (the stream is left open).</summary>
    public static class InternalZipArchive
    {
        public static IEnumerable<InternalZipFile> Open(Stream stream)
        {
            var files = new List<InternalZipFile>();
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
                foreach (ZipArchiveEntry entry in archive.Entries)
                    files.Add(new InternalZipFile { FileName = entry.FullName });
            return files;
        }
    }
}

namespace DevExpress.Utils.KeyboardHandler
{
    /// <summary>A keyboard handler mapping keys to commands of type TCommandId.</summary>
    public class CommandBasedKeyboardHandler<TCommandId>
    {
    }
}

namespace DevExpress.Portable.Input
{
    [Flags]
    public enum PortableKeys
    {
        None = 0,
        D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57, S = 83,
        Control = 0x20000
    }

    public class PortableKeyEventArgs : EventArgs
    {
        public PortableKeyEventArgs(PortableKeys keyData)
        {
            KeyCode = keyData & ~PortableKeys.Control;
            Modifiers = keyData & PortableKeys.Control;
        }

        public PortableKeys KeyCode { get; private set; }
        public PortableKeys Modifiers { get; private set; }
    }
}

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>Lays its children out in a row or a column.</summary>
    public class LayoutControl : StackPanel
    {
    }
}
