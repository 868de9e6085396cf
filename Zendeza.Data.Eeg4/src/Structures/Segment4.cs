using System.Runtime.InteropServices;

using Zendeza.Data.Eeg4;

namespace Zendeza.Data.Eeg4.Structures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct Segment4
	{
		public uint Time;	/* Converted to TDataTypeLongUInt, LongUInt */
		public uint Sample;	/* Converted to TDataTypeLongUInt, LongUInt */
	}


}
