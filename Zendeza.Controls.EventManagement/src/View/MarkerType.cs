namespace Zendeza.Controls.EventManagement.View
{
    internal enum MarkerType
    {
        /// <summary>0 - All-line marker with 0 duration.</summary>
        AllLineZeroDuration = 0,

        /// <summary>1 - All-line marker with interval-type duration.</summary>
        AllLineInterval = 1,

        /// <summary>2 - Single-line marker with 0 duration.</summary>
        SingleLineZeroDuration = 2,

        /// <summary>3 - Single-line marker with interval-type duration.</summary>
        SingleLineInterval = 3
    }
}
