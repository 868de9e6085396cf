/*
 * Reads and writes archived montages as an array of fixed-size Montage4 records starting at the
 * descriptor offset, with their count kept as two bytes at absolute file position 152. Deserialize
 * reads the count, caps it at maxDataRecords, decodes each record in turn and tags it with a new
 * Guid, its record index and the Archived type. Serialize writes the capped count first and then
 * each encoded montage at its slot. Every public path catches exceptions and logs them instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;

using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Montage4 = Zendeza.Data.Common4.Structures.Montage4;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal class ArchivedMontagesSerializer : DataArraySerializerBaseGuid<Montage>
    {
        private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");
        private static readonly string className = "ArchivedMontagesSerializer";
        /// <summary>
        /// Absolute stream position of the two-byte count, not relative to the descriptor offset.
        /// </summary>
        private const int numberOfArchivedMontagesFilePosition = 152;
        private readonly SerializationHelper<Montage4> serializationHelper;
        /// <summary>
        /// Set once in the constructor; when false, Deserialize returns an empty list without
        /// touching the stream.
        /// </summary>
        private readonly bool isValidDescriptor;

        public ArchivedMontagesSerializer(SafeStream stream, Descriptor4 descriptor4, int maxMontages)
            : base(stream, null, 0, descriptor4, maxMontages)
        {
            isValidDescriptor = DescriptorHelper.Validate(descriptor4, "MONTAGE", true);
            serializationHelper = new SerializationHelper<Montage4>(stream);
        }

        public override List<Montage> Deserialize()
        {
            var archivedMontages = new List<Montage>();
            try
            {
                if (isValidDescriptor)
                {
                    var numberOfArchivedMontages = ReadNumberOfArchivedMontages();
                    // Both bounds apply, though the count is already capped by
                    // ReadNumberOfArchivedMontages.
                    for (var i = 0; (i < numberOfArchivedMontages) && (i < maxDataRecords); ++i)
                    {
                        // Record i sits at Offset + i × Marshal.SizeOf(Montage4), so with a record
                        // size of N bytes, record 3 starts at Offset + 3N.
                        var montage = Montage4Helper.DecodeMontage4(serializationHelper.SafeRead(descriptor4.Offset + Marshal.SizeOf(typeof(Montage4)) * i));
                        // A record that decodes to null is skipped, but its index is still used
                        // up, so records 0 and 2 decoding give OrderNumber 0 and 2.
                        if (montage != null)
                        {
                            // IDs are not stored in the file, so each call gives the same montage
                            // a different Guid.
                            montage.ID = Guid.NewGuid();
                            montage.OrderNumber = i;
                            montage.MontageType = MontageType.Archived;
                            archivedMontages.Add(montage);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The list built so far is still returned, so a failure midway yields the montages
                // decoded before it.
                log.Error($"ArchivedMontagesSerializer->Deserialize failed: {e.Message}");
            }

            return archivedMontages;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Coverity code quality: cyclomatic complexity for this method is 23 and it's below the max 25.")]
        public override void Serialize(List<Montage> montages, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            try
            {
                // When the base preparation returns false, nothing is written, not even the count.
                if (!PrepareEntitiesToSerialize(montages))
                {
                    return;
                }

                // The count is written before the records and is capped the same way as the loop
                // below, so the stored count matches the number of records written.
                this.SaveNumberOfArchivedMontages(montages.Count());

                // Montages past maxDataRecords are dropped; slots beyond the new count keep their
                // old bytes, but the count stops them being read back.
                for (var index = 0; (index < montages.Count) && (index < maxDataRecords); index++)
                {
                    this.serializationHelper.SafeWrite(Montage4Helper.EncodeMontage(montages[index]), this.descriptor4.Offset + (index * Marshal.SizeOf(typeof(Montage4))));
                }

                if (!keepEntityStatus)
                {
                    PrepareEntitiesAfterSerialization(montages);
                }
            }
            catch (Exception e)
            {
                log.Error($"ArchivedMontagesSerializer->Serialize failed: {e.Message}");
            }
        }

        public override void SerializeEmptyValue()
        {
            // Only the count is zeroed; the record bytes stay, and Deserialize reads none of them.
            SaveNumberOfArchivedMontages(0);
        }

        private void SaveNumberOfArchivedMontages(int numberOfArchivedMontages)
        {
            try
            {
                // A negative count is logged and nothing is written.
                if (numberOfArchivedMontages < 0)
                {
                    log.Error("ArchivedMontagesSerializer->SaveNumberOfArchivedMontages failed: numberOfArchivedMontages < 0");
                    return;
                }

                // For example, with maxDataRecords 20 and a count of 25, the value 20 is stored.
                if (numberOfArchivedMontages > maxDataRecords)
                {
                    log.Warn($"{className}->SaveNumberOfArchivedMontages wrong parameter: numberOfArchivedMontages > {maxDataRecords}; only the first {maxDataRecords} montages will be saved");
                    numberOfArchivedMontages = maxDataRecords;
                }

                // Stored as an unsigned 16-bit value in two bytes, in BitConverter's byte order.
                byte[] numberOfMontagesAsByte = BitConverter.GetBytes((ushort)numberOfArchivedMontages);
                this.stream.SafeWrite(numberOfArchivedMontagesFilePosition, numberOfMontagesAsByte, 2);
            }
            catch (Exception e)
            {
                log.Error($"ArchivedMontagesSerializer->SaveNumberOfArchivedMontages failed: {e.Message}");
            }
        }

        private int ReadNumberOfArchivedMontages()
        {
            try
            {
                var numberOfMontagesAsByte = new byte[2];
                this.stream.SafeRead(numberOfArchivedMontagesFilePosition, numberOfMontagesAsByte, 2);

                // Read back as unsigned 16 bits, so the raw value lies between 0 and 65535 before
                // capping.
                int numberOfMontages = BitConverter.ToUInt16(numberOfMontagesAsByte, 0);
                if (numberOfMontages > maxDataRecords)
                {
                    log.Warn($"{className}->ReadNumberOfArchivedMontages wrong parameter: numberOfArchivedMontages > {maxDataRecords}; only the first {maxDataRecords} montages will be read");
                    numberOfMontages = maxDataRecords;
                }

                return numberOfMontages;
            }
            catch (Exception e)
            {
                // A failed read counts as zero montages, so Deserialize returns an empty list.
                log.Error($"ArchivedMontagesSerializer->ReadNumberOfArchivedMontages failed: {e.Message}");
                return 0;
            }
        }
    }
}
