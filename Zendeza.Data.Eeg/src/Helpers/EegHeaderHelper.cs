/*
 * Reads the header of an EEG file, which is opened read-only while others may still write to it,
 * after checking that the file is at least headerLength bytes long. Both public methods share
 * DecodeVersion, which reads a single byte at a fixed offset as the header version.
 * GetZendezaFileType casts that byte to EegFileType and lets errors propagate, while
 * GetEegBasicInformation logs any failure instead of throwing.
 */
using Common.Logging;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.IO;

namespace Zendeza.Data.Eeg.Helpers
{
    public static class EegHeaderHelper
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        const string fileHeading = "* ZENDEZA  Brain-Quick file *";

        /// <summary>
        /// Shorter files are rejected before any read. The version byte at offsetHeaderType (175)
        /// is the last byte inside this minimum length, so reading it stays within the file.
        /// </summary>
        private static int headerLength = 176;
        private static int titleSize = 30;
        private static int offsetHeaderType = 175;

        public static EegFileType GetZendezaFileType(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            using (var stream = new SafeStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                if (reader.BaseStream.Length < EegHeaderHelper.headerLength)
                {
                    throw new InvalidDataException("file header may be corrupt (invalid header length)");
                }

                int version = DecodeVersion(reader);

                // Any byte value from 0 to 255 is cast, whether or not EegFileType defines a
                // member for it.
                return (EegFileType)version;
            }
        }


        public static void GetEegBasicInformation(string filePath,
            out int headerType,
            out DateTime recordingTime,
            out DateTime beginTime,
            out DateTime endTime)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            // These presets leave every out value assigned on all paths, including the logged
            // failure below. A headerType of -1 means the version was never read.
            headerType = -1;
            recordingTime = default(DateTime);
            beginTime = default(DateTime);
            endTime = default(DateTime);

            try
            {
                using (var stream = new SafeStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    if (reader.BaseStream.Length < EegHeaderHelper.headerLength)
                    {
                        throw new InvalidDataException("file header may be corrupt (invalid header length)");
                    }

                    int headerVersion = DecodeVersion(reader);
                    headerType = headerVersion;

                    // Sono supportate solo le versione 3 e 4
                    if (headerVersion < 3 || headerVersion > 4)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}->{1} failed: {2}", "EegHeaderHelper", "GetEegBasicInformation", ex.ToString());
            }
        }


        static int DecodeVersion(BinaryReader reader)
        {
            // The seek is absolute, so the reader's earlier position does not matter.
            reader.BaseStream.Position = offsetHeaderType;
            return reader.ReadByte();
        }

        static List<Electrode> DecodeActiveElectrodes(BinaryReader reader, int headerVersion, List<int> indexes)
        {
            var electrodeIndexes = indexes;
            var electrodes = new List<Electrode>(electrodeIndexes.Count);
            return electrodes;
        }
    }
}
