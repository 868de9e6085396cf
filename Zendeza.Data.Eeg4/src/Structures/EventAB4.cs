using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Types;

namespace Zendeza.Data.Eeg4.Structures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct EventAB4
	{
		// EventAB 
		public uint BeginSample;  //53 long: 4		/* Converted to LongUInt */ 
		public uint EndSample;  //53 long: 4		/* Converted to LongUInt */ 
		/* ====== */
		/* 8 bytes */
	}


	
}
