/*
 * Reads and validates the fixed header of an EEG trace and offers static helpers that work on the
 * file by byte offset. The constructor reads the Header4 layout at offset 0, accepts header types
 * 3 and 4, and refuses files whose viewer code does not match the patient checksum. Static methods
 * probe the file and read or rewrite a table of video file numbers whose offset comes from the
 * header. Export helpers build a viewer file name from the patient data, copy the file and write a
 * checksum derived from that data. Each method that touches the file opens and closes its own
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Common.Logging;

using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg
{
    public class EegHeader
    {
        #region properties
        public EegFileType EegFileType { get; }
        public string FilePath { get; }
        public DateTime RecordingDate { get; }
        public PatientData PatientData { get; }
        #endregion

        #region constructor
        public EegHeader(string eegFilePath)
        {
            FilePath = eegFilePath;

            // FileShare.ReadWrite lets the header be read while another process has the file open
            // for writing.
            using (var fs = new SafeStream(eegFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var headerSerializer = new SerializationHelper<Header4>(fs);
                // Both accepted versions are read through the Header4 layout.
                var header4 = headerSerializer.SafeRead(0);

                if (header4.FileHeading != FileHeading)
                {
                    log.ErrorFormat("FileHeading is wrong: \"{0}\" instead of \"{1}\"", header4.FileHeading, FileHeading);
                    throw new InvalidDataException("Trace header corrupted or not a Zendeza EEG file");
                }

                // Only the version numbers of EegFileType.Header3 and Header4 are accepted; any
                // other value throws InvalidDataException.
                if (header4.FileVersion != ( (int)EegFileType.Header3 ) && header4.FileVersion != ( (int)EegFileType.Header4 ))
                {
                    log.ErrorFormat("File type not managed: header type {0}", header4.FileVersion);
                    throw new InvalidDataException(string.Format("File type not managed: header type {0}", header4.FileVersion));
                }

                EegFileType = (EegFileType)header4.FileVersion;
                RecordingDate = DecodeRecordingStartTime(header4);
                PatientData = new PatientData
                {
                    FirstName = header4.PatientData.FirstName,
                    LastName = header4.PatientData.LastName,
                    BirthDate = DecodePatientBirthDate(header4)
                };

                // Only the low 15 bits are compared. A masked value of 0 skips the check; any
                // other value must equal the patient ViewerChecksum field, or the file is refused.
                int actualCode = header4.ViewerCode & 0x7FFF;

                if (actualCode != 0)
                {
                    if (actualCode != header4.PatientData.ViewerChecksum)
                    {
                        throw new InvalidDataException("This EEG file cannot be open by viewer");
                    }
                }
            }
        }

        private DateTime DecodePatientBirthDate(Header4 header4)
        {
            return new DateTime(header4.PatientData.Year, header4.PatientData.Month, header4.PatientData.Day);
        }
        private DateTime DecodeRecordingStartTime(Header4 header4)
        {
            return new DateTime(header4.AcquisitionDatetime.Year, header4.AcquisitionDatetime.Month, header4.AcquisitionDatetime.Day,
                header4.AcquisitionDatetime.Hour, header4.AcquisitionDatetime.Minute, header4.AcquisitionDatetime.Second);
        }
        #endregion

        #region public functions
        /// <summary>
        /// Returns true only when the byte at offset 175 is exactly 4, whereas
        /// GetVideoDescriptorPosition accepts any value of 4 or more.
        /// </summary>
        public static bool IsEeg4(string filePath)
        {
            using (var reader = new BinaryReader(new SafeStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                reader.BaseStream.Position = 175;
                byte b = reader.ReadByte();
                if (b == 4)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Checks only the heading string; the version and viewer code are not examined.
        /// </summary>
        public static bool IsZendezaFile(string filePath)
        {
            using (var fs = new SafeStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var headerSerializer = new SerializationHelper<Header4>(fs);
                var header = headerSerializer.SafeRead(0);
                if (header.FileHeading != FileHeading)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Walks up to 1024 entries of 16 bytes from the video area offset, reading the number
        /// stored 8 bytes into each entry. The first -1 or 0 ends the list. Errors, including those
        /// from GetVideoDescriptorPosition, are logged and rethrown as InvalidDataException.
        /// </summary>
        public static List<int> ReadVideoFileNumbers(string filePath)
        {
            try
            {
                List<int> videoFileNumberList = new List<int>();
                long position = GetVideoDescriptorPosition(filePath);

                using (var reader = new BinaryReader(new SafeStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    for (int i = 0; i < 1024; i++)
                    {
                        // Example: with the area at offset P, entry 2 is read at P + 2 * 16 + 8 =
                        // P + 40.
                        reader.BaseStream.Position = (position + i * 16) + 8;
                        int videoFileNumber = reader.ReadInt32();
                        if (videoFileNumber == -1 || videoFileNumber == 0)
                            break;
                        videoFileNumberList.Add(videoFileNumber);
                    }
                }

                return videoFileNumberList;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("error while reading video file numbers into eeg trace \"{0}\". {1}", filePath, ex);
                throw new InvalidDataException("error while reading video file numbers into eeg trace \"" + filePath + "\"", ex);
            }
        }
        /// <summary>
        /// Writes each number 8 bytes into its 16-byte entry and leaves the other fields of that
        /// entry untouched. It then fills the next entry with -1 values so ReadVideoFileNumbers
        /// stops there. Example: three numbers go to P+8, P+24 and P+40, and the terminator covers
        /// P+48 to P+63. A full list of 1024 gets no terminator, and entries past the terminator
        /// are not cleared.
        /// </summary>
        public static void WriteVideoFileNumbers(string filePath, List<int> videoFileNumbers)
        {
            if (videoFileNumbers == null)
                throw new ArgumentNullException("videoFileNumbers");

            // More than 1024 numbers would run past the table, so they are refused before the file
            // is opened.
            if (videoFileNumbers.Count > 1024)
                throw new ArgumentOutOfRangeException(string.Format("too much video filenumber: max is {0}", 1024));
            
            // Called outside the try, so its own InvalidDataException reaches the caller without
            // the write-specific wrapper or log entry.
            long position = GetVideoDescriptorPosition(filePath);
            
            try
            {
                // FileShare.Read lets readers keep the file open while this writer changes it.
                using (var writer = new BinaryWriter(new SafeStream(filePath, FileMode.Open, FileAccess.Write, FileShare.Read)))
                {
                    long i = 0;
                    foreach (var videoFileNumber in videoFileNumbers)
                    {
                        writer.BaseStream.Position = (position + (i * 16)) + 8;
                        writer.Write(videoFileNumber);
                        i++;
                    }

                    if (i < 1024)
                    {
                        // set NULL the first video number next the counter
                        writer.BaseStream.Position = position + (i * 16);
                        writer.Write(-1);   // start"dvideo" (0)
                        writer.Write(-1);   // position second
                        writer.Write(-1);   // filenumber (not in header type 3)
                        writer.Write(-1);   // frequency framerate
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("error while writing video file numbers into eeg trace \"{0}\". {1}", filePath, ex);
                throw new InvalidDataException("error while writing video file numbers into eeg trace \"" + filePath + "\"", ex);
            }
        }
        /// <summary>
        /// Validates the file before returning the video area offset. The name must contain "eeg_"
        /// and the extension "trc", compared in lower case. The file must be at least 6144 bytes,
        /// the byte at offset 175 at least 4, and the 8 bytes at offset 352 must contain DVIDEO.
        /// The offset is the Int32 at 360, and every failure is rethrown as InvalidDataException.
        /// </summary>
        private static long GetVideoDescriptorPosition(string filePath)
        {
            try
            {
                string extension = Path.GetExtension(filePath)?.ToLower();
                string name = Path.GetFileName(filePath)?.ToLower();
                // The name check is skipped only when Path returns null for the extension or the
                // file name.
                if (extension != null && name != null)
                {
                    if (!name.Contains("eeg_") || !extension.Contains("trc"))
                        throw new InvalidOperationException("bad file type (it is not a eeg trace file)");
                }

                using (var reader = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    if ((int)reader.BaseStream.Length < 6144)
                        throw new InvalidDataException("file header may be corrupt (length < 6144 bytes");

                    // check if the header version is major or equal to 4
                    reader.BaseStream.Position = 175;
                    if (reader.ReadByte() < 4)
                        throw new InvalidOperationException("can process only header type 4 or newer");

                    // check if the descriptor exists
                    reader.BaseStream.Position = 352;
                    string s = Encoding.ASCII.GetString(reader.ReadBytes(8));
                    if (!s.ToUpper().Contains("DVIDEO"))
                        throw new InvalidDataException("video descriptor not found");

                    // get the position of the descriptor from proper 360 field (got by so file structure)
                    reader.BaseStream.Position = 360;
                    long position = reader.ReadInt32();

                    return position;
                }
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("error while reading the position of DVIDEO area of eeg trace \"" + filePath + "\"", ex);
            }
        }

        /// <summary>
        /// Any error from reading the table propagates to the caller, and an empty table gives
        /// false.
        /// </summary>
        public static bool IsVideoAssociated(string filePath, int videoID)
        {
            List<int> videoFileNumbers = ReadVideoFileNumbers(filePath);
            return videoFileNumbers.Contains(videoID);
        }

        /// <summary>
        /// Overwrites the PatientData names with the given ones, so a later
        /// WriteExportViewerChecksum uses them. The result is up to three letters of the last name
        /// and up to three of the first name. Then come the birth date as ddMMyyyy, a hyphen, the
        /// recording time as ddMMyyyyHHmmss and the .vwr extension. Example: "Abcde" and "Fg" give
        /// "AbcFg" before the dates.
        /// </summary>
        public string ExportViewerFileName(string firstName, string lastName)
        {
            if (firstName != PatientData.FirstName)
            {
                PatientData.FirstName = firstName;
            }
            if (lastName != PatientData.LastName)
            {
                PatientData.LastName = lastName;
            }

            string surname = TrimName(PatientData.LastName);
            string name = TrimName(PatientData.FirstName);
            string birthdate = PatientData.BirthDate.ToString("ddMMyyyy");
            string datePlusTime = RecordingDate.ToString("ddMMyyyyHHmmss");

            return surname + name + birthdate + "-" + datePlusTime + ".vwr";
        }
        /// <summary>
        /// Takes the first three characters, or all of them when the name is shorter; an empty
        /// string gives an empty result.
        /// </summary>
        private static string TrimName(string name)
        {
            string output = "";
            int outputLenght = 3;
            if (name.Length < 3)
            {
                outputLenght = name.Length;
            }

            for (int i = 0; i < outputLenght; i++)
            {
                output += name[i].ToString();
            }

            return output;
        }
        /// <summary>
        /// Copies only when overwrite is set or the target is missing, then clears the ReadOnly
        /// attribute that the copy may carry over from the source.
        /// </summary>
        public void CreateExportViewerFile(string exportfilePath, bool overwrite)
        {
            if (overwrite || !File.Exists(exportfilePath))
            {
                File.Copy(FilePath, exportfilePath, overwrite);

                // reset attributes
                var attributes = File.GetAttributes(exportfilePath);
                attributes &= ~FileAttributes.ReadOnly;
                File.SetAttributes(exportfilePath, attributes);
            }
        }
        /// <summary>
        /// Adds the birth day, the month and the years after 1900 to the ASCII codes of the first
        /// three letters of the last and first names. The total is stored as two little-endian
        /// bytes at offset 160 of the file at FilePath. Example: a date part of 114 and letter
        /// codes totalling 400 give 514, written as bytes 2 and 2. A name shorter than three
        /// characters makes Substring throw.
        /// </summary>
        public void WriteExportViewerChecksum()
        {
            int sum = PatientData.BirthDate.Day + PatientData.BirthDate.Month + (PatientData.BirthDate.Year - 1900);
            byte[] bLastName = Encoding.ASCII.GetBytes(PatientData.LastName.Substring(0, 3));
            byte[] bFirstName = Encoding.ASCII.GetBytes(PatientData.FirstName.Substring(0, 3));

            int checksum = bLastName[0] + bLastName[1] + bLastName[2] + bFirstName[0] + bFirstName[1] + bFirstName[2] + sum;
            byte[] checksumarr = new byte[2];
            checksumarr[0] = Convert.ToByte(checksum % 256);
            checksumarr[1] = Convert.ToByte(checksum / 256);

            SafeStream fsExportViewer = new SafeStream(FilePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
            using (var writer = new BinaryWriter(fsExportViewer))
            {
                writer.BaseStream.Position = 160;
                writer.Write(checksumarr);
            }
            fsExportViewer.Close();
        }
        #endregion

        #region public fields
        /// <summary>
        /// Compared with the heading field of every header read here and in EegFileContext3.
        /// </summary>
        public static readonly string FileHeading = "* ZENDEZA  Brain-Quick file *";
        #endregion

        #region private fields
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        #endregion
    }
}
