using System.Runtime.InteropServices;
using Zendeza.Data.Common4.Structures;

namespace Zendeza.Data.Analyser.Structures
{
	/// <summary>
	/// Header of the analyser settings file: a 70-byte common prefix, then the 7 area descriptors from offset 70.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	internal struct AnalyserSettingsHeader4
	{
		/// <summary> Size of the descriptor string, so that the common prefix takes 70 bytes. </summary>
		internal const int DescriptorStringSize = 70 - 16 - 1 - DateTime4Size;

		/// <summary> Size of <see cref="DateTime4"/>. </summary>
		internal const int DateTime4Size = 6;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = DescriptorStringSize)]
		public string AnalyserFileDescriptor;
		public DateTime4 CreationDatetime;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] ID;
		public byte FileVersion;
		public Descriptor4 DescProtocols;
		public Descriptor4 DescCells;
		public Descriptor4 DescTrends;
		public Descriptor4 DescChannels;
		public Descriptor4 DescIndexes;
		public Descriptor4 DescAlarms;
		public Descriptor4 DescFrequencyBands;
	}
}
