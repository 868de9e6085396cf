using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zendeza.Data.Common4.Structures
{
    /// <summary>
    /// Descriptor of an area of a file: 8-byte ASCII name, absolute offset and length of the area (16 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Descriptor4
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private byte[] name;
        public uint Offset;
        public uint LengthOfArea;

        public Descriptor4(string name, uint offset, uint lengthOfArea)
        {
            this.name = new byte[8];
            Encoding.ASCII.GetBytes(name, 0, Math.Min(name.Length, 8), this.name, 0);
            Offset = offset;
            LengthOfArea = lengthOfArea;
        }

        public string Name => name == null ? string.Empty : Encoding.ASCII.GetString(name).TrimEnd('\0', ' ');
    }
}
