/*
 * Fixed layout of one trend record. It links to a channel and a frequency band by 16-byte IDs and
 * holds the trend's texts, its spectral settings (overlap, tapering, detrending), three filter
 * values and three double thresholds or values. With Pack = 1 it takes 218 bytes.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Structures
{
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserTrend4
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] ID;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] IdChannel;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] IdFrequencyBand;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string TrendName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string TrendDescriptor;
		public byte TrendType;
		public byte ReferenceType;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string UnitOfMeasure;
		/// <summary> Epoch length in ticks. </summary>
		public long EpochFft;
		public byte Overlapping;
		public byte Tapering;
		public byte Detrending;
		/// <summary> High-pass cut-off ×1000. </summary>
		public uint HighPassFilter;
		/// <summary> Low-pass cut-off ×100. </summary>
		public uint LowPassFilter;
		public uint Notch;
		/// <summary> Burst-suppression duration in ticks. </summary>
		public long BsrDuration;
		public double BsrThreshold;
		public double CfmThreshold;
		public double NumericalValue;
		/// <summary>
		/// U1 marshals the bool as one byte instead of a 4-byte Win32 BOOL, which keeps the
		/// 218-byte size.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool IsExternal;
	}
}
