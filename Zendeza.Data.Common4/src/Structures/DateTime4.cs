/*
 * Six one-byte date and time fields, sequential with Pack = 1, so the struct marshals as exactly 6
 * bytes. The constructor stores raw bytes without checking ranges, and the properties widen them
 * to int.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Common4.Structures
{
    /// <summary>
    /// Date and time stored in 6 bytes; the year is stored as years since 1900.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DateTime4
    {
        /// <summary>
        /// Field order is the on-disk byte order: day, month, year, hour, minute, second.
        /// </summary>
        private byte day;
        private byte month;
        private byte year;
        private byte hour;
        private byte minute;
        private byte second;

        public DateTime4(byte day, byte month, byte yearSince1900, byte hour, byte minute, byte second)
        {
            this.day = day;
            this.month = month;
            this.year = yearSince1900;
            this.hour = hour;
            this.minute = minute;
            this.second = second;
        }

        public int Day => day;
        public int Month => month;
        /// <summary>
        /// The stored byte is years since 1900, so Year can only be in the range 1900 to 2155.
        /// </summary>
        public int Year => year + 1900;
        public int Hour => hour;
        public int Minute => minute;
        public int Second => second;
    }
}
