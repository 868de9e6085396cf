using System;
using System.Linq;

namespace Zendeza.Controls.Core.Helpers
{
    /// <summary>
    /// This class contains several ancillary functions to convert X pixel positions to TimeSpans, times and samples,
    /// and the other way round.
    /// For the pixel-timespan/time functions, this is intended for use with the synchronized pages view.
    /// </summary>
    public static class PageSampleExtension
    {
        /// <summary>
        /// Converts a TimeSpan in page to a pixel position, given certain page length and width.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="pageBegin"></param>
        /// <param name="pageLength"></param>
        /// <param name="pageWidth"></param>
        /// <returns></returns>
        public static double TimeSpanToPosition(this TimeSpan t, TimeSpan pageBegin, TimeSpan pageLength, double pageWidth)
        {
            if (pageLength <= TimeSpan.Zero) { return 0; }
            return pageWidth * (t - pageBegin).TotalSeconds / pageLength.TotalSeconds;
        }

        /// <summary>
        /// Converts a pixel position to a TimeSpan in page, given certain page length and width.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="pageBegin"></param>
        /// <param name="pageLength"></param>
        /// <param name="pageWidth"></param>
        /// <returns></returns>
        public static TimeSpan PositionToTimeSpan(this double x, TimeSpan pageBegin, TimeSpan pageLength, double pageWidth)
        {
            return pageWidth <= 0 ? TimeSpan.Zero : pageBegin + TimeSpan.FromSeconds(pageLength.TotalSeconds * x / pageWidth);
        }

        /// <summary>
        /// Converts a TimeSpan to a pixel width, given certain page length and width.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="pageLength"></param>
        /// <param name="pageWidth"></param>
        /// <returns></returns>
        public static double TimeSpanToWidth(this TimeSpan t, TimeSpan pageLength, double pageWidth)
        {
            if (pageLength <= TimeSpan.Zero) { return 0; }
            return pageWidth * t.TotalSeconds / pageLength.TotalSeconds;
        }

        /// <summary>
        /// Converts a pixel width to a TimeSpan, given a certain page length and width.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="pageLength"></param>
        /// <param name="pageWidth"></param>
        /// <returns></returns>
        public static TimeSpan WidthToTimeSpan(this double x, TimeSpan pageLength, double pageWidth)
        {
            return pageWidth <= 0 ? TimeSpan.Zero : TimeSpan.FromSeconds(pageLength.TotalSeconds * x / pageWidth);
        }

        /// <summary>
        /// This function converts a pixel X coordinate received from an action such as Dragging, into its actual time
        /// position in the recording. If the calculation includes the samples (by providing a non-null page sample
        /// count and a page width other than zero), this function also corrects the position based on the number
        /// of samples to be displayed in the page.
        /// </summary>
        /// <param name="pageBegin"></param>
        /// <param name="pageLength"></param>
        /// <param name="renderSizeWidth"></param>
        /// <param name="pageSamples"></param>
        public static DateTime CalculateCursorPosition(
            this double value, DateTime pageBegin, TimeSpan pageLength, double renderSizeWidth, int pageSamples = 0)
        {
            if (pageSamples > 0) { value = PositionToSamplePosition(value, renderSizeWidth, pageSamples); }
            return PositionToDateTime(value, pageBegin, pageLength, renderSizeWidth);
        }

        /// <summary>
        /// Converts a pixel position to a DateTime, given a certain page length and width.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="pageBegin"></param>
        /// <param name="pageLength"></param>
        /// <param name="pageWidth"></param>
        /// <returns></returns>
        public static DateTime PositionToDateTime(this double x, DateTime pageBegin, TimeSpan pageLength, double pageWidth)
        {
            return pageWidth <= 0 ? pageBegin : pageBegin + TimeSpan.FromSeconds(pageLength.TotalSeconds * x / pageWidth);
        }

        /// <summary>
        /// Converts a DateTime, to a pixel position given a certain page length and width.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="pageBegin"></param>
        /// <param name="pageLength"></param>
        /// <param name="pageWidth"></param>
        /// <returns></returns>
        public static double DateTimeToPosition(this DateTime t, DateTime pageBegin, TimeSpan pageLength, double pageWidth)
        {
            if (pageLength <= TimeSpan.Zero) { return 0; }
            return pageWidth * (t - pageBegin).TotalSeconds / pageLength.TotalSeconds;
        }

        /// <summary>
        /// Converts a pixel position to a sample index, given a certain page length and width.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="pageWidth"></param>
        /// <param name="samplesInPage"></param>
        public static int PositionToSample(this double value, double pageWidth, int samplesInPage)
        {
            if (pageWidth < 0) { throw new ArgumentException("pageWidth must be >= 0"); }
            if (samplesInPage < 2) { return 0; }
            if (pageWidth == 0) { return 0; }

            // Sample spacing, in pixels
            var sampleSpacing = pageWidth / (samplesInPage - 1);
            // Value in numbers of samples
            return (int) (value / sampleSpacing + 0.5);
        }

        /// <summary>
        /// Converts a sample index to a pixel position index, given a certain page length and width.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="pageWidth"></param>
        /// <param name="samplesInPage"></param>
        public static double SampleToPosition(this int value, double pageWidth, int samplesInPage)
        {
            if (pageWidth < 0) { throw new ArgumentException("pageWidth must be >= 0"); }
            if (samplesInPage < 2) { return 0; }
            if (pageWidth == 0) { return 0; }

            // Sample spacing, in pixels
            var sampleSpacing = pageWidth / (samplesInPage - 1);
            // Value in numbers of samples
            return value * sampleSpacing;
        }

        /// <summary>
        /// Converts a pixel position to a sample position, given a certain page length and width.
        /// The actual position in the sense of sample position can somehow be "between samples", therefore
        /// this returns a double value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="pageWidth"></param>
        /// <param name="samplesInPage"></param>
        public static double PositionToSamplePosition(this double value, double pageWidth, int samplesInPage)
        {
            if (pageWidth < 0) { throw new ArgumentException("pageWidth must be >= 0"); }
            if (samplesInPage < 2) { return 0; }
            if (pageWidth == 0) { return 0; }

            // Sample spacing, in pixels
            var sampleSpacing = pageWidth / (samplesInPage - 1);
            var sample = (int) (value / sampleSpacing + 0.5);
            return sample * sampleSpacing;
        }
    }
}
