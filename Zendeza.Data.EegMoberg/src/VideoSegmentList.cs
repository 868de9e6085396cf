using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Zendeza.Domain.Core.Common.Exceptions;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.EegMoberg
{
    /// <summary>
    /// Class to contain the list of video files as played as created by Moberg video streamer.
    /// It reads the playlist.mbg file and converts it to a List of video segments.
    /// </summary>
        
    class VideoSegmentList
    {

        #region Error messages
        private const uint INVALID_VIDEO_FOLDER_PATH = 0x01;        /// No playlist or video folder
        private const uint VIDEO_FOLDER_MISSING = 0x02;             /// No playlist or video folder
        private const uint NO_PLAYLIST_FILE = 0x04;                 /// Playlist file does not exist
        private const uint PLAYLIST_OPEN_FAILED = 0x08;             /// Something unexpected happened when trying to open playlist file
        private const uint PLAYLIST_TOO_SMALL = 0x10;               /// File should be at least 10 bytes - 6 for id, 4 for segment count
        private const uint PLAYLIST_READ_ERROR = 0x20;              /// Exception while reading playlist
        private const uint INVALID_PLAYLIST_ID = 0x40;              /// Playlist '6 characters at start of file are not PLAYLIST_ID
        private const uint PLAYLIST_SIZE_ERROR = 0x80;              /// Playlist file not large enough to hold all record.
        private const uint PLAYLIST_SEEK_ERROR = 0x100;             /// Error when seeking in the playlist file
        private const uint PLAYLIST_ENTRY_ERROR = 0x200;            /// Invalid playlist entry
        #endregion

        #region Constants for Segment structure
        private readonly uint PLAYLIST_ID_LEN = 6;  // Number of characters at start of playlist
        #endregion

        #region Interface methods
        // Constructor. Provide the directory containing the playlist, so it can be found
        public VideoSegmentList(string videoDirectory)
        {
            _hdrSize = PLAYLIST_ID_LEN + 4;
            _recSize = (uint)Marshal.SizeOf(typeof(MBGPLAYLIST2_RECORD));
            _segmentList = new List<VideoPlaylistRecord>();

            _videoDirectory = videoDirectory;
            readSegmentList(videoDirectory);
            ConvertToVideosList();
        }

        public List<VideoInfo> Videos
        {
            get { return _videos; }
        }

        private List<VideoInfo> ConvertToVideosList()
        {
            if (_videos == null)
            {
                _videos = new List<VideoInfo>();
            }

            for (int i = 0; i < _segmentList.Count; i++)
            {
                VideoPlaylistRecord record = _segmentList[i];

                //Create video
                DateTime startTime = MobergUtils.FromUnixTime(record.StartTime);
                DateTime endTime = MobergUtils.FromUnixTime(record.EndTime);
                TimeSpan duration = endTime - startTime;

                VideoInfo video = new VideoInfo(startTime, duration, i);
                //Connect to URI
                string uriString = this._videoDirectory + string.Format(@"\Segment{0,1:00000}.avi", record.SegmentId);
                Uri videoUri = new Uri(uriString);
                video.Connect(videoUri);

                //Video added to list
                _videos.Add(video);
            }

            return _videos;
        }

        /// <summary>
        /// Read playlist.mbg, in the same location as the 'Segment?????.avi' files, into a list of Records
        /// </summary>
        /// <param name="videoDirName">Directory containing the playlist</param>
        /// <returns>Returns error outcome. 0 means success </returns>
        private uint readSegmentList(string videoDirName)
        {
            // Always delete the list
            if (_segmentList != null)
            {
                _segmentList.Clear();
            }

            // Open the playlist file and provide a file object
            UInt32 fileSize = 0;                    // Size of file
            UInt32 nominalSegments = 0;             // Expected number of records to be in file
            SafeStream playlistFile;
            uint status = openPlaylistFile(videoDirName, out playlistFile, out fileSize, out nominalSegments);

            // Read the rest of the records if possible
            if (status == 0)
            {
                UInt32 recordsInFile = playlistRecordsFromSize(fileSize);

                // Don't bother to read anything if we expect nothing to be there.
                // It's valid to have no records just after the first recording starts, as
                // we don't save the playlist until there is at least one entry
                if (recordsInFile > 0)
                {
                    status |= readSegments(playlistFile, 0, recordsInFile);
                }
            }

            if (playlistFile != null)
            {
                playlistFile.Dispose();
            }


            return status;
        }

        /// <summary>
        /// Takes a video directory and opens playlist file, and returns nominal number of segments, also
        /// returns error status. Test status on return before accessing outputs
        /// </summary>
        /// <param name="playlistFile">reference to playlist file object</param>
        /// <param name="fileSize">Reference to number of a bytes in playlist file</param>
        /// <param name="nominalSegments">Nominal number of segments in file</param>

        /// <returns>Error status; success means that playlistFile, fileSize and  nomialSegments have valid values</returns>
        private uint openPlaylistFile(string videoDirName, out SafeStream playlistFile, out uint fileSize, out uint nominalSegments)
        {
            uint errorStatus = 0;
            playlistFile = null;
            fileSize = 0;
            nominalSegments = 0;

            for (uint x = 0; x < 1; x++)
            {
                int recLen = videoDirName.Length;

                // Test if video folder exists
                //
                if (!System.IO.Directory.Exists(videoDirName))
                {
                    errorStatus = VIDEO_FOLDER_MISSING;
                    break;
                }

                // Test if playlist file .mbg exists
                //
                string fileName = videoDirName + "\\playlist.mbg";
                if (!System.IO.File.Exists(fileName))
                {
                    errorStatus = NO_PLAYLIST_FILE;
                    break;
                }

                // Open for reading
                //
                bool readOnly = true;
                bool isCreated;
                playlistFile = new SafeStream(FileOperation.OpenFile(fileName, readOnly, out isCreated));
                headerSerializationHelper = new SerializationHelper<PlayListHeader>(playlistFile);
                recordSerializationHelper = new SerializationHelper<MBGPLAYLIST2_RECORD>(playlistFile);

                ulong length = (ulong)playlistFile.Length;
                // If file is too small to properly identify (Need PLAYLIST_ID_LEN + segment counter) file is invalid
                if (length < 0)
                {
                    errorStatus = PLAYLIST_TOO_SMALL;
                    break;
                }

                //
                // Else at least the header is complete
                //
                fileSize = (uint)length;

                // File is smaller than the header
                //
                if (fileSize < _hdrSize)
                {
                    errorStatus = PLAYLIST_TOO_SMALL;
                    break;
                }

                //Verify that PlayList.mbg is v2.  Else return an error status
                PlayListHeader plHeader = headerSerializationHelper.SafeRead(0);
                if (plHeader.FileHeading != "MBGPL2")
                {
                    errorStatus = INVALID_PLAYLIST_ID;
                    break;
                }
                nominalSegments = plHeader.NominalSegements;
            }

            return errorStatus;
        }

        /// <summary>
        /// Uses an open file handle to read segments (All at once) from a mbg playlist file. Only reads the records referenced.
        /// </summary>
        /// <param name="playlistFile">Opened stream read pointer</param>
        /// <param name="nextSegment">Segment loaded can be loaded</param>
        /// <param name="maxSegments">Number of segments to be loaded</param>
        /// <returns>Returns error outcome. 0 means success</returns>
        private uint readSegments(SafeStream playlistFile, uint nextSegment, uint maxSegments)
        {
            uint errorStatus = 0;
            playlistFile.Seek(_hdrSize + (nextSegment * _recSize), System.IO.SeekOrigin.Begin);
            for (uint x = nextSegment; x < maxSegments; x++)
            {
                //Verify the segment is valid, if not, flag the error and stop reading.
                VideoPlaylistRecord record = new VideoPlaylistRecord(recordSerializationHelper.SafeRead(_hdrSize + (x * _recSize)));
                if (!record.IsValid())
                {
                    errorStatus |= PLAYLIST_ENTRY_ERROR;
                    break;
                }
                //Playlist entry validated as OK, so add it to list
                _segmentList.Add(record);

            }
            return errorStatus;
        }

        /// <summary>
        /// Compares the size of playlist to provide the number of actual records availablein the playlsit
        /// </summary>
        /// <param name="fileSize">Size in bytes of the opened file</param>
        /// <returns>Number of actual records available</returns>
        private uint playlistRecordsFromSize(uint fileSize)
        {
            if (fileSize <= _hdrSize)
            {
                return 0;
            }

            return (fileSize - _hdrSize) / _recSize;
        }
        #endregion
        private SerializationHelper<PlayListHeader> headerSerializationHelper;
        private SerializationHelper<MBGPLAYLIST2_RECORD> recordSerializationHelper;
        #region Fields -PRIVATE
        // var list of records
        private List<VideoPlaylistRecord> _segmentList;

        private UInt32 _hdrSize;                   // Size of playlist header in bytes (Excluding segment entries)
        private UInt32 _recSize;                   // Size of a record as used by Moberg framework for saving to playlist


        private string _videoDirectory;                        //  Directory containing Segment???.avi video files and playlist.mbg

        private List<VideoInfo> _videos;
        #endregion

    }

}
