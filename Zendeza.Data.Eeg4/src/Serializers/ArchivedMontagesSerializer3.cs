/*
 * Reads archived montages stored as fixed-size Montage3 records starting at the descriptor offset,
 * with a two-byte count at absolute file position 152. Deserialize reads the count, then decodes
 * each record and gives it a new Guid, its record index and the Archived type. SerializeEmptyValue
 * writes a zero count. There is no exception handling here: a bad count or a failed read throws to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;

using Montage = Zendeza.Domain.Entities.Montage;
using Montage4 = Zendeza.Data.Common4.Structures.Montage4;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Types;
using Zendeza.Data.Eeg4.Helpers;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal class ArchivedMontagesSerializer3 : DataArraySerializerBaseGuid<Montage>
    {
        private static readonly string className = "ArchivedMontagesSerializer3";
        private const int numberOfArchivedMontagesFilePosition = 152;
        /// <summary>
        /// Typed on Montage3, so record size and decoding follow that structure.
        /// </summary>
        private readonly SerializationHelper<Montage3> serializationHelper;

        public ArchivedMontagesSerializer3(SafeStream stream, Descriptor4 descriptor4, int maxMontages)
            : base(stream, null, 0, descriptor4, maxMontages)
        {
            this.serializationHelper = new SerializationHelper<Montage3>(stream);
        }

        public override List<Montage> Deserialize()
        {
            var archivedMontages = new List<Montage>();

            // No try block: an InvalidDataException from the count check or a read failure reaches
            // the caller.
            var numberOfArchivedMontages = ReadNumberOfArchivedMontages();
            for (var i = 0; (i < numberOfArchivedMontages) && (i < this.maxDataRecords); ++i)
            {
                // Record i starts at Offset + i × Marshal.SizeOf(Montage3).
                var montage = Montage3Helper.DecodeMontage3(serializationHelper.SafeRead(descriptor4.Offset + Marshal.SizeOf(typeof(Montage3)) * i));
                // Null decodes are skipped while the index still advances, so OrderNumber can have
                // gaps.
                if (montage != null)
                {
                    // A fresh Guid on each read, since none is stored in the record.
                    montage.ID = Guid.NewGuid();
                    montage.OrderNumber = i;
                    montage.MontageType = MontageType.Archived;
                    archivedMontages.Add(montage);
                }
            }

            return archivedMontages;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Coverity code quality: cyclomatic complexity for this method is 23 and it's below the max 25.")]
        public override void Serialize(List<Montage> montages, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
        }

        public override void SerializeEmptyValue()
        {
            // Only the count is zeroed; the record bytes are left in place.
            this.SaveNumberOfArchivedMontages(0);
        }

        private void SaveNumberOfArchivedMontages(int numberOfArchivedMontages)
        {
            // An out-of-range count throws instead of being capped, and nothing is written.
            if ((numberOfArchivedMontages < 0) || (numberOfArchivedMontages > this.maxDataRecords))
            {
                throw new ArgumentOutOfRangeException("invalid number of archived montages");
            }

            // Written as two bytes at the same fixed position that ReadNumberOfArchivedMontages
            // reads.
            byte[] numberOfMontagesAsByte = BitConverter.GetBytes((ushort)numberOfArchivedMontages);
            this.stream.SafeWrite(numberOfArchivedMontagesFilePosition, numberOfMontagesAsByte, 2);
        }

        private int ReadNumberOfArchivedMontages()
        {
            var numberOfMontagesAsByte = new byte[2];
            this.stream.SafeRead(numberOfArchivedMontagesFilePosition, numberOfMontagesAsByte, 2);

            int numberOfMontages = BitConverter.ToUInt16(numberOfMontagesAsByte, 0);
            // A stored count above maxDataRecords throws, for example 30 with a maximum of 20, so
            // one bad count makes the whole Deserialize fail.
            if ((numberOfMontages < 0) || (numberOfMontages > this.maxDataRecords))
            {
                throw new InvalidDataException("invalid number of archived montages");
            }

            return numberOfMontages;
        }
    }
}
