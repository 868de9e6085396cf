/*
 * Holds the trace view preferences with their defaults; each colour is one packed 32-bit ARGB
 * value with alpha in the top byte.
 */
using System;
using Zendeza.Services.Settings.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// User preferences of the trace view (colours as ARGB values, grid, cursor, fonts, scroll speed).
    /// </summary>
    public class EegSettings
    {
        /// <summary>
        /// Each value reads as 0xAARRGGBB; for example, 0xFFFF0000 for the cursor is alpha FF, red
        /// FF, green and blue 00, an opaque red.
        /// </summary>
        public uint ColorBackground { get; set; } = 0xFFFFFFFF;
        public uint ColorGrid { get; set; } = 0xFFC0C0C0;
        public uint ColorLabels { get; set; } = 0xFF000000;
        public uint ColorCursor { get; set; } = 0xFFFF0000;
        public uint ColorCursorVideo { get; set; } = 0xFF0000FF;
        public bool ShowGrid { get; set; } = true;
        public bool ShowSubGrid { get; set; }
        public bool ShowTimeCursor { get; set; } = true;
        public string DerivationFont { get; set; } = "Arial";
        public double DerivationFontSize { get; set; } = 10;
        public AutoScrollSpeedType AutoScrollSpeed { get; set; } = AutoScrollSpeedType.Interval_1Second;
        public TimeSpan TimebarOverviewInterval { get; set; } = TimeSpan.FromHours(1);
        /// <summary>
        /// No initializer, so the listing order starts at ArchivedCentralLocal, the enum's first
        /// member.
        /// </summary>
        public MontageListingType MontageListingType { get; set; }
        public bool UseWpfRenderEngine { get; set; } = true;
        public bool AutoInsertReadEvent { get; set; }
    }
}
