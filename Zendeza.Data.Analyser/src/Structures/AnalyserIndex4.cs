/*
 * Fixed layout of one index record of the analyser settings. Pack = 1 leaves no padding, so the
 * record takes 182 bytes: a 16-byte ID, a 32-byte ANSI name, a 64-byte ANSI description, four
 * 16-byte trend IDs, two operator bytes and the 4-byte K.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Structures
{
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserIndex4
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] IndexID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string AnalyserIndexName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string AnalyserIndexDescription;
		/// <summary>
		/// TrendA to TrendD use the same 16-byte form as the ID of AnalyserTrend4.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] TrendA;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] TrendB;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] TrendC;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] TrendD;
		public byte OperatorNum;
		public byte OperatorDenom;
		/// <summary> Constant ×1000. </summary>
		public uint K;
	}
}
