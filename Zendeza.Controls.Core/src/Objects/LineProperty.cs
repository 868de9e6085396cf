namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// Baseline of one trace line: its index in the montage, its offset as a fraction (0..1) of the view height,
    /// and whether its electrodes are present in the recording.
    /// </summary>
    public class LineProperty
    {
        public LineProperty(int index, double offset, bool isPresent)
        {
            Index = index;
            Offset = offset;
            IsPresent = isPresent;
        }

        public int Index { get; set; }
        public double Offset { get; set; }
        public bool IsPresent { get; set; }
    }
}
