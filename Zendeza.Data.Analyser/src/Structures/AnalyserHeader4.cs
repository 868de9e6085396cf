using System.Runtime.InteropServices;
using Zendeza.Data.Common4.Structures;

namespace Zendeza.Data.Analyser.Structures
{
	/// <summary>
	/// Header of the analyser data file (.fft): a 70-byte common prefix, data offset and multiplexer,
	/// the samples of every trend, then the 8 area descriptors from offset 4176.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserHeader4
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = AnalyserSettingsHeader4.DescriptorStringSize)]
		public string AnalyserFileDescriptor;
		public DateTime4 CreationDatetime;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] ID;
		public byte FileVersion;
		public long DataOffset;
		public ushort Multiplexer;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
		public int[] TrendSamples;
		public Descriptor4 DescProtocols;
		public Descriptor4 DescCells;
		public Descriptor4 DescTrends;
		public Descriptor4 DescChannels;
		public Descriptor4 DescFrequencyBands;
		public Descriptor4 DescIndexes;
		public Descriptor4 DescAlarms;
		public Descriptor4 DescSections;
	}
}
