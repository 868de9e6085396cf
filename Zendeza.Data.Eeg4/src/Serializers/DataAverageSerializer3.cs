/*
 * Reads and writes the DataAverage3 record layout, which holds trigger and file counts and the
 * pre-trigger interval but no post-trigger interval. The descriptor is validated once against the
 * AVERAGE tag. When that fails, the helper is never created, and each method returns a default
 * AverageInfo or writes nothing. Serialize skips Unchanged entities, and SerializeEmptyValue marks
 * a blank entity Modified to force a write; exceptions are logged and not rethrown.
 */
using Common.Logging;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Domain.Entities;
using Zendeza.Data.Eeg4.Structures;
using System;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4.Serializers
{
    class DataAverageSerializer3 : IDataSerializer<AverageInfo>
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger"); static readonly string className = "DataAverageSerializer3";
        private readonly SerializationHelper<DataAverage3> serializationHelper;
        private readonly SafeStream stream;
        private readonly Descriptor4 descriptor4;
        private readonly bool isValidDescriptor;

        public DataAverageSerializer3(SafeStream stream, Descriptor4 descriptor4)
        {
            this.stream = stream;
            this.descriptor4 = descriptor4;
            this.isValidDescriptor = DescriptorHelper.Validate(descriptor4, "AVERAGE", true, false);

            if (isValidDescriptor)
            {
                serializationHelper = new SerializationHelper<DataAverage3>(stream);
            }
        }

        public AverageInfo Deserialize()
        {
            AverageInfo average = new AverageInfo();

            try
            {
                if (isValidDescriptor)
                {
                    DataAverage3 structure = serializationHelper.SafeRead(descriptor4.Offset);
                    average.AveragedTriggers = (int)structure.AveragedTriggers;
                    average.AveragedFiles = (int)structure.AveragedFiles;
                    average.PreTriggerInterval = (int)structure.PreTriggerIntervalMs;
                    // PostTriggerInterval keeps its AverageInfo default because this layout has no
                    // such field, and AverageType is always Unknown whatever the record holds.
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
                    // The status is only read, never reset, so a caller that wants later calls
                    // skipped must mark the entity Unchanged itself.
                    if (average.EntityStatus == Domain.Core.Common.Types.EntityStatus.Unchanged)
                    {
                        return;
                    }

                    // Negative int values wrap when cast to uint in the default unchecked context;
                    // for example -1 becomes 4294967295.
                    DataAverage3 structure = new DataAverage3
                    {
                        AveragedTriggers = (uint)average.AveragedTriggers,
                        AveragedFiles = (uint)average.AveragedFiles,
                        PreTriggerIntervalMs = (uint)average.PreTriggerInterval,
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
                // The Modified status keeps Serialize from returning early, so with a valid
                // descriptor this call writes a record built from a blank AverageInfo.
                average.EntityStatus = Domain.Core.Common.Types.EntityStatus.Modified;
                Serialize(average);
            }
        }
    }
}
