/*
 * Describes one video recording by start time, duration and number, with an optional source URI.
 * The end time is derived from these, not stored.
 */
using Zendeza.Domain.Core.Entities;
using System;

namespace Zendeza.Domain.Entities
{
	public sealed class VideoInfo : Entity<long>
	{
		public DateTime  Begin { get; set; }
        public TimeSpan Duration { get; set; }
		/// <summary>
		/// Computed on each read, so changing Begin or Duration moves End with them.
		/// </summary>
		public DateTime End { get { return Begin + Duration; } }
        public long VideoNumber { get; set; }
        public Uri Source { get; set; }

		public VideoInfo(DateTime begin, TimeSpan duration, long videoNumber)
		{
			Begin = begin;
            Duration = duration;
			VideoNumber = videoNumber;
		}
		
		/// <summary>
		/// Copies only Begin, Duration and VideoNumber. The new instance has no Source and does not
		/// take the previous ID.
		/// </summary>
		public VideoInfo(VideoInfo previousVideo) : this(previousVideo.Begin, previousVideo.Duration, previousVideo.VideoNumber){}

		/// <summary>
		/// Sets Source to the given URI; a later call replaces it.
		/// </summary>
		public void Connect(Uri source) 
		{
			Source = source;
		}

		public override string ToString()
		{
			return string.Format("Video ID={0}, Begin={1}, End={2}, Duration={3}",
                                     ID,
                                     Begin.ToString("dd/MM/yyyy HH:mm:ss.fffffff"),
                                     End.ToString("dd/MM/yyyy HH:mm:ss.fffffff"),
                                     Duration.ToString(@"d\:hh\:mm\:ss\.fffffff"));
		}
	}
}
