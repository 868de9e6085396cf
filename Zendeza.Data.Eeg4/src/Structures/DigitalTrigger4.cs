using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Types;

namespace Zendeza.Data.Eeg4.Structures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct DigitalTrigger4
	{
		// DigitalTrigger 
		public uint Sample;  //53 long: 4		/* Converted to LongUInt */ 
		public ushort Code; //Digital Trigger: 2 bytes
		/* ====== */
		/* 6 bytes */
	}

	
}
