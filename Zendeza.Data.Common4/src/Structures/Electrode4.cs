using System.Runtime.InteropServices;

namespace Zendeza.Data.Common4.Structures
{
    /// <summary>
    /// One electrode of the LABCOD area of a type 4 header (128 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Electrode4
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool Active;
        public byte CombinedType;
        public byte ChannelProperty;
        private byte free0;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string NotInvertingInputLabel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string InvertingInputLabel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Description;
        public int LogicMin;
        public int LogicGnd;
        public int LogicMax;
        public int PhysicMin;
        public int PhysicMax;
        public short UnitOfMeasure;
        public int AcquirePosition;
        public float MapLatitude;
        public float MapLongitude;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsInMap;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsNotInAVG;
    }

    /// <summary>
    /// One electrode of the LABCOD area of a type 3 header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Electrode3
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string NotInvertingInputLabel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string InvertingInputLabel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Description;
        public short LogicMin;
        public short LogicGnd;
        public short LogicMax;
        public int PhysicMin;
        public int PhysicMax;
        public short UnitOfMeasure;
        public ushort Position;
        public float MapLatitude;
        public float MapLongitude;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsInMap;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsNotInAVG;
    }

    /// <summary>
    /// Header of the connect, stored after the electrodes of the LABCOD area (type 4).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Connect4
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Description;
        public short BytesPerSample;
        public float ImageFrameOffsetX;
        public float ImageFrameOffsetY;
        public float ImageFrameRatioX;
        public float ImageFrameRatioY;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        private byte[] free;
    }

    /// <summary>
    /// Header of the connect, stored after the electrodes of the LABCOD area (type 3).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Connect3
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Description;
    }

    /// <summary>
    /// One note of the NOTE area: file sample and text (44 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Note4
    {
        public uint Sample;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string Text;
    }
}
