/*
 * Looks up video segments on the recording timeline; each segment spans from Begin up to, but not
 * including, Begin + Duration. A null list yields null. For example, with five-minute segments at
 * 10:00 and 10:05, the time 10:05 finds the second segment, and the next video after the first is
 * also the second.
 */
namespace Zendeza.Controls.Video.ExtensionMethods
{
    using System.Collections.Generic;
    using System.Linq;
    using Zendeza.Domain.Entities;

    internal static class VideoInfoExtension
    {
        public static VideoInfo GetCurrentVideoFromDateTime(this List<VideoInfo> videoInfos, System.DateTime t)
        {
            if (videoInfos == null) { return null; }
            
            return videoInfos.Find(v => v.Begin <= t && t < v.Begin + v.Duration);
        }

        public static VideoInfo GetNextVideo(this List<VideoInfo> videoInfos, VideoInfo videoInfo)
        {
	        if (videoInfos == null) { return null; }
	        if (videoInfo == null) return null;
            return videoInfos.Where(v => v.Begin >= videoInfo.Begin + videoInfo.Duration).OrderBy(v => v.Begin).FirstOrDefault();
        }

        public static VideoInfo GetNextVideo(this List<VideoInfo> videoInfos, System.DateTime time)
        {
	        if (videoInfos == null) { return null; }
	        return videoInfos.Where(v => v.Begin >= time).OrderBy(v => v.Begin).FirstOrDefault();
        }
    }
}
