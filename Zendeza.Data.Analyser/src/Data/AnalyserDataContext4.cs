/*
 * Reads and writes one analyser data file: a fixed header, eight descriptors at fixed offsets,
 * reserved regions for protocol, cell, trend, channel, frequency-band, index, alarm and section
 * definitions, and then fixed-size trend-data records appended after those regions. The
 * constructor either opens an existing file through OpenFile or, for a temporary or missing file,
 * only builds an in-memory layout; the file itself is first written by SaveChanges. SaveChanges
 * flattens the protocol graph into distinct lists per entity type and writes each list to its own
 * region. Deserialize reads those lists back and relinks them by ID. Data access and saving go
 * through syncRoot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Logging;
using Zendeza.Data.Analyser.Serializers;
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Common;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.SpecialCases;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Analyser;

namespace Zendeza.Data.Analyser.Data
{
    /// <summary>
    /// The record size (Multiplexer) and per-trend sample counts (TrendSamples) are taken from the
    /// header when a file is opened, and are recomputed from the first protocol on every Serialize.
    /// </summary>
    public sealed class AnalyserDataContext4 : IAnalyserDataContext
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        #region private members

        /// <summary>
        /// False after a header that is missing or flagged invalid, or after any caught exception;
        /// Deserialize then returns a placeholder protocol instead of reading the file.
        /// </summary>
        private bool isValidFormat;

        /// <summary>
        /// Switched to Edit once a new file has been written, so that the OpenFile call that
        /// follows opens it for writing.
        /// </summary>
        private FileOpenMode openMode;

        /// <summary>
        /// Stays null until a file is opened or created; SaveChanges uses null to mean the file
        /// must still be created.
        /// </summary>
        private SafeStream stream;
        private DateTime begin;
        private DateTime end;

        /// <summary>
        /// The eight descriptors sit back to back from this fixed offset, each following the
        /// previous one by the marshalled size of Descriptor4.
        /// </summary>
        private const long DESCRIPTOR_PROTOCOLS_OFFSET = 4176;

        /// <summary>
        /// Marshal.SizeOf returns the unmanaged size of the struct in bytes; the static instances
        /// below exist only to be measured this way.
        /// </summary>
        private static long sizeDescriptor4 = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(Descriptor4));
        private static long DESCRIPTOR_CELLS_OFFSET = DESCRIPTOR_PROTOCOLS_OFFSET + sizeDescriptor4;
        private static long DESCRIPTOR_TRENDS_OFFSET = DESCRIPTOR_CELLS_OFFSET + sizeDescriptor4;
        private static long DESCRIPTOR_CHANNELS_OFFSET = DESCRIPTOR_TRENDS_OFFSET + sizeDescriptor4;
        private static long DESCRIPTOR_FREQUENCY_OFFSET = DESCRIPTOR_CHANNELS_OFFSET + sizeDescriptor4;
        private static long DESCRIPTOR_INDEXES_OFFSET = DESCRIPTOR_FREQUENCY_OFFSET + sizeDescriptor4;
        private static long DESCRIPTOR_ALARMS_OFFSET = DESCRIPTOR_INDEXES_OFFSET + sizeDescriptor4;
        private static long DESCRIPTOR_SECTIONS_OFFSET = DESCRIPTOR_ALARMS_OFFSET + sizeDescriptor4;

       
        private static AnalyserHeader4 head4 = new AnalyserHeader4();
        private static long sizeHeader4 = (uint)System.Runtime.InteropServices.Marshal.SizeOf(head4);
        /// <summary>
        /// The protocol region begins directly after the marshalled header.
        /// </summary>
        private static long PROTOCOLS_OFFSET = sizeHeader4;
        /// <summary>
        /// These region starts are set only by CreateHeaderAndDescriptors; for a file opened in a
        /// valid format, the region positions come from the descriptors read from disk instead.
        /// </summary>
        private long CELLS_OFFSET;
        private long TRENDS_OFFSET;
        private long CHANNELS_OFFSET;
        private long FREQUENCY_OFFSET;
        private long INDEXES_OFFSET;
        private long ALARMS_OFFSET;
        private long SECTIONS_OFFSET;
        private static AnalyserProtocol4 protocol4 = new AnalyserProtocol4();
        private static long sizeProtocol = (uint)System.Runtime.InteropServices.Marshal.SizeOf(protocol4);
        private static AnalyserCell4 cell4 = new AnalyserCell4();
        private static long sizeCell = (uint)System.Runtime.InteropServices.Marshal.SizeOf(cell4);
        private static AnalyserTrend4 trend4 = new AnalyserTrend4();
        private static long sizeTrend = (uint)System.Runtime.InteropServices.Marshal.SizeOf(trend4);
        private static AnalyserChannel4 channel4 = new AnalyserChannel4();
        private static long sizeChannel = (uint)System.Runtime.InteropServices.Marshal.SizeOf(channel4);
        private static AnalyserFrequencyBand4 freq4 = new AnalyserFrequencyBand4();
        private static long sizeFrequency = (uint)System.Runtime.InteropServices.Marshal.SizeOf(freq4);
        private static AnalyserIndex4 index4 = new AnalyserIndex4();
        private static long sizeIndex = (uint)System.Runtime.InteropServices.Marshal.SizeOf(index4);
        private static AnalyserAlarm4 alarm4 = new AnalyserAlarm4();
        private static long sizeAlarm = (uint)System.Runtime.InteropServices.Marshal.SizeOf(alarm4);
        private static AnalyserSection4 section4 = new AnalyserSection4();
        private static long sizeSection = (uint)System.Runtime.InteropServices.Marshal.SizeOf(section4);
        /// <summary>
        /// Byte offset where trend-data records begin; any bytes beyond it are whole or partial
        /// records of Multiplexer bytes each.
        /// </summary>
        private long Data_Start_Offset;
        /// <summary>
        /// Bytes per trend-data record: the sum of TrendSamples times 8, one double per sample.
        /// </summary>
        private int Multiplexer;
        /// <summary>
        /// One entry per trend of the first protocol's cell trend definitions, then one per index
        /// definition, in that order; each entry is the number of doubles that item adds to a
        /// record.
        /// </summary>
        private List<int> TrendSamples;

        AnalyserHeaderSerializer headerSerializer;

        AnalyserFileHeader fileHeader;

        AnalyserCellSerializer cellSerializer;
        AnalyserTrendSerializer trendSerializer;
        AnalyserChannelSerializer channelSerializer;
        AnalyserFrequencyBandsSerializer frequencybandSerializer;
        AnalyserIndexSerializer indexSerializer;
        AnalyserAlarmSerializer alarmSerializer;
        AnalyserSectionSerializer sectionSerializer;
        AnalyserTrendDataSerializer dataSerializer;

        AnalyserProtocolSerializer protocolSerializer;

        int samplingFrequency;

        /// <summary>
        /// Each descriptor gives a region's name, start offset and reserved byte length; the
        /// serializers built in CreateSerializers are bound to these.
        /// </summary>
        Descriptor4 DescProtocols;
        Descriptor4 DescCells;
        Descriptor4 DescTrends;
        Descriptor4 DescChannels;
        Descriptor4 DescFrequencyBands;
        Descriptor4 DescIndexes;
        Descriptor4 DescAlarms;
        Descriptor4 DescSections;

        #region Entities

        /// <summary>
        /// Flat, ID-distinct lists of every entity reachable from the protocols; Serialize rebuilds
        /// them before writing and Deserialize fills them before relinking.
        /// </summary>
        List<AnalyserProtocol> analyserProtocols;
        List<AnalyserCellDefinition> analyserCells;
        List<AnalyserTrendDefinition> analyserTrends;
        List<AnalyserChannel> analyserChannels;
        List<FrequencyBand> analyserFrequencyBands;
        List<AnalyserIndexDefinition> analyserIndexes;
        List<AnalyserAlarmDefinition> analyserAlarms;
        List<Section> analyserSections;
        #endregion

        #endregion

        /// <summary>
        /// Monitor locks are reentrant, so Serialize and Deserialize can lock again while
        /// SaveChanges or a property already holds the lock.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Raised only when a CreateNewTempFile context writes its file for the first time, with
        /// the path that was written.
        /// </summary>
        public event EventHandler<string> FileCreated;
        public string FilePath { get; set; }

        public bool IsReadOnly { get; private set; }

        private AnalyserDataContext4()
        {
        }

        /// <summary>
        /// begin is used as the start time of data and sections. For CreateNewTempFile, or Edit on
        /// a path that does not exist, no file is touched here.
        /// </summary>
        public AnalyserDataContext4(string filePath, FileOpenMode openMode, DateTime begin, DateTime end)
        {
            this.FilePath = filePath;
            this.openMode = openMode;
            this.begin = begin;
            this.end = end;
            // The sum of the header size and every region's capacity, which matches where
            // CreateHeaderAndDescriptors ends the section region, so records start right after the
            // reserved definitions. If a capacity is changed in one place it must change in the
            // other, or data will overlap the definitions.
            Data_Start_Offset = PROTOCOLS_OFFSET + MaxElementDefinitions.MAX_PROTOCOLS * sizeProtocol + 20 * sizeCell + 1024 * sizeTrend + MaxElementDefinitions.MAX_CHANNELS * sizeChannel + 20 * sizeFrequency + 20 * sizeIndex + 10 * sizeAlarm + MaxElementDefinitions.MAX_SECTION * sizeSection;


            // a file the exam names but that is not there yet is written at its name on the first save
            if (FileOpenMode.CreateNewTempFile == openMode || (FileOpenMode.Edit == openMode && !File.Exists(filePath)))
            {
                // Gives a new file its header and descriptors and an empty protocol list that
                // callers fill before SaveChanges.
                CreateHeaderAndDescriptors();
                analyserProtocols = new List<AnalyserProtocol>();

                isValidFormat = true;
            }
            else
            {
                // For an existing file, the header may replace the offset, record size and sample
                // counts computed above.
                OpenFile();
            }
        }

        /// <summary>
        /// Opens the file.
        /// </summary>
        private void OpenFile()
        {
            try
            {
                bool openReadOnly = (openMode == FileOpenMode.ReadOnly);
                stream = FileOperation.OpenFile(this.FilePath, openReadOnly, out bool isReadOnly);
                this.IsReadOnly = isReadOnly;
                TrendSamples = new List<int>();

                headerSerializer = new AnalyserHeaderSerializer(stream);
                // Passed by ref so the header reader can overwrite the start offset, record size
                // and sample list with the values stored in the file.
                fileHeader = headerSerializer.Deserialize(ref Data_Start_Offset, ref Multiplexer, ref TrendSamples);
                if (fileHeader == null)
                {
                    isValidFormat = false;
                }
                else
                {
                    isValidFormat = fileHeader.IsValidFormat;
                }            



                // A valid file supplies its own region layout; otherwise fresh descriptors are
                // built so the serializers still have a layout to bind to.
                if (isValidFormat)
                {
                    DeserializeDescriptors(stream);
                }
                else
                {
                    CreateHeaderAndDescriptors();
                }

                CreateSerializers();

                if (isValidFormat)
                {
                    // Skipped after SaveChanges has written a new file, so the protocol list
                    // already in memory is kept rather than read back.
                    if (analyserProtocols == null)
                    {
                        analyserProtocols = Deserialize();
                    }
                    // Built from the first protocol, so a valid file must hold at least one.
                    // Without this serializer, GetAnalysedData returns null and Append does
                    // nothing.
                    dataSerializer = new AnalyserTrendDataSerializer(stream, Data_Start_Offset, Multiplexer, analyserProtocols[0].GrandEpochPeriod, this.TrendSamples, this.StartDate, analyserProtocols[0].TrendDefinitionsInCellTrendType, analyserProtocols[0].AllIndexDefinitions);
                }

            }
            catch (Exception ex)
            {
                // Any failure while opening is logged and leaves the context marked invalid
                // instead of throwing to the caller.
                log.ErrorFormat("The analyser data file is corrupted or has an invalid format (exception message: \"{0}\").", ex.Message);
                isValidFormat = false;
               
            }
        }


        /// <summary>
        /// Creates the file header.
        /// </summary>
        private void CreateHeaderAndDescriptors()
        {

            fileHeader = AnalyserFileHeader.CreateNew("ZENDEZA_ANALYSER_DATA");



            #region Protocol

            AnalyserProtocol4 protoco4 = new AnalyserProtocol4();
            // Each region starts where the previous one ends, at its capacity times its struct
            // size. For example, CELLS_OFFSET is the header size plus MAX_PROTOCOLS protocol
            // structs.
            DescProtocols = new Descriptor4("PROTOCOL", (uint)PROTOCOLS_OFFSET, (uint)(MaxElementDefinitions.MAX_PROTOCOLS * System.Runtime.InteropServices.Marshal.SizeOf(protoco4)));
            CELLS_OFFSET = PROTOCOLS_OFFSET + (uint)MaxElementDefinitions.MAX_PROTOCOLS * (uint)System.Runtime.InteropServices.Marshal.SizeOf(protoco4);

            #endregion

            #region Cells

            AnalyserCell4 cell = new AnalyserCell4();
            DescCells = new Descriptor4("CELL", (uint)CELLS_OFFSET, 20 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(cell));
            TRENDS_OFFSET =  CELLS_OFFSET + 20 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(cell);

            #endregion

            #region Trends
            AnalyserTrend4 trend = new AnalyserTrend4();
            DescTrends = new Descriptor4("TREND", (uint)TRENDS_OFFSET, 1024 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(trend));
            CHANNELS_OFFSET = TRENDS_OFFSET + 1024 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(trend);

            #endregion

            #region Channels

            AnalyserChannel4 channel = new AnalyserChannel4();
            DescChannels = new Descriptor4("CHANNEL", (uint)CHANNELS_OFFSET, (uint)(MaxElementDefinitions.MAX_CHANNELS * System.Runtime.InteropServices.Marshal.SizeOf(channel)));
            FREQUENCY_OFFSET = CHANNELS_OFFSET + (uint)(MaxElementDefinitions.MAX_CHANNELS * System.Runtime.InteropServices.Marshal.SizeOf(channel));

            #endregion

            #region FrequencyBands

            AnalyserFrequencyBand4 frequencyBand = new AnalyserFrequencyBand4();
            DescFrequencyBands = new Descriptor4("FREQBAND", (uint)FREQUENCY_OFFSET, 20 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(frequencyBand));
            INDEXES_OFFSET = FREQUENCY_OFFSET + 20 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(frequencyBand);

            #endregion

            #region Indexes

            AnalyserIndex4 index = new AnalyserIndex4();
            DescIndexes = new Descriptor4("INDEX", (uint)INDEXES_OFFSET, 20 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(index));
            ALARMS_OFFSET = INDEXES_OFFSET + 20 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(index);

            #endregion

            #region Alarms

            AnalyserAlarm4 alarm = new AnalyserAlarm4();
            DescAlarms = new Descriptor4("ALARM", (uint)ALARMS_OFFSET, 10 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(alarm));
            SECTIONS_OFFSET = ALARMS_OFFSET + 10 * (uint)System.Runtime.InteropServices.Marshal.SizeOf(alarm);

            #endregion

            #region Sections

            AnalyserSection4 section = new AnalyserSection4();
            DescSections = new Descriptor4("SECTION", (uint)SECTIONS_OFFSET, (uint)(MaxElementDefinitions.MAX_SECTION * System.Runtime.InteropServices.Marshal.SizeOf(section)));

            #endregion
        }

        /// <summary>
        /// Deserializes the descriptors.
        /// </summary>
        /// <param name="stream">The stream.</param>
        private void DeserializeDescriptors(SafeStream stream)
        {
            // Reads the eight descriptors in the same fixed order and offsets that the header
            // serializer writes them in.
            var descriptorReader = new SerializationHelper<Descriptor4>(stream);
            this.DescProtocols = descriptorReader.SafeRead(DESCRIPTOR_PROTOCOLS_OFFSET);
            this.DescCells = descriptorReader.SafeRead(DESCRIPTOR_CELLS_OFFSET);
            this.DescTrends = descriptorReader.SafeRead(DESCRIPTOR_TRENDS_OFFSET);
            this.DescChannels = descriptorReader.SafeRead(DESCRIPTOR_CHANNELS_OFFSET);
            this.DescFrequencyBands = descriptorReader.SafeRead(DESCRIPTOR_FREQUENCY_OFFSET);
            this.DescIndexes = descriptorReader.SafeRead(DESCRIPTOR_INDEXES_OFFSET);
            this.DescAlarms = descriptorReader.SafeRead(DESCRIPTOR_ALARMS_OFFSET);
            this.DescSections = descriptorReader.SafeRead(DESCRIPTOR_SECTIONS_OFFSET);
        }

        /// <summary>
        /// The section serializer is not built here, because it needs the start date, the epoch
        /// period and the current record count; SaveChanges and Deserialize create it.
        /// </summary>
        private void CreateSerializers()
        {
            protocolSerializer = new AnalyserProtocolSerializer(this.DescProtocols);
            cellSerializer = new AnalyserCellSerializer(this.DescCells);
            trendSerializer = new AnalyserTrendSerializer(this.DescTrends);
            channelSerializer = new AnalyserChannelSerializer(this.DescChannels);
            frequencybandSerializer = new AnalyserFrequencyBandsSerializer(this.DescFrequencyBands);
            indexSerializer = new AnalyserIndexSerializer(this.DescIndexes);
            alarmSerializer = new AnalyserAlarmSerializer(this.DescAlarms);
        }

        /// <summary>
        /// Drops the definition serializers so they are rebuilt by OpenFile from the descriptors of
        /// the reopened file.
        /// </summary>
        private void DisposeSerializers()
        {
            protocolSerializer = null;
            cellSerializer = null;
            trendSerializer = null;
            channelSerializer = null;
            frequencybandSerializer = null;
            indexSerializer = null;
            alarmSerializer = null;
        }
        
        #region IAnalyserDataContext Members

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="keepEntityStatus">if set to <c>true</c> [keep entity status].</param>
        /// <returns></returns>
        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            try
            {
                lock (syncRoot)
                {
                    // False when the list is null or every protocol is Unchanged, so nothing is
                    // written.
                    if (!PrepareEntitiesToSerialize(analyserProtocols))
                    {
                        return true;
                    }

                    // A null stream means the context was built for a temporary or missing file
                    // and has not been written yet.
                    bool isNewFile = stream == null;
                    if (isNewFile)
                    {
                        // FileMode.CreateNew throws if the path already exists; that exception is
                        // caught below and the method returns false.
                        stream = new SafeStream(FilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);

                        headerSerializer = new AnalyserHeaderSerializer(stream);
                        CreateSerializers();
                        long NoBytesWritten = 0;
                        // A new file has no records yet, so the section serializer starts from
                        // zero written records.
                        sectionSerializer = new AnalyserSectionSerializer(DescSections, this.StartDate, analyserProtocols[0].GrandEpochPeriod, NoBytesWritten);

                    }

                    // Covers an opened file whose Deserialize has not run yet, since only
                    // Deserialize and the new-file branch create this serializer.
                    if (sectionSerializer == null)
                    {
                        long NoBytesWritten = 0;
                        sectionSerializer = new AnalyserSectionSerializer(DescSections, this.StartDate, analyserProtocols[0].GrandEpochPeriod, NoBytesWritten);
                    }

                    Serialize();

                    // a new file: close, hand on a temporary one, reopen
                    if (isNewFile)
                    {
                        // After the first write, the creation stream is closed and every
                        // serializer bound to it is dropped, so that OpenFile reopens the file and
                        // rebuilds them from what was written.
                        stream.Dispose();
                        bool isTempFile = FileOpenMode.CreateNewTempFile == openMode;
                        // Read before it is switched to Edit, so the temporary-file case is still
                        // known when FileCreated is raised.
                        openMode = FileOpenMode.Edit;
                        stream = null;
                        headerSerializer.Dispose();
                        headerSerializer = null;
                        dataSerializer = null;
                        DisposeSerializers();

                        if (isTempFile)
                        {
                            FileCreated?.Invoke(this, FilePath);
                        }

                        // Reopens the file written above; the in-memory protocols are kept, and a
                        // new data serializer is built for them.
                        OpenFile();
                    }


                    // With keepEntityStatus true, the protocols keep their pending status, so the
                    // next SaveChanges writes them again.
                    if (!keepEntityStatus)
                    {
                        PrepareEntitiesAfterSerialization(analyserProtocols);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("The analyser data file is corrupted or has an invalid format (exception message: \"{0}\").", ex.Message);

                this.isValidFormat = false;
                return false;
            }
        }

        public int NumberOfSamplesInEpoch(AnalyserTrendDefinition trend)
        {
            // Samples in one FFT epoch: the sampling frequency times the whole seconds of
            // EpochFft. For example, 256 Hz with a 2 s epoch gives 512, and a 2.5 s epoch is
            // truncated to 2 s.
            return trend.Channel.SamplingFrequency * (int)trend.CalculationParameters.EpochFft.TotalSeconds;

        }

        /// <summary>
        /// Rebuilds TrendSamples and Multiplexer from the protocol. Their order and sizes fix the
        /// layout of every data record, so they have to match how the data serializer reads and
        /// writes.
        /// </summary>
        private void GetTrendInformation(AnalyserProtocol protocol)
        {
            this.TrendSamples = new List<int>();
            foreach (AnalyserTrendDefinition trend in protocol.TrendDefinitionsInCellTrendType)
            {
                switch( trend.TrendType)
                {
                    case AnalyserTrendType.Psd:
                        // PSD and average coherence store a whole spectrum per epoch, sized by
                        // PsdArrayLength from the epoch's sample count.
                        this.TrendSamples.Add(Psd.PsdArrayLength(this.NumberOfSamplesInEpoch(trend)));
                        break;
                    case AnalyserTrendType.AbsolutePower:
                    case AnalyserTrendType.RelativePower:
                    case AnalyserTrendType.Sef:
                    case AnalyserTrendType.Pf:
                    case AnalyserTrendType.Mdf:
                    case AnalyserTrendType.Mf:
                        this.TrendSamples.Add(1);
                        break;
                    case AnalyserTrendType.AverageCoherence:
                        this.TrendSamples.Add(Psd.PsdArrayLength(this.NumberOfSamplesInEpoch(trend)));
                        break;
                    case AnalyserTrendType.BsrMax:
                    case AnalyserTrendType.BsrMin:
                    case AnalyserTrendType.BsrMean:
                    case AnalyserTrendType.SignalValueMax:
                    case AnalyserTrendType.SignalValueMin:
                    case AnalyserTrendType.SignalValueMean:
                        this.TrendSamples.Add(1);
                        break;
                    case AnalyserTrendType.TachogramMax_bpm:
                    case AnalyserTrendType.TachogramMin_bpm:
                    case AnalyserTrendType.TachogramMean_bpm:

                    case AnalyserTrendType.TachogramMax_sec:
                    case AnalyserTrendType.TachogramMin_sec:
                    case AnalyserTrendType.TachogramMean_sec:
                        this.TrendSamples.Add(1);
                        break;
                    // CFM stores two values per epoch; trend types not listed add no entry at all.
                    case AnalyserTrendType.Cfm:
                        this.TrendSamples.Add(2);
                        break;
                    case AnalyserTrendType.NumericalValue:
                        this.TrendSamples.Add(1);
                        break;
                    default:
                        break;
                }
            }
            
            // Each index adds one value after all trends, whatever its kind.
            foreach (AnalyserIndexDefinition index in protocol.AllIndexDefinitions)
            {
                this.TrendSamples.Add(1);
            }

            // Worked example: a PSD trend whose array length is 129, one absolute-power trend, one
            // CFM trend and two indexes give samples of 129, 1, 2, 1 and 1. That is 134 doubles,
            // so Multiplexer is 1072 bytes.
            this.Multiplexer = 0;
            foreach ( int samples in this.TrendSamples)
            {
                this.Multiplexer = this.Multiplexer + samples * 8; // sizeof(double)
            }
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        private void Serialize()
        {
            try
            {
                lock (syncRoot)
                {
                    // Must run before the header is written, since the header stores Multiplexer
                    // and TrendSamples.
                    GetTrendInformation(analyserProtocols[0]);

                    // data se for primeira escrita, é preciso criar
                    dataSerializer = new AnalyserTrendDataSerializer(stream, Data_Start_Offset, Multiplexer, analyserProtocols[0].GrandEpochPeriod, this.TrendSamples, this.StartDate, analyserProtocols[0].TrendDefinitionsInCellTrendType, analyserProtocols[0].AllIndexDefinitions );

                    // Writes the header together with all eight descriptors, so the layout is on
                    // disk before the regions are filled.
                    headerSerializer.Serialize(fileHeader, Data_Start_Offset, Multiplexer,this.TrendSamples ,DescProtocols, DescCells, DescTrends, DescChannels, DescFrequencyBands, DescIndexes, DescAlarms, DescSections);
                    protocolSerializer.Serialize(analyserProtocols, stream, (uint)MaxElementDefinitions.MAX_PROTOCOLS);


                    // The lists are rebuilt from scratch, so entities no longer reachable from any
                    // protocol are not written again.
                    analyserCells = new List<AnalyserCellDefinition>();
                    analyserTrends = new List<AnalyserTrendDefinition>();
                    analyserChannels = new List<AnalyserChannel>();
                    analyserFrequencyBands = new List<FrequencyBand>();
                    analyserIndexes = new List<AnalyserIndexDefinition>();
                    analyserAlarms = new List<AnalyserAlarmDefinition>();

                    #region prepare Entities

                    // get cesll from protolcol

                    foreach (AnalyserProtocol protocol in analyserProtocols)
                    {
                        // Cells shared by several protocols are kept once; when IDs repeat, the
                        // first occurrence wins.
                        foreach (AnalyserCellDefinition cell in protocol.CellDefinitions)
                        {
                            if( !analyserCells.Exists(d=>d.ID == cell.ID))
                            {
                                analyserCells.Add(cell);
                            }
                        }
                           

                    }

                    // get trends nd indexes for cells
                    foreach (AnalyserCellDefinition cell in analyserCells)
                    {
                        foreach (AnalyserTrendDefinition trend in cell.TrendDefinitions)
                        {
                            if( !analyserTrends.Exists(d=>d.ID == trend.ID))
                            {
                                analyserTrends.Add(trend);
                            }
                        }

                        foreach (AnalyserIndexDefinition index in cell.IndexDefinitions)
                        {

                            if (!analyserIndexes.Exists(d => d.ID == index.ID))
                            {
                                analyserIndexes.Add(index);
                            }

                            // Trends used only by an index through TrendA to TrendD are also
                            // collected, so their channels and bands are written below.
                            if (index.TrendA != null && !analyserTrends.Exists(d => d.ID == index.TrendA.ID))
                            {
                                analyserTrends.Add(index.TrendA);
                            }

                            if (index.TrendB != null && !analyserTrends.Exists(d => d.ID == index.TrendB.ID))
                            {
                                analyserTrends.Add(index.TrendB);
                            }

                            if (index.TrendC != null && !analyserTrends.Exists(d => d.ID == index.TrendC.ID))
                            {
                                analyserTrends.Add(index.TrendC);
                            }

                            if (index.TrendD != null && !analyserTrends.Exists(d => d.ID == index.TrendD.ID))
                            {
                                analyserTrends.Add(index.TrendD);
                            }
                        }

                        // One alarm is added for each cell, with no ID check.
                        analyserAlarms.Add(cell.Alarm);
                    }

                    // get chanel from trend
                    foreach (AnalyserTrendDefinition trend in analyserTrends)
                    {
                        // Channels and frequency bands are collected from every trend gathered so
                        // far, including the index-only trends.
                        if (!analyserChannels.Exists(d => d.ID == trend.Channel.ID))
                        {
                            analyserChannels.Add(trend.Channel);
                        }

                        if (!analyserFrequencyBands.Exists(d => d.ID == trend.CalculationParameters.FrequencyBand.ID))
                        {
                            analyserFrequencyBands.Add(trend.CalculationParameters.FrequencyBand);
                        }
                    }


                    // Counts whole records already written after the start offset; Math.Max keeps
                    // it at zero for a file shorter than the offset. For example, 10 720 bytes of
                    // data with a Multiplexer of 1072 gives 10 records, and a partial record is
                    // dropped by the integer division.
                    long records = (Math.Max(0L, stream.Length - this.Data_Start_Offset) / Multiplexer);

                    analyserSections = new List<Section>();
                    // A single section is written, starting at StartDate and lasting as long as
                    // the records already stored.
                    analyserSections.Add(new Section(this.StartDate, this.StartDate, records.ToTimeSpan(analyserProtocols[0].GrandEpochPeriod)));

                    // Flushed before the definition regions are written.
                    stream.Flush();

                    //  serialize

                    cellSerializer.Serialize(analyserCells, stream);
                    // Each serializer writes into the region given by its own descriptor.
                    trendSerializer.Serialize(analyserTrends, stream);
                    channelSerializer.Serialize(analyserChannels, stream, (uint)MaxElementDefinitions.MAX_CHANNELS);
                    frequencybandSerializer.Serialize(analyserFrequencyBands, stream);
                    indexSerializer.Serialize(analyserIndexes, stream);
                    alarmSerializer.Serialize(analyserAlarms, stream);
                    sectionSerializer.Serialize(analyserSections, stream);

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged and mark the context invalid but do not propagate, so
                // SaveChanges still goes on to its remaining steps.
                log.ErrorFormat("The analyser data file is corrupted or has an invalid format (exception message: \"{0}\").", ex.Message);

                this.isValidFormat = false;
            }
        }

        /// <summary>
        /// Prepares the entities for serialization.
        /// </summary>
        /// <param name="t">The t.</param>
        private bool PrepareEntitiesToSerialize( List<AnalyserProtocol> t)
        {
            // Returning false tells SaveChanges there is nothing to write.
            if (t == null)
            {
                return false;
            }

            // If at least one protocol is not Unchanged, the whole list is written; otherwise the
            // save is skipped.
            if (!t.Exists(n => n.EntityStatus != EntityStatus.Unchanged ))
            {
                return false;
            }

            // Deleted protocols are removed from the list itself before the others are given IDs,
            // so they are neither written nor kept in memory.
            t.RemoveAll(n => n.EntityStatus == EntityStatus.Deleted);

            foreach (AnalyserProtocol analyserProtocol in t)
            {
                // Transient protocols get a new Guid here, so they have an ID before they are
                // written.
                if (analyserProtocol.IsTransient())
                {
                    analyserProtocol.ID = Guid.NewGuid();
                }
            }

            return true;
        }

        /// <summary>
        /// Prepares the entities after serialization.
        /// </summary>
        /// <param name="t">The t.</param>
        public void PrepareEntitiesAfterSerialization(List<AnalyserProtocol> t)
        {
            // Marks every remaining protocol Unchanged, so a later SaveChanges with no edits
            // writes nothing.
            foreach (AnalyserProtocol analyserProtocol in t)
            {
                analyserProtocol.EntityStatus = EntityStatus.Unchanged;
            }
        }

        #region NEW
        /// <summary>
        /// Returns null when no data serializer exists, for example for an invalid file or an
        /// unsaved new one.
        /// </summary>
        public List<AnalyserTrendData> GetAnalysedData(DateTime begin, TimeSpan duration)
        {
            lock (syncRoot)
            {
                return dataSerializer?.Deserialize(begin, duration);
            }
        }

        /// <summary>
        /// Without a data serializer, the records are silently not written.
        /// </summary>
        public void Append(DateTime currDateTime, List<AnalyserTrendData> t)
        {
            lock (syncRoot)
            {
                dataSerializer?.Serialize(t);
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the protocols.
        /// </summary>
        /// <value>
        /// The protocols.
        /// </value>
        public List<AnalyserProtocol> AnalyserProtocols
        {
            // The first read loads the protocols from the file; on an invalid file the list holds
            // only the placeholder protocol.
            get
            {
                if (analyserProtocols == null)
                {
                    analyserProtocols = Deserialize();
                }
                return analyserProtocols;
            }
            set
            {
                // Replaces the list by reference only; entity status is not changed, so
                // SaveChanges writes only if some protocol is not Unchanged.
                if (analyserProtocols != value)
                {
                    analyserProtocols = value;
                }
            }
        }

        /// <summary>
        /// Deserializes this instance.
        /// </summary>
        private List<AnalyserProtocol> Deserialize()
        {
            // Reads every region and then rebuilds the object graph, so that entities shared by ID
            // become single instances.
            lock (syncRoot)
            {
                if (!this.isValidFormat)
                {
                    // An invalid file yields a list with one placeholder protocol instead of
                    // throwing, so callers can still index the first protocol.
                    return new List<AnalyserProtocol> { new ArchivedAnalyserProtocolInvalid() };
                }

                // Requires the serializers built by OpenFile, and at least one protocol, since the
                // first one's epoch period is used below.
                analyserProtocols = protocolSerializer.Deserialize(stream);

                 
                // Despite its name, this is a record count, computed the same way as in Serialize;
                // the section serializer starts from it.
                long NoBytesWritten = Math.Max(0L, stream.Length - this.Data_Start_Offset) / Multiplexer;

                sectionSerializer = new AnalyserSectionSerializer(DescSections, this.StartDate, analyserProtocols[0].GrandEpochPeriod, NoBytesWritten);


                // These lists are read in the same order in which Serialize writes them.
                analyserCells = cellSerializer.Deserialize(stream);
                analyserTrends = trendSerializer.Deserialize(stream);
                analyserChannels = channelSerializer.Deserialize(stream);
                analyserFrequencyBands = frequencybandSerializer.Deserialize(stream);
                analyserIndexes = indexSerializer.Deserialize(stream);
                analyserAlarms = alarmSerializer.Deserialize(stream);
                analyserSections = sectionSerializer.Deserialize(stream);

                #region Set Relations

                //Set trend channel
                foreach (AnalyserTrendDefinition savedtrend in analyserTrends)
                {
                    // Each trend's channel and frequency band is replaced by the instance with the
                    // same ID from the flat lists, or null if none matches.
                    savedtrend.Channel = analyserChannels.FirstOrDefault(c => c.ID == savedtrend.Channel.ID);
                    savedtrend.CalculationParameters.FrequencyBand = analyserFrequencyBands.FirstOrDefault(b => b.ID == savedtrend.CalculationParameters.FrequencyBand.ID);
                }
                //Set trends in index

                foreach (AnalyserIndexDefinition savedindex in analyserIndexes)
                {
                    // Indexes are linked to trends through the stored TrendAId to TrendDId values
                    // rather than through object references.
                    savedindex.TrendA = analyserTrends.FirstOrDefault(t => t.ID == savedindex.TrendAId);
                    savedindex.TrendB = analyserTrends.FirstOrDefault(t => t.ID == savedindex.TrendBId);
                    savedindex.TrendC = analyserTrends.FirstOrDefault(t => t.ID == savedindex.TrendCId);
                    savedindex.TrendD = analyserTrends.FirstOrDefault(t => t.ID == savedindex.TrendDId);
                }

                //Set trends in cell
                foreach (AnalyserCellDefinition savedcell in analyserCells)
                {
                    // Builds new lists instead of editing in place, so each cell ends up holding
                    // the shared trend and index instances from the flat lists.
                    List<AnalyserTrendDefinition> newTrendList = new List<AnalyserTrendDefinition>();

                    foreach (AnalyserTrendDefinition trend in savedcell.TrendDefinitions)
                    {
                        newTrendList.Add(analyserTrends.FirstOrDefault(t => t.ID == trend.ID));
                    }

                    savedcell.TrendDefinitions = newTrendList;

                    //Set Index with trends and set indexes in cell
                    List<AnalyserIndexDefinition> newIndexList = new List<AnalyserIndexDefinition>();

                    foreach (AnalyserIndexDefinition index in savedcell.IndexDefinitions)
                    {
                        AnalyserIndexDefinition newIndex = new AnalyserIndexDefinition();

                        // The index with the matching ID from the flat list, or null when there is
                        // none.
                        newIndex = analyserIndexes.FirstOrDefault(t=>t.ID == index.ID);


                        newIndexList.Add(newIndex);
                    }

                    savedcell.IndexDefinitions = newIndexList;

                    //Set alarm in cell
                    savedcell.Alarm = analyserAlarms.FirstOrDefault(b => b.ID == savedcell.Alarm.ID);
                }

                //At last set the cells in protocol
                foreach (AnalyserProtocol protocol in analyserProtocols)
                {
                    // Cells are linked into protocols last, after their trends, indexes and alarms
                    // are set, so each protocol gets fully linked cells.
                    List<AnalyserCellDefinition> newCellList = new List<AnalyserCellDefinition>();

                    foreach (AnalyserCellDefinition cell in protocol.CellDefinitions)
                    {
                        // If no cell matches the ID, null is added in its place.
                        newCellList.Add(analyserCells.FirstOrDefault(t => t.ID == cell.ID));
                    }

                    protocol.CellDefinitions = newCellList;
                }

                //Set the type of a cell
                analyserCells.ForEach(c => c.SetCellType());

                #endregion          
            }

            return analyserProtocols;

        }


        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Releases only the file stream; it is null for a context that was never opened or
            // saved.
            if (stream != null)
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// Gets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public DateTime StartDate
        {
            // Both dates are the values given to the constructor and are never changed.
            get { return begin; }            
        }

        /// <summary>
        /// Gets the end date.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public DateTime EndDate
        {
            get { return end; }
           
        }

        /// <summary>
        /// Truncates the file to the start offset: trend-data records are dropped, while the header
        /// and definition regions are kept.
        /// </summary>
        public void ResetAllData()
        {
            lock (syncRoot)
            {
                if (stream != null)
                {
                    stream.SetLength(Data_Start_Offset);
                }
            }

        }

        public DateTime GetAlreadyAnalysedTime()
        {
            //preciso ver o tamanho do ficheiro, saber há quanto tempo começou, somar, e dar o tempo do fim do ultimo dado

            lock (syncRoot)
            {
                // The number of whole records written is converted to a time with the first
                // protocol's epoch period and added to StartDate, giving the end time of the last
                // stored record.
                TimeSpan timespan = ((stream.Length - Data_Start_Offset) / Multiplexer).ToTimeSpan(this.analyserProtocols[0].GrandEpochPeriod);
                return this.StartDate + timespan;

            }

        }
        #endregion
    }
}
