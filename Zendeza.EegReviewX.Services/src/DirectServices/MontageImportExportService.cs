/*
 * Converts montages between a Montage4 file record and the domain Montage type. Import reads and
 * decodes the record at offset 0, and when decoding yields a montage it gives it a new ID, the
 * System type and the int.MaxValue order number. Export encodes the montage and writes one record
 * at offset 0.
 */
using System.IO;
using System;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Data.Common4;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Utility;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.EegReviewX.Services.DirectServices
{
    public class MontageImportExportService
    {
        public Montage ImportMontage(string path)
        {
			bool isReadOnly;
			Montage destinationMontage;
			using (SafeStream stream = new SafeStream(FileOperation.OpenFile(path, true, out isReadOnly)))
			{
				SerializationHelper<Montage4> helper = new SerializationHelper<Montage4>(stream);

				destinationMontage = Montage4Helper.DecodeMontage4(helper.SafeRead(0));
			}
            if (destinationMontage != null)
            {
                // A fresh Guid keeps the imported montage from reusing the ID stored in the file.
                destinationMontage.ID = Guid.NewGuid();
                destinationMontage.OrderNumber = int.MaxValue;
                destinationMontage.MontageType = MontageType.System;
                return destinationMontage;
            }
            return null;
        }

        public void ExportMontage(string path, Montage montage)
        {
            // Opened with FileMode.CreateNew, so the target path is expected not to exist yet.
            using (SafeStream stream = new SafeStream(path, FileMode.CreateNew))
            {
                SerializationHelper<Montage4> helper = new SerializationHelper<Montage4>(stream);
                helper.SafeWrite(Montage4Helper.EncodeMontage(montage), 0L);
            }
        }
    }
}
