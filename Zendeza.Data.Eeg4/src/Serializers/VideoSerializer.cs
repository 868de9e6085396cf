/*
 * Reads and writes the DVIDEO descriptor area, a fixed array of Video4 records that each hold a
 * start in milliseconds, a length and a video number. Each video is linked to a file whose numeric
 * key is parsed from its file name. The constructor builds the number-to-path map and, if the
 * descriptor validates, sets the record count from the area size. Deserialize builds a single
 * video from videoOffset when it is set and exactly one path is known; otherwise it reads records
 * until a -1 number. Serialize sorts videos by start, writes them slot by slot and fills the rest
 * with empty records. Failures are logged rather than thrown.
 */
using System;
using Common.Logging;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Framework.Utility;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Zendeza.Data.Eeg4.Serializers
{
    /// <summary>
    /// Serializer for Descriptor DVIDEO
    /// Contains the mapping between videos and paths
    /// </summary>
    internal class VideoSerializer : DataArraySerializerBase<VideoInfo>
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        private static readonly string className = "VideoSerializer";

        private IReadOnlyCollection<string> videoFilePaths;
        /// <summary>
        /// Every field is -1. A VideoNumber of -1 is the marker at which Deserialize stops reading.
        /// </summary>
        private readonly Video4 emptyVideo4 = new Video4
        {
            StartTimeMsec = -1,
            LengthMsec = -1,
            VideoNumber = -1
        };

        private Dictionary<long, Uri> dictionaryVideoFullPath;
        private readonly SerializationHelper<Video4> serializationHelper;
        private readonly uint videoOffset;
        /// <summary>
        /// When this is false, serializationHelper stays null, so Serialize and SerializeEmptyValue
        /// return at once and Deserialize skips the record loop.
        /// </summary>
        private readonly bool isValidDescriptor;

        public VideoSerializer(SafeStream stream,
                List<Section> sections,
                UInt32 videoOffset,
                long samplingFrequency,
                Descriptor4 descriptor4,
                int maxVideos,
                IReadOnlyCollection<string> videoFilePaths) : base(stream, sections, samplingFrequency, descriptor4, maxVideos)
        {
            if (videoFilePaths != null)
                videoFilePaths.ToList().ForEach(v => log.TraceFormat("videoFilePath: {0}", v));

            this.videoFilePaths = videoFilePaths;
            this.videoOffset = videoOffset;
            dictionaryVideoFullPath = CreateDictionaryVideo(videoFilePaths);

            isValidDescriptor = DescriptorHelper.Validate(descriptor4, "DVIDEO", false, false);

            if (isValidDescriptor)
            {
                serializationHelper = new SerializationHelper<Video4>(stream);
                // The record count is the area length divided by the record size; for example, a
                // 960-byte area with 12-byte records holds 80. Bad counts are only logged. The
                // Math.Min below still caps the count at maxVideos, and a count of zero or less
                // makes every record loop run zero times.
                int maxVideosInFile = (int)(descriptor4.LengthOfArea / serializationHelper.ObjectSize);
                if (maxVideosInFile <= 0)
                    log.Error(className + "->" + className + " header corrupted: maxVideosInFile <= 0");
                if (maxVideosInFile > maxVideos)
                    log.Error(string.Format("{0}->{1} header corrupted: {2} > {3}", className, className, maxVideosInFile, maxVideos));

                maxDataRecords = Math.Min(maxVideos, maxVideosInFile);
            }
        }

        public override List<VideoInfo> Deserialize()
        {
            List<VideoInfo> videos = new List<VideoInfo>();

            try
            {
                log.TraceFormat("VideoOffset={0}", videoOffset);
                log.TraceFormat("dictionaryVideoFullPath.Count={0}", dictionaryVideoFullPath.Count);
                // The single-video branch needs both an offset other than UInt32.MaxValue and
                // exactly one known path. Otherwise the descriptor records are read even if an
                // offset is set.
                if (videoOffset != UInt32.MaxValue && dictionaryVideoFullPath.Count == 1)
                {
                    //Parte
                    if (sections.TryGetAbsoluteTimeFromRelative(TimeSpan.FromMilliseconds(videoOffset + 1), out DateTime videoBegin))
                    {
                        // The instant 1 ms after the offset is mapped and then stepped back 1 ms,
                        // so the section used is the one holding offset + 1 ms. The video takes
                        // the first section's duration and number 1.
                        videoBegin -= TimeSpan.FromMilliseconds(1);
                        VideoInfo videoInfo = new VideoInfo(videoBegin,
                                        sections.First().Duration,
                                        1);
                        Uri videoFullpath = dictionaryVideoFullPath.Values.First();
                        videoInfo.Connect(videoFullpath);
                        videos.Add(videoInfo);
                    }
                    else
                    {
                        log.Error(className + "->Deserialize failed (part videoOffset != 0xFFFFFFFF)");
                    }
                }
                else
                {
                    if (isValidDescriptor)
                    {
                        for (int i = 0; i < maxDataRecords; i++)
                        {
                            // Record i starts at the descriptor offset plus i record sizes.
                            Video4 dataFormat4 = serializationHelper.SafeRead(descriptor4.Offset + (Marshal.SizeOf<Video4>() * i));
                            if (dataFormat4.VideoNumber == -1)
                                break;

                            DateTime videoBegin;
                            bool success = true;
                            // A negative start means the video began before the timeline. It is
                            // placed that many milliseconds before relative zero, so -2000 gives 2
                            // s earlier. The result of this lookup is not checked, and success
                            // stays true.
                            if (dataFormat4.StartTimeMsec < 0)
                            {
                                sections.TryGetAbsoluteTimeFromRelative(TimeSpan.Zero, out videoBegin);
                                videoBegin += TimeSpan.FromMilliseconds(dataFormat4.StartTimeMsec);
                            }
                            else
                            {
                                // The same 1 ms step used above. Records whose start cannot be
                                // mapped are skipped.
                                success = sections.TryGetAbsoluteTimeFromRelative(TimeSpan.FromMilliseconds(dataFormat4.StartTimeMsec + 1), out videoBegin);
                                videoBegin -= TimeSpan.FromMilliseconds(1);
                            }

                            if (success)
                            {
                                TimeSpan videoLength = TimeSpan.FromMilliseconds(dataFormat4.LengthMsec);

                                VideoInfo videoInfo = new VideoInfo(videoBegin,
                                    videoLength,
                                    dataFormat4.VideoNumber);

                                // A video whose number has no parsed path is still added, just
                                // left unconnected.
                                if (dictionaryVideoFullPath.TryGetValue(dataFormat4.VideoNumber, out Uri fullpath))
                                {
                                    videoInfo.Connect(fullpath);
                                }

                                videos.Add(videoInfo);
                            }
                        }
                    }
                }
                // If an exception occurs, this step is skipped, and the videos collected so far
                // are returned.
                PrepareEntitiesAfterSerialization(videos);
            }
            catch (Exception ex)
            {
                log.Error(className + "->Deserialize failed: " + ex.Message);
            }
            return videos;
        }

        public override void Serialize(List<VideoInfo> videos, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            try
            {
                if (!isValidDescriptor)
                    return;

                if (!PrepareEntitiesToSerialize(videos))
                    return;

                // Sorts the caller's list in place, so the caller sees the new order.
                videos.Sort((n1, n2) =>
                {
                    return n1.Begin.CompareTo(n2.Begin);
                });

                Video4 dataFormat4 = new Video4();

                int index = 0;
                int slot = 0;

                bool success = true;

                // minTime is the absolute time of relative zero. Earlier starts are stored as
                // negative offsets from it, which Deserialize reads back through its negative
                // branch.
                DateTime minTime;
                sections.TryGetAbsoluteTimeFromRelative(TimeSpan.Zero, out minTime);

                // index walks both slots and videos, while slot counts records actually written. A
                // skipped video makes later ones shift down. Example: with 4 slots and 3 videos
                // where the second cannot be mapped, slots 0 and 1 get videos 0 and 2, slot 3 is
                // emptied here, and slot 2 is emptied by the loop below.
                for (; index < maxDataRecords; index++)
                {
                    if (index < videos.Count)
                    {

                        success = true;
                        // dataFormat4 is reused for each video; every field is set again before a
                        // write. TotalMilliseconds is truncated to an int.
                        dataFormat4.LengthMsec = (Int32)videos[index].Duration.TotalMilliseconds;
                        dataFormat4.VideoNumber = (int)videos[index].VideoNumber;

                        //relative = 0 <- previous to beginning
                        if (videos[index].Begin < minTime)
                        {
                            dataFormat4.StartTimeMsec = (int)(videos[index].Begin - minTime).TotalMilliseconds;
                        }
                        else
                        {
                            success = sections.TryGetRelativeTimeFromAbsolute(videos[index].Begin, out TimeSpan relative);
                            if (success)
                            {
                                dataFormat4.StartTimeMsec = (int)relative.TotalMilliseconds;
                            }
                        }

                        if (success)
                        {
                            serializationHelper.SafeWrite(dataFormat4, (UInt32)(descriptor4.Offset + slot++ * Marshal.SizeOf<Video4>()));
                        }
                    }
                    else
                    {
                        serializationHelper.SafeWrite(emptyVideo4, (UInt32)(descriptor4.Offset + index * Marshal.SizeOf<Video4>()));
                    }
                }

                // Fills the slots that skipped videos left unwritten below the video count, so old
                // records there cannot survive.
                for (; slot < Math.Min(videos.Count, maxDataRecords); slot++)
                {
                    serializationHelper.SafeWrite(emptyVideo4, (UInt32)(descriptor4.Offset + slot * Marshal.SizeOf<Video4>()));
                }

                // With keepEntityStatus set, the post-serialization step on the videos is skipped.
                if (!keepEntityStatus)
                {
                    PrepareEntitiesAfterSerialization(videos);
                }
            }
            catch (Exception ex)
            {
                log.Error(className + "->Serialize failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Marks every slot empty, so a later Deserialize stops at the first record.
        /// </summary>
        public override void SerializeEmptyValue()
        {
            if (!isValidDescriptor)
                return;

            try
            {
                for (int index = 0; index < maxDataRecords; index++)
                {
                    serializationHelper.SafeWrite(emptyVideo4, (UInt32)(descriptor4.Offset + index * Marshal.SizeOf<Video4>()));
                }
            }
            catch (Exception ex)
            {
                log.Error(className + "->SerializeEmptyValue failed: " + ex.Message);
            }
        }

        /// <summary>
        /// The key is the number between the last underscore and the last dot of the file name, so
        /// "rec_3.avi" gives 3. A name with no underscore gives 1. An empty path, or text that is
        /// not a number as in "rec_a.avi", gives -1, and so does a name whose last dot does not
        /// come after the last underscore, as in "rec_3".
        /// </summary>
        private Int64 GetKeyFromFilePath(string filePath)
        {
            Int64 result;

            try
            {
                if (string.IsNullOrEmpty(filePath))
                    result = -1;
                else
                {
                    string fileName = Path.GetFileName(filePath);
                    if (!fileName.Contains("_"))
                        result = 1;
                    else
                    {
                        int startPosition = fileName.LastIndexOf("_") + 1;
                        int endPosition = fileName.LastIndexOf(".");
                        if (endPosition - startPosition > 0 && Int64.TryParse(fileName.Substring(startPosition, endPosition - startPosition), out Int64 resultParsed))
                            result = resultParsed;
                        else
                            result = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(className + "->GetKeyFromFilePath failed: " + ex.Message);
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Paths with key -1 are left out, and when two paths share a key the first one is kept.
        /// Null input gives an empty map, so the single-video offset branch in Deserialize never
        /// applies.
        /// </summary>
        private Dictionary<Int64, Uri> CreateDictionaryVideo(IReadOnlyCollection<string> videoFilePaths)
        {
            Dictionary<Int64, Uri> dictionaryVideoFullPath = new Dictionary<Int64, Uri>();

            if (videoFilePaths == null)
                return dictionaryVideoFullPath;

            foreach (var videoFilePath in videoFilePaths)
            {
                Int64 key = GetKeyFromFilePath(videoFilePath);

                if (key != -1 && !dictionaryVideoFullPath.ContainsKey(key))
                    dictionaryVideoFullPath.Add(key, new Uri(videoFilePath));
            }
            return dictionaryVideoFullPath;
        }
    }
}
