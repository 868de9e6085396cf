/*
 * Compile-time Int32 limits, one per kind of repeated header record; being const, their values are
 * copied into every assembly that uses them when it is built.
 */
using System;

namespace Zendeza.Data.Eeg4
{
    public static class EegHeader4MaxConstants
    {
        public const Int32 MAX_SEGMENTS = 100;
        public const Int32 MAX_NOTES = 1000;
        public const Int32 MAX_IMPEDANCES = 256;
        public const Int32 MAX_TRIGGERS = 8192;
        public const Int32 MAX_FLAGS = 100;
        public const Int32 MAX_EVENTS = 100;
        public const Int32 MAX_HISTORY = 30;
        public const Int32 MAX_VIDEOS = 1024;
        public const Int32 MAX_ARCHIVED_MONTAGES = 30;
    }
}
