using System;

namespace Zendeza.Services.Dto
{
    /// <summary>
    /// One recorded section of an EEG file: its real time span and its time span inside the file.
    /// </summary>
    public class EegSectionInfo : IComparable<EegSectionInfo>
    {
        /// <summary> Real (recording) time at which the section starts. </summary>
        public DateTime Begin { get; set; }

        /// <summary> File time at which the section starts. </summary>
        public DateTime FileBegin { get; set; }

        /// <summary> Length of the section. </summary>
        public TimeSpan Duration { get; set; }

        /// <summary> The EEG file holding the section. </summary>
        public Uri Source { get; set; }

        /// <summary> Real time at which the section ends. </summary>
        public DateTime End => Begin + Duration;

        /// <summary> File time at which the section ends. </summary>
        public DateTime FileEnd => FileBegin + Duration;

        public int CompareTo(EegSectionInfo other)
        {
            return other == null ? 1 : Begin.CompareTo(other.Begin);
        }
    }
}
