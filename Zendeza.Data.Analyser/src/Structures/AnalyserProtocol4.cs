/*
 * Fixed layout of one protocol record. Pack = 1 gives 677 bytes: a 16-byte ID, 64- and 256-byte
 * ANSI texts, two 8-byte longs, one byte, a 320-byte block of cell IDs and a 4-byte order number.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Structures
{
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserProtocol4
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] ProtocolID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string AnalyserProtocolName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string AnalyserProtocolDescription;
		public long GrandEpoch;
		public long PageLength;
		public byte LinkedToTimebarOverviewinterval;
		/// <summary> IDs of the protocol's cells (20 GUIDs). </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 320)]
		public byte[] Cells;
		public int OrderNumber;
	}
}
