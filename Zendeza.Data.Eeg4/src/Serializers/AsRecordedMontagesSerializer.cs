/*
 * Reads montages recorded during acquisition. At the descriptor offset is a table of 32-bit
 * starting samples, and Montage4 records begin 512 bytes further on. Deserialize first walks the
 * table until an end mark, turning each sample into an absolute time through the sections and
 * sampling frequency. It then decodes the record whose index matches each entry that got a time.
 * Failures are logged and rethrown. Writing montages is not supported; SerializeEmptyValue only
 * writes an end mark at the start of the table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Montage4 = Zendeza.Data.Common4.Structures.Montage4;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal class AsRecordedMontagesSerializer : DataArraySerializerBaseGuid<Montage>
    {
        private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");
        private static readonly string className = "AsRecordedMontagesSerializer";
        private readonly SerializationHelper<Montage4> serializationHelper;
        private const int MAX_ASRECORDED_STARTINGSAMPLES = 128;
        /// <summary>
        /// Upper limit for starting samples; larger values are clamped to the last sample.
        /// </summary>
        private long totalSamplesInFile;

        public AsRecordedMontagesSerializer(SafeStream stream, List<Section> sections, long samplingFrequency, Descriptor4 descriptor4, long totalSamplesInFile, int maxAsRecordedMontages)
            : base(stream, sections, samplingFrequency, descriptor4, maxAsRecordedMontages)
        {
            this.totalSamplesInFile = totalSamplesInFile;
            DescriptorHelper.Validate(descriptor4, "HISTORY", true, true);

            serializationHelper = new SerializationHelper<Montage4>(stream);
        }

        public override List<Montage> Deserialize()
        {
            try
            {
                List<DateTime> startingTimes = new List<DateTime>();
                List<int> recordIndices = new List<int>();
                List<Montage> asRecordedMontages = new List<Montage>();

                // The shared stream's Position is set and then read in sequence, so the lock keeps
                // other code that locks the same object from moving it in between. The
                // BinaryReader is not disposed, because disposing it would also close the stream.
                lock (stream)
                {
                    stream.Position = descriptor4.Offset;
                    BinaryReader reader = new BinaryReader(stream);
                    // At most maxDataRecords entries of four bytes each are read.
                    for (int i = 0; i < this.maxDataRecords; ++i)
                    {
                        UInt32 sample = reader.ReadUInt32();
                        // UInt32.MaxValue ends the table, and so does a zero at any index after
                        // the first; a zero in the first entry is a valid start. For example, the
                        // entries 0, 5000, 0 give two montages.
                        if ((sample == UInt32.MaxValue) || (sample == 0 && i > 0))
                        {
                            break;
                        }

                        // For example, with 10000 samples in the file, a stored sample of 12000
                        // becomes 9999.
                        if (sample >= totalSamplesInFile)
                        {
                            sample = (UInt32)totalSamplesInFile - 1;
                        }

                        DateTime startTime;
                        // recordIndices keeps the table index of each entry that got a time, so
                        // entries that fail are skipped without shifting which record the later
                        // entries read.
                        if (sections.TryGetAbsoluteTimeFromSample(sample, samplingFrequency, out startTime))
                        {
                            startingTimes.Add(startTime);
                            recordIndices.Add(i);
                        }
                        else
                        {
                            log.Error($"{className}->{MethodBase.GetCurrentMethod().Name} deserializing AsRecorded montage #{i}");
                        }
                    }

                    for (int i = 0; i < startingTimes.Count; ++i)
                    {
                        // For example, if only entries 0 and 2 got times, the second montage is
                        // read from record 2 at Offset + 512 + 2 × Marshal.SizeOf(Montage4).
                        var montage = Montage4Helper.DecodeMontage4(serializationHelper.SafeRead(descriptor4.Offset + 512u + Marshal.SizeOf(typeof(Montage4)) * recordIndices[i]));
                        if (montage != null)
                        {
                            montage.ID = Guid.NewGuid();
                            montage.MontageType = MontageType.AsRecorded;
                            // OrderNumber is the position among entries that got a time, not the
                            // table index.
                            montage.OrderNumber = i;
                            montage.StartingTime = startingTimes[i];
                            asRecordedMontages.Add(montage);
                        }
                    }

                    return asRecordedMontages;
                }
            }
            catch (Exception exc)
            {
                // Logged and rethrown, so the caller still sees the failure.
                log.Error(className + "->Deserialize failed: " + exc.Message);
                throw;
            }
        }

        /// <summary>The as-recorded montages are written by the acquisition only.</summary>
        public override void Serialize(List<Montage> montages, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>Writes the end mark of the starting samples: no as-recorded montage.</summary>
        public override void SerializeEmptyValue()
        {
            // Putting UInt32.MaxValue in the first entry makes Deserialize stop at once; the
            // records are left untouched.
            stream.SafeWrite(descriptor4.Offset, BitConverter.GetBytes(UInt32.MaxValue), 4);
        }
    }
}
