/*
 * Lays out a packed fixed-size record: two unsigned 32-bit fields and then 120 bytes, 128 bytes in
 * all.
 */
using System.Runtime.InteropServices;
using Zendeza.Domain;

namespace Zendeza.Data.Analyser.Structures
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct AnalyserSection4
	{
		public uint Time;
		public uint Sample;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 120)]
		byte[] Free1;
	}
}
