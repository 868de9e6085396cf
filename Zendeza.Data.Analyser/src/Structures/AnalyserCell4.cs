/*
 * Fixed-size record for one grid cell of the analyser layout, marshalled with no padding to 643
 * bytes.
 */
using System.Runtime.InteropServices;

namespace Zendeza.Data.Analyser.Structures
{
	/// <summary>
	/// With Pack = 1, any field that is added, removed or reordered shifts every later byte, so the
	/// layout must match its counterpart exactly.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserCell4
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] CellID;
		public byte Row;
		public byte Column;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string CellDescriptor;
		public byte DsaColorScaleType;
		public uint DsaGain;
		/// <summary>
		/// U1 stores each bool in one byte instead of the default 4-byte BOOL.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool AutoFit;
		[MarshalAs(UnmanagedType.U1)]
		public bool IsVisibleGridX;
		[MarshalAs(UnmanagedType.U1)]
		public bool IsVisibleGridY;
		public long VisualMin;
		public long VisualMax;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] AlarmID;
		public byte AlarmThresholdType;
		public uint AlarmThresholdInf;
		public uint AlarmThresholdSup;
		/// <summary> IDs of the cell's trends (16 GUIDs). </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] TrendGuid;
		/// <summary> IDs of the cell's indexes (16 GUIDs). </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] IndexGuid;
	}
}
