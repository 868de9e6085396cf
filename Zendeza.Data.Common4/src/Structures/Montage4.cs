using System.Runtime.InteropServices;

namespace Zendeza.Data.Common4.Structures
{
    /// <summary>
    /// A montage of up to 128 lines as stored in the HISTORY and MONTAGE areas and in the external montage file.
    /// Derivations hold pairs of electrode indexes: [2i] not inverting, [2i+1] inverting.
    /// BaseTime is in ms; a negative value is a page speed in cm/s ×1000. High pass is in Hz ×1000, low pass in Hz ×100.
    /// Color holds a Montage4ColorType; Compound holds the graphic line type (bits 0-1) and the filter type (bits 5-7).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Montage4
    {
        public const int MAX_LINES = 128;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Description;
        public int BaseTime;
        public byte ReferenceType;
        public byte NotchEnabled;
        public ushort Lines;
        public float MasterGain;
        public uint MasterHighPass;
        public uint MasterLowPass;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LINES * 2)]
        public ushort[] Derivations;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LINES)]
        public float[] Gain;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LINES)]
        public uint[] HighPassCutoffFrequency;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LINES)]
        public uint[] LowPassCutoffFrequency;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LINES)]
        public byte[] Color;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LINES)]
        public byte[] Compound;
    }
}
