using System;
using System.IO;

using Zendeza.Data.Eeg;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4
{
    /// <summary>
    /// What the header of an EEG file tells without opening the file as a context: whether it is a Zendeza
    /// trace, its type (the version byte at 175) and its sampling frequency.
    /// </summary>
    public class EegFileInfo
    {
        public EegFileInfo(string filePath)
        {
            FilePath = filePath;
            if (!File.Exists(filePath) || new FileInfo(filePath).Length < 512)
                return;

            using (var fs = new SafeStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var header = new SerializationHelper<Header4>(fs).SafeRead(0);
                if (header.FileHeading != EegHeader.FileHeading)
                    return;

                FileType = (EegFileType)header.FileVersion;
                SamplingFrequency = header.SamplingFrequency;
                IsValid = true;
            }
        }

        public string FilePath { get; }

        public bool IsValid { get; }

        public EegFileType FileType { get; }

        public int SamplingFrequency { get; }
    }
}
