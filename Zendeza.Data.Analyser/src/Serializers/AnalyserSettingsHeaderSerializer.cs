/*
 * Reads and writes the header at offset 0 of an analyser settings file, mapping between the raw
 * AnalyserSettingsHeader4 record and an AnalyserSettingsFileHeader. The header carries a
 * descriptor, an ID, a version, a creation time and seven area descriptors. It has no sections
 * descriptor, data offset, multiplexer or trend samples. Each call creates a SerializationHelper
 * on the stream passed in, and the last record read or built stays in analyserHeader4 for decoding
 * the creation date. Deserialize has no catch, so exceptions from reading or mapping reach the
 * caller.
 */
using Zendeza.Data.Analyser.Structures;
using Zendeza.Data.Analyser.Settings;
using Zendeza.Data.Common4.Structures;
using Zendeza.Framework.Utility;
using System;

namespace Zendeza.Data.Analyser.Serializers
{
    internal class AnalyserSettingsHeaderSerializer
    {
        private AnalyserSettingsHeader4 analyserHeader4;
        private AnalyserSettingsFileHeader analyserFileHeader;
        private SerializationHelper<AnalyserSettingsHeader4> serializationHelper;

        public AnalyserSettingsHeaderSerializer()
        {
        }

        /// <summary>
        /// analyserHeader4 must be read before DecodeCreationDateTime runs, because that method
        /// reads the field rather than its argument.
        /// </summary>
        public AnalyserSettingsFileHeader Deserialize(SafeStream stream)
        {
            serializationHelper = new SerializationHelper<AnalyserSettingsHeader4>(stream);

            this.analyserFileHeader = new AnalyserSettingsFileHeader();

            this.analyserHeader4 = serializationHelper.SafeRead(0);

            this.analyserFileHeader.analyserFileDescriptor = this.analyserHeader4.AnalyserFileDescriptor;
            // The ID must be exactly 16 bytes; otherwise the Guid constructor throws, and the
            // exception reaches the caller.
            this.analyserFileHeader.analyserFileGuid = new Guid(this.analyserHeader4.ID);
            this.analyserFileHeader.creationDateUtc = this.DecodeCreationDateTime(this.analyserFileHeader);
            this.analyserFileHeader.version = this.analyserHeader4.FileVersion;

            return analyserFileHeader;
        }

        /// <summary>
        /// Overwrites the header at offset 0. The descriptors are copied as given, so they must
        /// already describe where each area lies.
        /// </summary>
        public void Serialize(
                    AnalyserSettingsFileHeader analyserFileHeader,
                    SafeStream stream,
                    Descriptor4 DescProtocols,
                    Descriptor4 DescCells,
                    Descriptor4 DescTrends,
                    Descriptor4 DescChannels,
                    Descriptor4 DescFrequencyBand,
                    Descriptor4 DescIndexes,
                    Descriptor4 DescAlarms
                )
        {
            serializationHelper = new SerializationHelper<AnalyserSettingsHeader4>(stream);

            this.analyserHeader4 = new AnalyserSettingsHeader4();
            this.analyserHeader4.AnalyserFileDescriptor = analyserFileHeader.analyserFileDescriptor;
            this.analyserHeader4.CreationDatetime = this.EncodeCreationDateTime(analyserFileHeader);
            this.analyserHeader4.ID = analyserFileHeader.analyserFileGuid.ToByteArray();
            this.analyserHeader4.FileVersion = analyserFileHeader.version;

            this.analyserHeader4.DescProtocols = DescProtocols;
            this.analyserHeader4.DescCells = DescCells;
            this.analyserHeader4.DescTrends = DescTrends;
            this.analyserHeader4.DescChannels = DescChannels;
            this.analyserHeader4.DescIndexes = DescIndexes;
            this.analyserHeader4.DescAlarms = DescAlarms;
            this.analyserHeader4.DescFrequencyBands = DescFrequencyBand;

            serializationHelper.SafeWrite(this.analyserHeader4, 0);
        }

        /// <summary>
        /// The parameter is not used; the fields come from analyserHeader4.
        /// </summary>
        private DateTime DecodeCreationDateTime(AnalyserSettingsFileHeader analyserFileHeader)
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

        private DateTime4 EncodeCreationDateTime(AnalyserSettingsFileHeader analyserFileHeader)
        {
            DateTime creation = analyserFileHeader.creationDateUtc;

            // The year is stored as an offset from 1900 in one byte, e.g. 2023 becomes 123. Every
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
    }
}
