/*
 * Carries the trace print options as plain properties; a new instance shows the print dialog,
 * prints names as the heading over a thin grid, and prints the current page.
 */
using System;
using Zendeza.Services.Settings.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Trace print settings. ReferenceGain and PageSpeed (mm/s x 10) at 0 mean "as in the montage".
    /// </summary>
    public class EegPrintSetting
    {
        public bool ShowPrintDialog { get; set; } = true;
        public string PrinterName { get; set; }
        /// <summary>
        /// Raw printer device-mode bytes kept with PrinterName; null on a new instance.
        /// </summary>
        public byte[] DevModeArray { get; set; }
        public double ReferenceGain { get; set; }
        public int PageSpeed { get; set; }
        public PrintHeadingType Heading { get; set; } = PrintHeadingType.Names;
        public bool HeadingOnFirstSheetOnly { get; set; }
        public bool TruncatePage { get; set; }
        public PrintGridType Grid { get; set; } = PrintGridType.Thin;
        public double MarginLeft { get; set; }
        public double MarginTop { get; set; }
        public double MarginRight { get; set; }
        public double MarginBottom { get; set; }
        public SelectionModeType SelectionMode { get; set; } = SelectionModeType.CurrentPage;
        public Guid EventDefinitionID { get; set; }
        public double Seconds { get; set; } = 10;
        /// <summary>
        /// Span printed around an instant event: 5 s before plus 5 s after gives 10 s, the same as
        /// the Seconds default.
        /// </summary>
        public int SecondsBeforeInstantEvent { get; set; } = 5;
        public int SecondsAfterInstantEvent { get; set; } = 5;
    }
}
