/*
 * Reads and writes the fixed header record at the start of an analyser data file, through a
 * SerializationHelper bound to the stream given at construction. Deserialize maps the raw
 * AnalyserHeader4 onto an AnalyserFileHeader and hands back the data offset, the multiplexer and
 * the trend-sample list through ref parameters. Serialize builds a fresh record from those same
 * values plus eight area descriptors and overwrites the record at offset 0. The creation time is
 * packed into a DateTime4 with one byte per field. The last record read or built is kept in
 * analyserHeader4, which DecodeCreationDateTime reads, and Dispose also disposes the stream.
 */
using Common.Logging;
using Zendeza.Data.Analyser.Data;
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Common4.Structures;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserHeaderSerializer : IDisposable
    {
        /// <summary>
        /// Holds the last header record read or built; DecodeCreationDateTime reads from this
        /// field, so it must be set before that call.
        /// </summary>
        private AnalyserHeader4 analyserHeader4;
        private AnalyserFileHeader analyserFileHeader;
        private readonly SafeStream stream;
        private SerializationHelper<AnalyserHeader4> serializationHelper;
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// The same stream backs the helper and is disposed by Dispose, so the caller should not
        /// use it after disposing this serializer.
        /// </summary>
        public AnalyserHeaderSerializer(SafeStream stream)
        {
            serializationHelper = new SerializationHelper<AnalyserHeader4>(stream);
            this.stream = stream;
        }

        /// <summary>
        /// Returns null instead of throwing when reading or mapping fails. Ref outputs already
        /// assigned before the failure keep their new values. trendsamples must be non-null because
        /// it is cleared in place.
        /// </summary>
        public AnalyserFileHeader Deserialize(ref long data_start_offset, ref int multiplexer, ref List<int> trendsamples)
        {
            try
            {
                analyserFileHeader = new AnalyserFileHeader();

                // The header record always starts at byte 0 of the stream.
                analyserHeader4 = serializationHelper.SafeRead(0);

                analyserFileHeader.version = analyserHeader4.FileVersion;
                analyserFileHeader.analyserFileDescriptor = analyserHeader4.AnalyserFileDescriptor;
                // The Guid constructor needs exactly 16 bytes; any other length throws, and the
                // catch below turns that into a null result.
                analyserFileHeader.analyserFileGuid = new Guid(analyserHeader4.ID);
                analyserFileHeader.creationDateUtc = this.DecodeCreationDateTime(analyserFileHeader);

                data_start_offset = analyserHeader4.DataOffset;
                multiplexer = analyserHeader4.Multiplexer;
                // Clearing first makes the result replace whatever the caller's list held.
                trendsamples.Clear();
                // A zero entry marks the end of the trend samples: stored values 250, 500, 0, 1000
                // yield [250, 500], and nothing after the first zero is read.
                foreach (int item in analyserHeader4.TrendSamples.ToList())
                {
                    if (item == 0)
                    {
                        break;
                    }

                    trendsamples.Add(item);
                }

                return analyserFileHeader;
            }

            catch (Exception ex)
            {
                // Every exception, including one from the stream, ends here, so callers see only
                // the null return.
                log.ErrorFormat("The analyser data file is corrupted or has an invalid format (exception message: \"{0}\").", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Overwrites the header at offset 0. The descriptors are copied as given, so they must
        /// already describe where each area lies in the file.
        /// </summary>
        public void Serialize(
                    AnalyserFileHeader analyserFileHeader,
                    long Data_Start_Offset,
                    int Multiplexer,
                    List<int> TrendSamples,
                    Descriptor4 DescProtocols,
                    Descriptor4 DescCells,
                    Descriptor4 DescTrends,
                    Descriptor4 DescChannels,
                    Descriptor4 DescFrequencyBands,
                    Descriptor4 DescIndexes,
                    Descriptor4 DescAlarms,
                    Descriptor4 DescSections
                )
        {
            this.analyserHeader4 = new AnalyserHeader4();
            this.analyserHeader4.FileVersion = analyserFileHeader.version;
            this.analyserHeader4.AnalyserFileDescriptor = analyserFileHeader.analyserFileDescriptor;
            this.analyserHeader4.CreationDatetime = this.EncodeCreationDateTime(analyserFileHeader);
            this.analyserHeader4.ID = analyserFileHeader.analyserFileGuid.ToByteArray();
            this.analyserHeader4.DataOffset = Data_Start_Offset;
            // Stored as a 16-bit value, so only multiplexers from 0 to 65535 round-trip unchanged.
            this.analyserHeader4.Multiplexer = (ushort)Multiplexer;

            // Fixed 1024 slots are always written. Unused slots stay zero, and Deserialize reads
            // zero as the end of the list, so a sample list is read back only up to its first
            // zero.
            this.analyserHeader4.TrendSamples = new int[1024];
            int i = 0;

            foreach (int trendSample in TrendSamples)
            {
                this.analyserHeader4.TrendSamples[i] = trendSample;
                i++;
            }

            this.analyserHeader4.DescProtocols = DescProtocols;
            this.analyserHeader4.DescCells = DescCells;
            this.analyserHeader4.DescTrends = DescTrends;
            this.analyserHeader4.DescChannels = DescChannels;
            this.analyserHeader4.DescFrequencyBands = DescFrequencyBands;
            this.analyserHeader4.DescIndexes = DescIndexes;
            this.analyserHeader4.DescAlarms = DescAlarms;
            this.analyserHeader4.DescSections = DescSections;

            serializationHelper.SafeWrite(this.analyserHeader4, 0);
        }

        /// <summary>
        /// The parameter is not used; the fields come from analyserHeader4 as last read or built.
        /// </summary>
        private DateTime DecodeCreationDateTime(AnalyserFileHeader analyserFileHeader)
        {
            DateTime4 creationDateTime = this.analyserHeader4.CreationDatetime;

            return new DateTime(
                                creationDateTime.Year,
                                creationDateTime.Month,
                                creationDateTime.Day,
                                creationDateTime.Hour,
                                creationDateTime.Minute,
                                creationDateTime.Second);
        }

        private DateTime4 EncodeCreationDateTime(AnalyserFileHeader analyserFileHeader)
        {
            DateTime creation = analyserFileHeader.creationDateUtc;

            // The year is stored as an offset from 1900 in one byte, e.g. 2024 becomes 124. Every
            // other field is also narrowed to a byte.
            DateTime4 DateTime = new DateTime4(
                                (byte)creation.Day,
                                (byte)creation.Month,
                                (byte)(creation.Year - 1900),
                                (byte)creation.Hour,
                                (byte)creation.Minute,
                                (byte)creation.Second);

            return DateTime;
        }

        /// <summary>
        /// Unlike the other serializers, this disposes the stream passed to the constructor, not
        /// just the helper reference.
        /// </summary>
        public void Dispose()
        {
            this.serializationHelper = null;
            this.stream.Dispose();
        }
    }
}
