/*
 * Reads up to 30 fixed-size external montage records from a binary file the first time Montages is
 * read, then keeps that list for the life of the context. Each slot is decoded, skipped if empty,
 * and given a fresh Guid and an order number taken from its slot position.
 */
using Common.Logging;
using Zendeza.Data.Common;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Zendeza.Data.ExternalMontage4
{
    /// <summary>
    /// Classe que representa el context de una montatge externalt
    /// </summary>
    public sealed class ExternalMontageContext4 : IExternalMontageContext
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        private const int MAX_EXTERNAL_MONTAGES = 30;
        private const int externalMontageStartID = 1001;

        private List<Montage> montages;
        private readonly string filePath;

        public ExternalMontageContext4(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Llistat de montatges externs
        /// </summary>
        public List<Montage> Montages
        {
            get
            {
                // Loads only once. An empty list from a null path or a failed read is cached too,
                // so the file is not read again.
                if (montages == null)
                    montages = DeserializeExternalMontages(filePath);
                return montages;
            }
            set { throw new NotImplementedException(); }
        }

        private List<Montage> DeserializeExternalMontages(string montagePath)
        {
            var montageResult = new List<Montage>();
            try
            {
                if (montagePath != null)
                {
                    using (var stream = new SafeStream(montagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var readerSerializationHelper = new SerializationHelper<Montage4>(stream);
                        for (var i = 0; i < MAX_EXTERNAL_MONTAGES; i++)
                        {
                            // Slot i starts at i times the Montage4 struct size. For example, slot
                            // 3 starts at three record lengths. A null decode marks an empty slot.
                            var montage = readerSerializationHelper.SafeRead(Marshal.SizeOf(typeof(Montage4))*i).DecodeMontage4();
                            if (montage == null)
                                continue;
                            // The Guid is new on each load, so the same record gets a different ID
                            // in each context.
                            montage.ID = Guid.NewGuid();
                            // The order number comes from the slot index, not the count of
                            // montages found. Slot 0 gives 1001 and slot 29 gives 1030, and
                            // skipped slots leave gaps.
                            montage.OrderNumber = externalMontageStartID + i;
                            montageResult.Add(montage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error, such as a missing file, is only logged. Montages decoded before the
                // error are still returned.
                log.ErrorFormat("ExternalMontageContext4->DeserializeExternalMontages failed: {0}", ex.ToString());
            }
            return montageResult;
        }

        public bool SaveChanges(bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }

        public void ReloadMontage(Guid id)
        {
            throw new NotImplementedException();
        }
    }
}
