using System;
using System.Collections.Generic;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Controls.Measure.Messages
{
    /// <summary>Sent by the EEG view (token windowId) when the advanced measure cursors move: the samples of the selected lines between them.</summary>
    public class MessageAdvancedCursorProperties
    {
        public DateTime PageBegin { get; set; }
        public DateTime LeftCursor { get; set; }
        public DateTime RightCursor { get; set; }
        public List<LineData> SelectedLines { get; set; }
    }
}
