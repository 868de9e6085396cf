using System.Runtime.InteropServices;
using Zendeza.Data.Common4.Structures;

namespace Zendeza.Data.Eeg4.Structures
{
    /// <summary>
    /// Patient data of the trace header (bytes 56..174). The birth year is stored as years since 1900.
    /// The reserved bytes 152..153 hold the number of archived montages (read and written by the montage serializers).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct PatientData4
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string LastName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string FirstName;
        private byte day;
        private byte month;
        private byte year;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
        private byte[] reserved;
        public ushort ViewerChecksum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        private byte[] reserved2;

        public int Day { get => day; set => day = (byte)value; }
        public int Month { get => month; set => month = (byte)value; }
        public int Year { get => year + 1900; set => year = (byte)(value - 1900); }
    }

    /// <summary>
    /// Header of a type 4 trace (512 bytes): title at 0, archived-montage count at 152, viewer checksum at 160,
    /// version at 175, descriptors from 176 (DVIDEO at 352), locking machine name at 432.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Header4
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string FileHeading;
        public DateTime4 AcquisitionDatetime;
        public ushort AcquisitionDevice;
        public ushort Channels;
        public ushort Multiplexer;
        public ushort SamplingFrequency;
        public ushort SampleSizeByte;
        public ushort ViewerCode;
        public uint DataOffset;
        public uint DigitalVideoOffset;
        public PatientData4 PatientData;
        public byte FileVersion;
        public Descriptor4 DescOrder;
        public Descriptor4 DescElectrode;
        public Descriptor4 DescReduction;
        public Descriptor4 DescNote;
        public Descriptor4 DescImpedanceBegin;
        public Descriptor4 DescImpedanceEnd;
        public Descriptor4 DescTrigger;
        public Descriptor4 DescFlag;
        public Descriptor4 DescEventA;
        public Descriptor4 DescEventB;
        public Descriptor4 DescAsRecordedMontages;
        public Descriptor4 DescDigitalVideo;
        public Descriptor4 DescAverageAnalysis;
        public Descriptor4 DescArchivedMontages;
        public Descriptor4 DescBrainImage;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        private byte[] free1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string CpuName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        private byte[] free2;
    }

    /// <summary>
    /// Header of a type 3 trace: the same start as <see cref="Header4"/> (version at 175), with 11 descriptors from 176.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Header3
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string FileHeading;
        public DateTime4 AcquisitionDatetime;
        public ushort AcquisitionDevice;
        public ushort Channels;
        public ushort Multiplexer;
        public ushort SamplingFrequency;
        public ushort SampleSizeByte;
        private ushort free0;
        public uint DataOffset;
        private uint free1;
        public PatientData4 PatientData;
        public byte FileVersion;
        public Descriptor4 DescOrder;
        public Descriptor4 DescElectrode;
        public Descriptor4 DescReduction;
        public Descriptor4 DescNote;
        public Descriptor4 DescImpedanceBegin;
        public Descriptor4 DescImpedanceEnd;
        public Descriptor4 DescFlag;
        public Descriptor4 DescEventA;
        public Descriptor4 DescEventB;
        public Descriptor4 DescAsRecordedMontages;
        public Descriptor4 DescArchivedMontages;
    }

    /// <summary>
    /// A montage of a type 3 trace (up to 128 lines). Derivations hold pairs: [2i] not inverting, [2i+1] inverting.
    /// BaseTime is in ms (negative: page speed ×1000); high pass in Hz ×1000, low pass in Hz ×100.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct Montage3
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Description;
        public int BaseTime;
        public byte ReferenceType;
        public byte NotchEnabled;
        public int Lines;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public int[] Colore;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public ushort[] Gain;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public ushort[] Derivations;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public uint[] HighPassCutoffFrequency;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public uint[] LowPassCutoffFrequency;
    }
}
