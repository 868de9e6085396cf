namespace Zendeza.EegReviewX.Objects
{
    /// <summary>
    /// One file of the open visit, as listed in the window's file information.
    /// </summary>
    public sealed class ZendezaFileInfo
    {
        public string FullName { get; set; }

        public long Length { get; set; }

        /// <summary>
        /// EEG, VIDEO, EXT EVENT or ANALYSER.
        /// </summary>
        public string FileType { get; set; }
    }
}
