/*
 * Reads and writes the analyser settings file. The file is a binary layout with a fixed header
 * that holds seven section descriptors, followed by sections for protocols, cells, trends,
 * channels, indexes, alarms and frequency bands. When no file exists, the constructor only lays
 * out fresh descriptors. Otherwise it reads the header, the descriptors and every section, then
 * relinks objects by ID so trends, indexes, cells and protocols share the same instances. Callers
 * read and replace the lists through the properties. SaveChanges gathers cells from the protocols,
 * prunes deleted entities, assigns IDs to transient ones, rewrites the whole file only when some
 * list changed, then marks everything Unchanged; if a write fails, the .bak copy is restored over
 * the file.
 */
using Common.Logging;
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Common;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Data.Analyser.Serializers;
using Zendeza.Infrastructure.EegCommon.Analyser;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;
using AnalyserProtocol = Zendeza.Domain.Entities.AnalyserProtocol;

namespace Zendeza.Data.Analyser.Settings
{
    /// <summary>
    /// Service for loading and storing parameters used by Analyser tool
    /// </summary>
    public sealed class AnalyserSettingsContext4 : IAnalyserSettingsContext
    {
        // ---- members and constants
        private static AnalyserSettingsHeader4 head4 = default(AnalyserSettingsHeader4);
        /// <summary>
        /// Log output goes to the logger named "filelogger"; Serialize uses it to record a write
        /// failure before restoring the backup.
        /// </summary>
        private readonly static ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// The header size is the marshalled size of a default AnalyserSettingsHeader4, so the
        /// on-disk layout follows the struct's unmanaged layout as Marshal.SizeOf reports it.
        /// </summary>
        private static long sizeHeader4 = System.Runtime.InteropServices.Marshal.SizeOf(head4);
        /// <summary>
        /// The protocols section starts right after the header, and every other section offset in a
        /// new file is derived from this value.
        /// </summary>
        private static long PROTOCOLS_OFFSET = sizeHeader4;

        /// <summary>
        /// These are absolute file positions where the header stores each section's Descriptor4,
        /// and consecutive slots are 16 bytes apart. Because the constructor seeks to these fixed
        /// positions, the order in which it reads the descriptors does not matter.
        /// </summary>
        private const long DESCRIPTOR_PROTOCOLS_OFFSET = 70;
        private const long DESCRIPTOR_CELLS_OFFSET = 86;
        private const long DESCRIPTOR_TRENDS_OFFSET = 102;
        private const long DESCRIPTOR_CHANNELS_OFFSET = 118;
        private const long DESCRIPTOR_INDEXES_OFFSET = 134;
        private const long DESCRIPTOR_ALARMS_OFFSET = 150;
        private const long DESCRIPTOR_FREQUENCYBANDS_OFFSET = 166;

        /// <summary>
        /// These section start positions are computed only when the constructor lays out a new
        /// file; when an existing file is loaded they stay 0 and the descriptors read from the
        /// header are used instead.
        /// </summary>
        private long CELLS_OFFSET;
        private long TRENDS_OFFSET;
        private long CHANNELS_OFFSET;
        private long FREQUENCYBANDS_OFFSET;
        private long INDEXES_OFFSET;
        private long ALARMS_OFFSET;

        private int Multiplexer;
        private List<int> TrendSamples;

        private string analyserSettingsFullPath;

        /// <summary>
        /// The constructor opens this stream to read an existing file, and the using block there
        /// disposes it when loading ends; Serialize opens its own local streams, which shadow this
        /// field.
        /// </summary>
        private SafeStream stream;
        /// <summary>
        /// Each descriptor names a section and carries its start offset and byte size; the matching
        /// serializer is built from it, and the header serializer writes all seven back into the
        /// header.
        /// </summary>
        private Descriptor4 DescProtocols;
        private Descriptor4 DescCells;
        private Descriptor4 DescTrends;
        private Descriptor4 DescChannels;
        private Descriptor4 DescFrequencyBands;
        private Descriptor4 DescIndexes;
        private Descriptor4 DescAlarms;


        /// <summary>
        /// These serializers are created by the constructor when an existing file is loaded, or by
        /// Serialize when it creates a new file; the overwrite path in Serialize reuses whichever
        /// set exists.
        /// </summary>
        private AnalyserSettingsHeaderSerializer headerSerializer;
        /// <summary>
        /// This starts as a freshly created header and is replaced by the header read from disk
        /// when the file exists.
        /// </summary>
        private AnalyserSettingsFileHeader analyserSettingsFileHeader;

        private AnalyserCellSerializer cellSerializer;
        private AnalyserTrendSerializer trendSerializer;
        private AnalyserChannelSerializer channelSerializer;
        private AnalyserTrendDataSerializer dataSerializer;
        private AnalyserFrequencyBandsSerializer frequencybandsSerializer;
        private AnalyserIndexSerializer indexSerializer;
        private AnalyserAlarmSerializer alarmSerializer;
        private AnalyserProtocolSerializer protocolSerializer;

        /// <summary>
        /// These entity lists are shared with callers through the properties and stay null until
        /// loaded from a file or assigned. analyserCells has no property; it is rebuilt from the
        /// protocols' CellDefinitions on every SaveChanges.
        /// </summary>
        private List<AnalyserProtocol> analyserProtocols;
        private List<AnalyserCellDefinition> analyserCells;
        private List<AnalyserTrendDefinition> analyserTrendDefinitions;
        private List<AnalyserChannel> analyserChannels;
        private List<FrequencyBand> analyserFrequencyBands;
        private List<AnalyserIndexDefinition> analyserIndexes;
        private List<AnalyserAlarmDefinition> analyserAlarms;


        // ---- methods
        /// <summary>
        /// Loads the analyser settings file when it exists, otherwise prepares the default descriptors
        /// </summary>
        /// <param name="analyserSettingsFullPath">Full path of the analyser settings file</param>
        public AnalyserSettingsContext4(string analyserSettingsFullPath)
        {
            //START description of analyser settings
            Zendeza.Data.Analyser.Structures.AnalyserProtocol4 structAnalyserProtocol = new Zendeza.Data.Analyser.Structures.AnalyserProtocol4();

            // The default struct instances exist only so Marshal.SizeOf can measure each record
            // type for the section sizes computed below.
            Zendeza.Data.Analyser.Structures.AnalyserCell4 structAnalyserCell = new Zendeza.Data.Analyser.Structures.AnalyserCell4();

            Zendeza.Data.Analyser.Structures.AnalyserTrend4 structTrendElement = new Zendeza.Data.Analyser.Structures.AnalyserTrend4();

            Zendeza.Data.Analyser.Structures.AnalyserChannel4 structAnalyserChannel = new Zendeza.Data.Analyser.Structures.AnalyserChannel4();

            Zendeza.Data.Analyser.Structures.AnalyserIndex4 structIndexElement = new Zendeza.Data.Analyser.Structures.AnalyserIndex4();

            Zendeza.Data.Analyser.Structures.AnalyserAlarm4 structAlarmElement = new Zendeza.Data.Analyser.Structures.AnalyserAlarm4();

            Zendeza.Data.Analyser.Structures.AnalyserFrequencyBand4 structFrequencyBandElement = new Zendeza.Data.Analyser.Structures.AnalyserFrequencyBand4();

            analyserSettingsFileHeader = AnalyserSettingsFileHeader.CreateNew("ZENDEZA_ANALYSER_SETUP");

            this.analyserSettingsFullPath = analyserSettingsFullPath;

            // With no file on disk, only the layout is prepared; the entity lists stay null, and
            // the serializers are created later by the new-file path of Serialize.
            if (!File.Exists(analyserSettingsFullPath))
            {
                // Each section is sized as capacity times marshalled record size, and the next
                // section starts where it ends. For example, with a 200-byte header, 100-byte
                // protocol records and MAX_PROTOCOLS_SETUP of 10, protocols occupy bytes 200 to
                // 1199 and the cell section starts at 1200.
                DescProtocols = new Descriptor4("PROTOCOL", (uint)PROTOCOLS_OFFSET, (uint)(MaxElementDefinitions.MAX_PROTOCOLS_SETUP * System.Runtime.InteropServices.Marshal.SizeOf(structAnalyserProtocol)));

                CELLS_OFFSET = PROTOCOLS_OFFSET + (uint)(MaxElementDefinitions.MAX_PROTOCOLS_SETUP * System.Runtime.InteropServices.Marshal.SizeOf(structAnalyserProtocol));
                // The cell section reserves 20 cell slots per protocol slot, so in the example
                // above it holds 200 cells.
                DescCells = new Descriptor4("CELL", (uint)CELLS_OFFSET, (uint)(20 * MaxElementDefinitions.MAX_PROTOCOLS_SETUP * System.Runtime.InteropServices.Marshal.SizeOf(structAnalyserCell)));

                TRENDS_OFFSET = CELLS_OFFSET + (uint)(20 * MaxElementDefinitions.MAX_PROTOCOLS_SETUP * System.Runtime.InteropServices.Marshal.SizeOf(structAnalyserCell));
                // Trends get a fixed 1024 slots, channels MAX_CHANNELS_SETUP, indexes 20, alarms
                // 10 and frequency bands 20, and the sections follow one another in that order.
                DescTrends = new Descriptor4("TREND", (uint)TRENDS_OFFSET, (uint)(1024 * System.Runtime.InteropServices.Marshal.SizeOf(structTrendElement)));

                CHANNELS_OFFSET = TRENDS_OFFSET + (uint)(1024 * System.Runtime.InteropServices.Marshal.SizeOf(structTrendElement));
                DescChannels = new Descriptor4("CHANNEL", (uint)CHANNELS_OFFSET, (uint)(MaxElementDefinitions.MAX_CHANNELS_SETUP * System.Runtime.InteropServices.Marshal.SizeOf(structAnalyserChannel)));

                INDEXES_OFFSET = CHANNELS_OFFSET + (uint)(MaxElementDefinitions.MAX_CHANNELS_SETUP * System.Runtime.InteropServices.Marshal.SizeOf(structAnalyserChannel));
                DescIndexes = new Descriptor4("INDEX", (uint)INDEXES_OFFSET, (uint)(20 * System.Runtime.InteropServices.Marshal.SizeOf(structIndexElement)));

                ALARMS_OFFSET = INDEXES_OFFSET + (uint)(20 * System.Runtime.InteropServices.Marshal.SizeOf(structIndexElement));
                DescAlarms = new Descriptor4("ALARM", (uint)ALARMS_OFFSET, (uint)(10 * System.Runtime.InteropServices.Marshal.SizeOf(structAlarmElement)));

                FREQUENCYBANDS_OFFSET = ALARMS_OFFSET + (uint)(10 * System.Runtime.InteropServices.Marshal.SizeOf(structAlarmElement));
                DescFrequencyBands = new Descriptor4("FREQBAND", (uint)FREQUENCYBANDS_OFFSET, (uint)(20 * System.Runtime.InteropServices.Marshal.SizeOf(structFrequencyBandElement)));
            }
            else
            {
                try
                {
                    // The file is opened read-only with read sharing, and the stream is stored in
                    // the field because the deserialize helpers read from the field rather than
                    // from a parameter.
                    using (stream = new SafeStream(analyserSettingsFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        headerSerializer = new AnalyserSettingsHeaderSerializer();
                        analyserSettingsFileHeader = headerSerializer.Deserialize(stream);
                        

                        // Each descriptor is read at its fixed header position rather than
                        // sequentially.
                        SerializationHelper<Descriptor4> des = new SerializationHelper<Descriptor4>(stream);
                        DescProtocols = des.SafeRead(DESCRIPTOR_PROTOCOLS_OFFSET);
                        DescCells = des.SafeRead(DESCRIPTOR_CELLS_OFFSET);
                        DescTrends = des.SafeRead(DESCRIPTOR_TRENDS_OFFSET);
                        DescChannels = des.SafeRead(DESCRIPTOR_CHANNELS_OFFSET);
                        DescFrequencyBands = des.SafeRead(DESCRIPTOR_FREQUENCYBANDS_OFFSET);
                        DescIndexes = des.SafeRead(DESCRIPTOR_INDEXES_OFFSET);
                        DescAlarms = des.SafeRead(DESCRIPTOR_ALARMS_OFFSET);

                        // Every serializer is built from its own section descriptor, so the
                        // descriptors must be read before any section is deserialized.
                        protocolSerializer = new AnalyserProtocolSerializer(DescProtocols);
                        cellSerializer = new AnalyserCellSerializer(DescCells);
                        trendSerializer = new AnalyserTrendSerializer(DescTrends);
                        channelSerializer = new AnalyserChannelSerializer(DescChannels);
                        frequencybandsSerializer = new AnalyserFrequencyBandsSerializer(DescFrequencyBands);
                        indexSerializer = new AnalyserIndexSerializer(DescIndexes);
                        alarmSerializer = new AnalyserAlarmSerializer(DescAlarms);

                        // Each helper stores its result in the field as well as returning it.
                        // Deserialize runs last and reads every section again, so the linked lists
                        // it builds are the ones left in the fields.
                        analyserTrendDefinitions = DeserializeTrends();
                        analyserChannels = DeserializeChannels();
                        analyserFrequencyBands = DeserializeFrequencyBands();
                        analyserIndexes = DeserializeIndexes();
                        analyserAlarms = DeserializeAlarms();
                        analyserProtocols = Deserialize();
                    }


                }
                catch (Exception e)
                {
                    // Any failure while reading or linking surfaces as an InvalidDataException
                    // with the original message embedded in its text. This includes a
                    // NullReferenceException from a record whose referenced object is null.
                    throw new InvalidDataException("The analyser setup data file is corrupted or has an invalid format " +
                                                    $"(exception message: \"{e.Message}\").");
                }
            }
           

        }

        /// <summary>
        /// The setters only replace the list reference and mark nothing as changed, so SaveChanges
        /// detects changes solely from the EntityStatus of the entities inside the lists.
        /// </summary>
        public List<AnalyserAlarmDefinition> AnalyserAlarms
        {
            get => analyserAlarms;
            set
            {
                if (this.analyserAlarms == value) return;
                this.analyserAlarms = value;
            }
        }
        public List<AnalyserIndexDefinition> AnalyserIndexDefinitions
        {
            get => analyserIndexes;
            set
            {
                if (this.analyserIndexes == value) return;
                this.analyserIndexes = value;
            }
        }
        public List<FrequencyBand> AnalyserFrequencyBands
        {
            get => analyserFrequencyBands;
            set
            {
                if (this.analyserFrequencyBands == value) return;
                this.analyserFrequencyBands = value;
            }
        }

        /// <summary>
        /// SaveChanges collects the cells it saves from each protocol's CellDefinitions in this
        /// list.
        /// </summary>
        public List<AnalyserProtocol> AnalyserProtocols
        {
            get => analyserProtocols;
            set
            {
                if (this.analyserProtocols == value) return;
                this.analyserProtocols = value;
            }
        }

        public List<AnalyserTrendDefinition> AnalyserTrendDefinitions
        {
            get => analyserTrendDefinitions;
            set
            {
                if (this.analyserTrendDefinitions == value) return;
                this.analyserTrendDefinitions = value;
            }
        }

        public List<AnalyserChannel> AnalyserChannels
        {
            get => analyserChannels;
            set
            {
                if (this.analyserChannels == value) return;
                this.analyserChannels = value;
            }
        }

        #region MethodsDeserializeNewSettings

        /// <summary>
        /// Reads trends, channels and frequency bands, then points each trend's Channel and
        /// FrequencyBand at the instance with the same ID from the freshly read lists, so trends
        /// share those objects. An ID with no match leaves null, and a trend whose stored Channel
        /// or FrequencyBand is null throws.
        /// </summary>
        private List<AnalyserTrendDefinition> DeserializeTrends()
        {
            analyserTrendDefinitions = trendSerializer.Deserialize(stream);
            analyserChannels = channelSerializer.Deserialize(stream);
            analyserFrequencyBands = frequencybandsSerializer.Deserialize(stream);

            // every trend has relations to its channel & frequency band that
            // has to be rebuilded
            foreach (var savedtrend in analyserTrendDefinitions)
            {
                savedtrend.Channel = analyserChannels.FirstOrDefault(c => c.ID == savedtrend.Channel.ID);
            }
            foreach (var savedtrend in analyserTrendDefinitions)
            {
                savedtrend.CalculationParameters.FrequencyBand =
                    analyserFrequencyBands.FirstOrDefault(c => c.ID == savedtrend.CalculationParameters.FrequencyBand.ID);
            }
            return analyserTrendDefinitions;

        }

        /// <summary>
        /// Reads only the channel section; no links are rebuilt here, and the same holds for the
        /// frequency band, alarm and index helpers below.
        /// </summary>
        private List<AnalyserChannel> DeserializeChannels()
        {
            analyserChannels = channelSerializer.Deserialize(stream);
            return analyserChannels;
        }

        private List<FrequencyBand> DeserializeFrequencyBands()
        {
            analyserFrequencyBands = frequencybandsSerializer.Deserialize(stream);
            return analyserFrequencyBands;
        }

        private List<AnalyserAlarmDefinition> DeserializeAlarms()
        {
            analyserAlarms = alarmSerializer.Deserialize(stream);
            return analyserAlarms;
        }

        private List<AnalyserIndexDefinition> DeserializeIndexes()
        {
            analyserIndexes = indexSerializer.Deserialize(stream);
            return analyserIndexes;
        }
        /// <summary>
        /// Performs the full load: it reads every section, then rebuilds links from the bottom up.
        /// Trends are linked to channels and bands, indexes to trends, cells to trends, indexes and
        /// alarms, and protocols to cells, so every reference points at one shared instance from
        /// the loaded lists.
        /// </summary>
        private List<AnalyserProtocol> Deserialize()
        {
            analyserProtocols = protocolSerializer.Deserialize(stream);
            analyserCells = cellSerializer.Deserialize(stream);
            analyserTrendDefinitions = trendSerializer.Deserialize(stream);
            analyserChannels = channelSerializer.Deserialize(stream);
            analyserFrequencyBands = frequencybandsSerializer.Deserialize(stream);
            analyserIndexes = indexSerializer.Deserialize(stream);
            analyserAlarms = alarmSerializer.Deserialize(stream);


            // every cell has collection with relations to trend definitions & index definitions that
            // has to be rebuilded
            foreach (var savedtrend in analyserTrendDefinitions)
            {
                // Channels and frequency bands are relinked before indexes and cells are
                // processed, so the trends those later objects pick up already carry shared
                // channel and band instances.
                savedtrend.Channel = analyserChannels.FirstOrDefault(c => c.ID == savedtrend.Channel.ID);
            }
            foreach (var savedtrend in analyserTrendDefinitions)
            {
                savedtrend.CalculationParameters.FrequencyBand =
                    analyserFrequencyBands.FirstOrDefault(c => c.ID == savedtrend.CalculationParameters.FrequencyBand.ID);
            }
            foreach (var savedindex in analyserIndexes)
            {
                // TrendA to TrendD are resolved from the stored TrendAId to TrendDId values, and
                // an ID with no matching trend yields null.
                savedindex.TrendA = analyserTrendDefinitions.FirstOrDefault(t => t.ID == savedindex.TrendAId);
                savedindex.TrendB = analyserTrendDefinitions.FirstOrDefault(t => t.ID == savedindex.TrendBId);
                savedindex.TrendC = analyserTrendDefinitions.FirstOrDefault(t => t.ID == savedindex.TrendCId);
                savedindex.TrendD = analyserTrendDefinitions.FirstOrDefault(t => t.ID == savedindex.TrendDId);
            }
            foreach (var savedcell in analyserCells)
            {
                var trends = new List<AnalyserTrendDefinition>();
                // The replacement list keeps the stored order and length; a stored ID with no
                // match adds a null entry instead of being skipped.
                foreach (var trend in savedcell.TrendDefinitions)
                {
                    trends.Add(analyserTrendDefinitions.FirstOrDefault(t => t.ID == trend.ID));
                }
                savedcell.TrendDefinitions = trends;

                var idxs = new List<AnalyserIndexDefinition>();
                // A null IndexDefinitions collection is left null rather than being replaced with
                // an empty list.
                if (savedcell.IndexDefinitions != null)
                {
                    foreach (var index in savedcell.IndexDefinitions)
                    {
                        var saved = new AnalyserIndexDefinition();
                        saved = analyserIndexes.FirstOrDefault(t => t.ID == index.ID);
                        idxs.Add(saved);
                    }
                    savedcell.IndexDefinitions = idxs;
                }
                // This requires a non-null stored Alarm on every cell; an unmatched alarm ID sets
                // it to null.
                savedcell.Alarm = analyserAlarms.FirstOrDefault(b => b.ID == savedcell.Alarm.ID);
            }

            foreach (var protocol in analyserProtocols)
            {
                var cells = new List<AnalyserCellDefinition>();
                // Each protocol's cells are swapped for the instances in analyserCells, so a cell
                // listed by two protocols becomes one shared object.
                foreach (var cell in protocol.CellDefinitions)
                {
                    cells.Add(analyserCells.FirstOrDefault(t => t.ID == cell.ID));
                }
                protocol.CellDefinitions = cells;
            }
            // SetCellType runs only after every link is rebuilt, so it sees the shared trend,
            // index and alarm instances.
            analyserCells.ForEach(c => c.SetCellType());

            return analyserProtocols;
        }


        #endregion

        #region MethodsSerializeNewSettings

        /// <summary>
        /// This method serialize the analyser setup file.
        /// In case of error, the error is logged and the backup analyser file with
        /// the same name and extension .bak is copied over the setup file
        /// </summary>
        private void Serialize()
        {
            try
            {
                // When no file exists, the serializers are created here from the descriptors the
                // constructor laid out; FileMode.CreateNew fails if the file has appeared in the
                // meantime.
                if (!File.Exists(analyserSettingsFullPath))
                {
                    using (var stream = new SafeStream(analyserSettingsFullPath, FileMode.CreateNew))
                    {
                        headerSerializer = new AnalyserSettingsHeaderSerializer();
                        protocolSerializer = new AnalyserProtocolSerializer(DescProtocols);
                        cellSerializer = new AnalyserCellSerializer(DescCells);
                        trendSerializer = new AnalyserTrendSerializer(DescTrends);
                        channelSerializer = new AnalyserChannelSerializer(DescChannels);
                        frequencybandsSerializer = new AnalyserFrequencyBandsSerializer(DescFrequencyBands);
                        indexSerializer = new AnalyserIndexSerializer(DescIndexes);
                        alarmSerializer = new AnalyserAlarmSerializer(DescAlarms);

                        // The header with all seven descriptors is written first, then each
                        // section; protocols and channels also receive their maximum slot count.
                        headerSerializer.Serialize(analyserSettingsFileHeader, stream, DescProtocols, DescCells, DescTrends, DescChannels, DescFrequencyBands, DescIndexes, DescAlarms);

                        protocolSerializer.Serialize(analyserProtocols, stream, (uint)MaxElementDefinitions.MAX_PROTOCOLS_SETUP);
                        cellSerializer.Serialize(analyserCells, stream);
                        trendSerializer.Serialize(analyserTrendDefinitions, stream);
                        channelSerializer.Serialize(analyserChannels, stream, (uint)MaxElementDefinitions.MAX_CHANNELS_SETUP);
                        frequencybandsSerializer.Serialize(analyserFrequencyBands, stream);
                        indexSerializer.Serialize(analyserIndexes, stream);
                        alarmSerializer.Serialize(analyserAlarms, stream);
                    }

                    // Returning here keeps the overwrite path below from writing the new file a
                    // second time.
                    return;
                }
                // On an existing file, the serializers from construction, or from an earlier
                // new-file save by this instance, are reused with the same descriptors.
                using (var stream = new SafeStream(analyserSettingsFullPath, FileMode.Open))
                {
                    // Truncating to zero first ensures no bytes of the previous content remain
                    // beyond what is written now.
                    stream.SetLength(0);
                    //file should have been exist, so descriptors should be up to date
                    headerSerializer.Serialize(analyserSettingsFileHeader, stream, DescProtocols, DescCells, DescTrends, DescChannels, DescFrequencyBands, DescIndexes, DescAlarms);
                    protocolSerializer.Serialize(analyserProtocols, stream, (uint)MaxElementDefinitions.MAX_PROTOCOLS_SETUP);
                    cellSerializer.Serialize(analyserCells, stream);
                    trendSerializer.Serialize(analyserTrendDefinitions, stream);
                    channelSerializer.Serialize(analyserChannels, stream, (uint)MaxElementDefinitions.MAX_CHANNELS_SETUP);
                    frequencybandsSerializer.Serialize(analyserFrequencyBands, stream);
                    indexSerializer.Serialize(analyserIndexes, stream);
                    alarmSerializer.Serialize(analyserAlarms, stream);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("error while saving analyser setup  \"{0}\"", e.ToString());
                // Path.ChangeExtension swaps the extension, so analyser.set is restored from
                // analyser.bak. If that backup does not exist, File.Copy throws and its exception
                // replaces the original one; otherwise the original exception is rethrown after
                // the copy.
                File.Copy(Path.ChangeExtension(analyserSettingsFullPath, "bak"), analyserSettingsFullPath, true);
                throw;
            }

        }
        #endregion


        #region SaveChangesImplementation

        /// <summary>
        /// this method removes deleted entities and assigns an id to transient ones;
        /// it returns false when no entity has been changed
        /// </summary>
        /// <param name="t">Is the list of entities of type Analyser Alarm Definition</param>

        #region OnlyToEntitiesDefinedInAnalyserSetupFile
        private bool PrepareEntitiesToSerialize(List<AnalyserAlarmDefinition> t)
        {
            // For null, and for a list where every entity is Unchanged (including an empty list),
            // nothing is modified. Otherwise the caller's list is changed in place. For example,
            // [Unchanged, Deleted, transient Added] becomes [Unchanged, Added with a new Guid] and
            // the method returns true.
            if (t == null)
                return false;
            // This check comes before RemoveAll, so a list holding only Unchanged entities is
            // never pruned or given IDs.
            if (!t.Exists(c => c.EntityStatus != EntityStatus.Unchanged))
                return false;
            t.RemoveAll(c => c.EntityStatus == EntityStatus.Deleted);
            foreach (var ent in t)
            {
                if (ent.IsTransient())
                    ent.ID = Guid.NewGuid(); // generate id only
            }
            return true;
        }

        /// <summary>
        /// this method removes deleted entities and assigns an id to transient ones,
        /// for index definitions; it returns false when no entity has been changed
        /// </summary>
        /// <param name="t">Is the list of entities of type Analyser Index Definition</param>
        private bool PrepareEntitiesToSerialize(List<AnalyserIndexDefinition> t)
        {
            // Applies the same logic as the alarm overload to index definitions; a null index list
            // simply reports no changes.
            if (t == null)
                return false;
            if (!t.Exists(c => c.EntityStatus != EntityStatus.Unchanged))
                return false;
            t.RemoveAll(c => c.EntityStatus == EntityStatus.Deleted);
            foreach (var ent in t)
            {
                if (ent.IsTransient())
                    ent.ID = Guid.NewGuid(); // generate id only
            }
            return true;
        }

        /// <summary>
        /// this method removes deleted entities and assigns an id to transient ones,
        /// for frequency bands; it returns false when no entity has been changed
        /// </summary>
        /// <param name="t">Is the list of entities of type Frequency Band</param>
        private bool PrepareEntitiesToSerialize(List<FrequencyBand> t)
        {
            // Applies the same logic to frequency bands; removing a band here does not clear
            // trends whose CalculationParameters still reference it.
            if (t == null)
                return false;
            if (!t.Exists(c => c.EntityStatus != EntityStatus.Unchanged))
                return false;
            t.RemoveAll(c => c.EntityStatus == EntityStatus.Deleted);
            foreach (var ent in t)
            {
                if (ent.IsTransient())
                    ent.ID = Guid.NewGuid(); // generate id only
            }
            return true;
        }
        #region NewSettings
        /// <summary>
        /// Applies the same logic to protocols; removing a Deleted protocol also drops its cells
        /// from the next SaveChanges, because cells are gathered from the remaining protocols.
        /// </summary>
        private bool PrepareEntitiesToSerialize(List<AnalyserProtocol> t)
        {
            if (t == null)
                return false;
            if (!t.Exists(c => c.EntityStatus != EntityStatus.Unchanged))
                return false;
            t.RemoveAll(c => c.EntityStatus == EntityStatus.Deleted);
            foreach (var ent in t)
            {
                if (ent.IsTransient())
                    ent.ID = Guid.NewGuid(); // generate id only
            }
            return true;
        }

        /// <summary>
        /// The list passed here is the one SaveChanges just rebuilt, so removing Deleted cells from
        /// it does not change any protocol's CellDefinitions.
        /// </summary>
        private bool PrepareEntitiesToSerialize(List<AnalyserCellDefinition> t)
        {
            if (t == null)
                return false;
            if (!t.Exists(c => c.EntityStatus != EntityStatus.Unchanged))
                return false;
            t.RemoveAll(c => c.EntityStatus == EntityStatus.Deleted);
            foreach (var ent in t)
            {
                if (ent.IsTransient())
                    ent.ID = Guid.NewGuid(); // generate id only
            }
            return true;
        }

        /// <summary>
        /// Applies the same logic to trend definitions; IDs assigned here are what cells and
        /// indexes are matched against on the next load.
        /// </summary>
        private bool PrepareEntitiesToSerialize(List<AnalyserTrendDefinition> t)
        {
            if (t == null)
                return false;
            if (!t.Exists(c => c.EntityStatus != EntityStatus.Unchanged))
                return false;
            t.RemoveAll(c => c.EntityStatus == EntityStatus.Deleted);
            foreach (var ent in t)
            {
                if (ent.IsTransient())
                    ent.ID = Guid.NewGuid(); // generate id only
            }
            return true;
        }

        /// <summary>
        /// Applies the same logic to channels; a new channel ID assigned here is what trends are
        /// relinked by on the next load.
        /// </summary>
        private bool PrepareEntitiesToSerialize(List<AnalyserChannel> t)
        {
            if (t == null)
                return false;
            if (!t.Exists(c => c.EntityStatus != EntityStatus.Unchanged))
                return false;
            t.RemoveAll(c => c.EntityStatus == EntityStatus.Deleted);
            foreach (var ent in t)
            {
                if (ent.IsTransient())
                    ent.ID = Guid.NewGuid(); // generate id only
            }
            return true;
        }
        #endregion
        /// <summary>
        /// this method is reaching the entities defined for each property and marks them as unchanged
        /// </summary>
        /// <param name="p">Is the list of entities of type property AnalyserProtocols</param>
        /// <param name="c">Is the list of entities of type property AnalyserCellDefinitions</param>
        /// <param name="t">Is the list of entities of type property AnalyserTrendDefinitions</param>
        /// <param name="ch">Is the list of entities of type property AnalyserChannels</param>
        /// <param name="f">Is the list of entities of type property FrequencyBands</param>
        /// <param name="i">Is the list of entities of type property AnalyserIndexDefinitions</param>
        /// <param name="a">Is the list of entities of type property AnalyserAlarms</param>
        public void PrepareEntitiesAfterSerialization(List<AnalyserProtocol> p, List<AnalyserCellDefinition> c, List<AnalyserTrendDefinition> t, List<AnalyserChannel>
            ch, List<FrequencyBand> f, List<AnalyserIndexDefinition> i, List<AnalyserAlarmDefinition> a)
        {
            // Every list except the index list must be non-null, or the loop throws a
            // NullReferenceException. Resetting the statuses means a following SaveChanges finds
            // nothing to write until entities change again.
            foreach (var entity in p)
                entity.EntityStatus = EntityStatus.Unchanged;

            foreach (var entity in c)
                entity.EntityStatus = EntityStatus.Unchanged;

            foreach (var entity in t)
                entity.EntityStatus = EntityStatus.Unchanged;

            foreach (var entity in ch)
                entity.EntityStatus = EntityStatus.Unchanged;

            foreach (var entity in f)
                entity.EntityStatus = EntityStatus.Unchanged;

            // Only the index list is allowed to be null here, matching the index overload of
            // PrepareEntitiesToSerialize, which also tolerates null.
            if (i != null)
            {
                foreach (var entity in i)
                    entity.EntityStatus = EntityStatus.Unchanged;
            }
            
            foreach (var entity in a)
                entity.EntityStatus = EntityStatus.Unchanged;

        }
        #endregion
        #endregion

        #region SaveChanges
        /// <summary>
        /// This is saving all changes for different entities
        /// </summary>
        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
           
            // Cells are collected afresh from all protocols, keeping the first instance of each
            // ID, so a cell shared by two protocols is written once.
            analyserCells = new List<AnalyserCellDefinition>();
            foreach (var protocol in analyserProtocols)
            {
                foreach (var cell in protocol.CellDefinitions)
                {
                    if (!analyserCells.Exists(d => d.ID == cell.ID))
                        analyserCells.Add(cell);
                }
            }

            // The non-short-circuit & makes every PrepareEntitiesToSerialize call run, since each
            // one prunes deleted entities and assigns IDs. With &&, the first list reporting
            // changes would stop the rest from being prepared. The condition is true only when no
            // list reports changes.
            if (!PrepareEntitiesToSerialize(analyserProtocols) &
                !PrepareEntitiesToSerialize(analyserCells) &
                !PrepareEntitiesToSerialize(analyserTrendDefinitions) &
                !PrepareEntitiesToSerialize(analyserChannels) &
                !PrepareEntitiesToSerialize(analyserFrequencyBands) &
                !PrepareEntitiesToSerialize(analyserIndexes) &
                !PrepareEntitiesToSerialize(analyserAlarms))
                return true; // no changes to save
            // Serialize rewrites all sections, not just the changed ones. If it throws, the
            // statuses are not reset and the exception reaches the caller.
            Serialize();
            PrepareEntitiesAfterSerialization(analyserProtocols, analyserCells, analyserTrendDefinitions, analyserChannels, analyserFrequencyBands, analyserIndexes, analyserAlarms);
            // True is returned both when nothing changed and after a successful save; failures
            // surface only as exceptions.
            return true;
        }
        #endregion

        /// <summary>
        /// Closes the stream field if the constructor opened one; for a context created without a
        /// file, the field is null and nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (this.stream != null)
                stream.Close();
        }
    }


}
