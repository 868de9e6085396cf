/*
 * Reads and writes one fixed-size average record at the offset named by a descriptor in a shared
 * stream. The record holds the trigger and file counts and the pre- and post-trigger intervals.
 * The descriptor is checked once against the AVERAGE tag. When that check fails, every method
 * writes nothing or returns a default AverageInfo. Serialize writes only entities not marked
 * Unchanged, and SerializeEmptyValue relies on that by marking a blank entity Modified; read and
 * write errors are logged and swallowed.
 */
using Common.Logging;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using System;

namespace Zendeza.Data.Eeg4.Serializers
{
    class DataAverageSerializer : StreamSerializerBase, IDataSerializer<AverageInfo>
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger"); static readonly string className = "DataAverageSerializer";
        private readonly SerializationHelper<DataAverage4> serializationHelper;
        private readonly Descriptor4 descriptor4;
        private readonly bool isValidDescriptor;

        public DataAverageSerializer(SafeStream stream, Descriptor4 descriptor4) : base(stream)
        {
            this.descriptor4 = descriptor4;
            // The result is kept because serializationHelper is only created when it is true; each
            // method tests it before touching the helper, which is otherwise null.
            isValidDescriptor = DescriptorHelper.Validate(descriptor4, "AVERAGE", true, false);

            if (isValidDescriptor)
            {
                serializationHelper = new SerializationHelper<DataAverage4>(stream);
            }
        }

        public AverageInfo Deserialize()
        {
            AverageInfo average = new AverageInfo();

            try
            {
                if (isValidDescriptor)
                {
                    DataAverage4 structure = serializationHelper.SafeRead(descriptor4.Offset);
                    average.AveragedTriggers = (int)structure.AveragedTriggers;
                    average.AveragedFiles = (int)structure.AveragedFiles;
                    average.PreTriggerInterval = (int)structure.PreTriggerIntervalMs;
                    average.PostTriggerInterval = (int)structure.PostTriggerIntervalMs;
                    // Every deserialized average reports AverageType.Unknown; the type field of
                    // the stored record is not copied.
                    average.AverageType = AverageType.Unknown;
                }
            }
            catch (Exception ex)
            {
                log.Error(className + "->Deserialize failed: " + ex.Message);
            }

            return average;
        }

        public void Serialize(AverageInfo average, bool keepEntityStatus = false)
        {
            if (isValidDescriptor)
            {
                try
                {
                    // The status is only read here, never reset, so nothing is written for an
                    // Unchanged entity and a written entity keeps whatever status it had.
                    if (average.EntityStatus == Domain.Core.Common.Types.EntityStatus.Unchanged)
                    {
                        return;
                    }

                    // The int fields are cast to uint; in the default unchecked context a negative
                    // value such as -1 is stored as 4294967295.
                    DataAverage4 structure = new DataAverage4
                    {
                        AveragedTriggers = (uint)average.AveragedTriggers,
                        AveragedFiles = (uint)average.AveragedFiles,
                        PreTriggerIntervalMs = (uint)average.PreTriggerInterval,
                        PostTriggerIntervalMs = (uint)average.PostTriggerInterval,
                        AverageType = (uint)average.AverageType
                    };
                    serializationHelper.SafeWrite(structure, descriptor4.Offset);
                }
                catch (Exception ex)
                {
                    log.Error(className + "->Serialize failed: " + ex.Message);
                }
            }
        }

        public void SerializeEmptyValue()
        {
            if (isValidDescriptor)
            {
                AverageInfo average = new AverageInfo();
                // Marking the blank entity Modified gets it past the Unchanged check in Serialize,
                // so its default values are written over the stored record.
                average.EntityStatus = Domain.Core.Common.Types.EntityStatus.Modified;
                Serialize(average);
            }
        }
    }
}
