/*
 * Two-byte packed record holding one unsigned byte for positive and one for negative.
 */
using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Types;

namespace Zendeza.Data.Eeg4.Structures
{

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct Impedance4
	{
		// Unsigned char  
        public byte positive;
		public byte negative;
	}

}
