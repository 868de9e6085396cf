/*
 * Packed sixteen-byte record of four signed 32-bit integers, with no padding between fields.
 */
using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Types;

namespace Zendeza.Data.Eeg4.Structures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct Video4
	{
		public int StartTimeMsec;
		public int LengthMsec;
		public int VideoNumber;
		public int Free;
	}


}
