using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.IO;

namespace Zendeza.Services.Reduction
{
    /// <summary>
    /// Video plan structure
    /// </summary>
    public class VideoPlan
    {
        /// <summary>
        /// Video to be reduced reference
        /// </summary>
        public VideoInfo Source { get; private set; }
        /// <summary>
        /// Video interval
        /// </summary>
        public Range<DateTime> Range;
        /// <summary>
        /// Output video path
        /// </summary>
        public string DestinationPath { get; set; }
        /// <summary>
        /// Destination video id number
        /// </summary>
        public int DestinationId { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source">Source video</param>
        /// <param name="range">Interval to trim</param>
        public VideoPlan(VideoInfo source, Range<DateTime> range) {
            Source = source;
            Range = range;

            if (source.Source == null)
                throw VideoReducer.SourceIsNull(source.VideoNumber);

            var sourceFile = new FileInfo(Source.Source.LocalPath);
            if (!sourceFile.Exists)
                throw VideoReducer.FileNotFound(Source.Source.LocalPath);
            DestinationPath = Path.Combine(sourceFile.DirectoryName, Path.GetFileNameWithoutExtension(sourceFile.Name) + "." + Path.GetRandomFileName() + sourceFile.Extension);
        }
    }
}
