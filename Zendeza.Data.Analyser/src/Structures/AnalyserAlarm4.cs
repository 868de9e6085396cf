/*
 * Fixed-size record for an analyser alarm, marshalled byte for byte with no padding to 113 bytes.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Structures
{
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserAlarm4
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] AlarmID;
		public byte AlarmType;
		/// <summary>
		/// ByValTStr reserves 32 bytes including the terminator, so at most 31 characters survive
		/// marshalling.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string AnalyserAlarmName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string AnalyserAlarmDescription;
	}
}
