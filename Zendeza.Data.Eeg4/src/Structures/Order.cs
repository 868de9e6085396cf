/*
 * Fixed-length channel order tables marshalled inline. Order3 takes 128 bytes, since under the
 * default CharSet its chars marshal as one-byte ANSI. Order4 holds 256 ushorts, which is 512
 * bytes.
 */
using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Types;

namespace Zendeza.Data.Eeg4.Structures
{

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct Order3
    {
        const int MAX_RECORDABLE_CHANNELS = 128;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_RECORDABLE_CHANNELS)]
        public readonly char[] OrderArray;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct Order4
	{
        const int MAX_RECORDABLE_CHANNELS = 256;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_RECORDABLE_CHANNELS)]
        public readonly ushort[] OrderArray;
	}


}
