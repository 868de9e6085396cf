// Stand-in for Microsoft Expression Encoder 4 (MediaItem, Job; not served as a package). Only the members BravoRia
// VC1VideoReducer uses. The encoder is not installed here: opening a media item fails, so the reducer reports
// its MediaItem error and no video is re-encoded.
using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Microsoft.Expression.Encoder
{
    public class MediaItem
    {
        public MediaItem(string fileName)
        {
            throw new NotSupportedException("Expression Encoder is not available on this machine.");
        }

        public OutputFormat OutputFormat { get; } = new OutputFormat();

        public Rectangle CropRect { get; set; }

        public TimeSpan FileDuration { get; }

        public Collection<Source> Sources { get; } = new Collection<Source>();
    }

    public class OutputFormat
    {
        public VideoProfile VideoProfile { get; set; } = new VideoProfile();
    }

    public class VideoProfile
    {
        public Size Size { get; set; }
    }

    public class Source
    {
        public Collection<Clip> Clips { get; } = new Collection<Clip>();
    }

    public class Clip
    {
        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }
    }

    public class EncodeProgressEventArgs : EventArgs
    {
        public double Progress { get; set; }
    }

    public class Job : IDisposable
    {
        public Collection<MediaItem> MediaItems { get; } = new Collection<MediaItem>();

        public event EventHandler<EncodeProgressEventArgs> EncodeProgress;

        public string OutputDirectory { get; set; }

        public string DefaultMediaOutputFileName { get; set; }

        public bool CreateSubfolder { get; set; }

        public void Encode()
        {
            throw new NotSupportedException("Expression Encoder is not available on this machine.");
        }

        public void Dispose()
        {
        }
    }
}
