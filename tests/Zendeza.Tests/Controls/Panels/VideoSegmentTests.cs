/*
 * Tests the VideoInfo list extensions that find the segment covering an instant and the segment
 * following a given segment or instant.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zendeza.Controls.Video.ExtensionMethods;
using Zendeza.Domain.Entities;

namespace Zendeza.Tests.Controls.Panels
{
    public class VideoSegmentTests
    {
        [Fact]
        public void SegmentIsFoundUpToItsEndAndTheNextOneAfterAGap()
        {
            var begin = new DateTime(2026, 1, 1, 10, 0, 0);
            var first = new VideoInfo(begin, TimeSpan.FromMinutes(5), 1);
            var second = new VideoInfo(begin.AddMinutes(5), TimeSpan.FromMinutes(5), 2);
            var third = new VideoInfo(begin.AddMinutes(20), TimeSpan.FromMinutes(5), 3);
            // The list is out of order, so the lookups cannot depend on list order.
            var videos = new List<VideoInfo> { third, first, second };

            // A segment's end is exclusive: the last tick before 10:05 belongs to the first
            // segment, and 10:05 itself belongs to the second.
            Assert.Same(first, videos.GetCurrentVideoFromDateTime(begin.AddMinutes(5).AddTicks(-1)));
            Assert.Same(second, videos.GetCurrentVideoFromDateTime(begin.AddMinutes(5)));
            // 10:10 falls in the gap between the second segment's end and the third's start at
            // 10:20, so no segment covers it.
            Assert.Null(videos.GetCurrentVideoFromDateTime(begin.AddMinutes(10)));
            Assert.Same(second, videos.GetNextVideo(first));
            Assert.Same(third, videos.GetNextVideo(second));
            // An instant inside the gap gives the next segment that starts after it.
            Assert.Same(third, videos.GetNextVideo(begin.AddMinutes(12)));
            Assert.Null(videos.GetNextVideo(third));
        }
    }
}
