/*
 * Fixed-size analyser channel record, marshalled with no padding to 1073 bytes.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Structures
{
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserChannel4
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] ChannelID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string ChannelAlias;
		/// <summary>
		/// The 128 longs that follow take 1024 of the record's bytes.
		/// </summary>
		public byte ChannelType;
		/// <summary> IDs of the channel's electrodes (0 = unused). </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public long[] ElectrodeIds;
	}
}
