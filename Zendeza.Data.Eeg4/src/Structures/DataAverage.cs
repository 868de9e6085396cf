using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Types;

namespace Zendeza.Data.Eeg4.Structures
{

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct DataAverage3
	{
		/* EEGDataAverage */
		public uint AveragedTriggers;	/* Converted to TDataTypeLongUInt, LongUInt */
		public uint AveragedFiles;		/* Converted to TDataTypeLongUInt, LongUInt */
		public uint PreTriggerIntervalMs;	/* Reserved */
		public uint AverageType;		/* Reserved */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 114)]
        private byte[] free;		/* Reserved */
	}

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct DataAverage4
	{
		/* EEGDataAverage */
		public uint AveragedTriggers;        /* Converted to LongUInt */
		public uint AveragedFiles;		    /* Converted to LongUInt */
		public uint PreTriggerIntervalMs;	/* Reserved */
		public uint PostTriggerIntervalMs;   /* Reserved */
		public uint AverageType;              /* Type of average: classic, alpha, evoked, event related, 0-unknown */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108)]
        private byte[] free;		/* Reserved */
		/* ======= */
		/* 128 bytes */
	}
}
