using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zendeza.Data.EegMoberg
{
    /// <summary>
    /// Start of playlist.mbg: the 6-character identifier "MBGPL2" and the nominal number of segments (10 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct PlayListHeader
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        private byte[] fileHeading;
        public uint NominalSegements;

        public string FileHeading => fileHeading == null ? string.Empty : Encoding.ASCII.GetString(fileHeading);
    }

    /// <summary>
    /// One record of playlist.mbg (version 2): the number of the Segment?????.avi file and its start and end (unix seconds).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct MBGPLAYLIST2_RECORD
    {
        public uint SegmentId;
        public long StartTime;
        public long EndTime;
    }

    /// <summary>
    /// A video segment of the playlist.
    /// </summary>
    class VideoPlaylistRecord
    {
        public VideoPlaylistRecord(MBGPLAYLIST2_RECORD record)
        {
            SegmentId = record.SegmentId;
            StartTime = record.StartTime;
            EndTime = record.EndTime;
        }

        public uint SegmentId { get; }
        public long StartTime { get; }
        public long EndTime { get; }

        public bool IsValid()
        {
            return StartTime > 0 && EndTime >= StartTime;
        }
    }

    static class MobergUtils
    {
        public static DateTime FromUnixTime(long unixTime)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
        }
    }
}
