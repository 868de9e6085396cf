namespace Zendeza.Controls.Core.StaticData
{
    /// <summary>
    /// Layout constants of the trace view and its marker drawing (pixels).
    /// </summary>
    public static class Constants
    {
        public const int MinMarkerHeight = 6;
        public const int MaxMarkerHeight = 40;
        public const int SetToReadUnderlineMarkerHeight = 4;
        public const int AllLineUnderlineMarkerHeight = 4;
        public const int VerticalMargin = 2;
        public const int HorizontalMargin = 2;
        public const int CapturePixels = 4;
        public const int MinLineItemHeight = 12;
        public const int MaxLineItemHeight = 40;
        public const int VideoCursorMinWidth = 3;
    }
}
