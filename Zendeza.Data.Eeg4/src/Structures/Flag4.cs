/*
 * Packed pair of unsigned 32-bit sample bounds: eight bytes, with no padding.
 */
using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Types;

namespace Zendeza.Data.Eeg4.Structures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct Flag4
	{
		public uint BeginSample; 
		public uint EndSample; 
	}


}
