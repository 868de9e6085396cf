/*
 * Fixed-size frequency band record, marshalled with no padding to 57 bytes.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Structures
{
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserFrequencyBand4
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] ID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string Name;
		/// <summary> Lower bound ×1000. </summary>
		public uint Inf;
		/// <summary> Upper bound ×1000. </summary>
		public uint Sup;
		/// <summary>
		/// U1 keeps this flag at a single byte, which the 57-byte size depends on.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool IsPredefined;
	}
}
