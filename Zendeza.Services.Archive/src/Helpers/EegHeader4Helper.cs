/*
 * Matches incoming patients, exams and exam files against an archive database, creates storage
 * rows, and rewrites the list of video file numbers kept in the header of EEG trace files.
 * GetEqualsPatient is the first step of every exam lookup here, and it can update and save the
 * matched patient row as a side effect. For EEG files, GetVideoDescriptorPosition checks the file
 * and finds the video descriptor. ReadVideoFileNumbers and WriteVideoFileNumbers read and replace
 * the slot values there, and the two Adjust methods turn old file IDs into new ones between a read
 * and a write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Logging;
using Zendeza.Domain.Archive;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Services.Archive.Helpers
{
    /// <summary>
    /// Extension methods on ArchiveContext and Exam that find an archived counterpart of an
    /// in-memory patient or exam.
    /// </summary>
    public static class ArchiveContextExtensions
    {

        public static bool IsEqualInArchive(this Exam exam, Data.Archive.ArchiveContext archiveContext)
        {
            // A null context short-circuits to a null patient, so the method returns false. Any
            // match can also save patient changes through GetEqualsPatient.
            var patientOfExam = archiveContext?.GetEqualsPatient(exam.Patient);
            if (patientOfExam == null)
            {
                return false;
            }
            // The patient's exams are loaded first, and Equals then runs in memory, so the
            // comparison is whatever Exam.Equals defines rather than a SQL predicate.
            return archiveContext.Exams.Where(e => e.Patient.ID == patientOfExam.ID).ToList().FirstOrDefault(e => e.Equals(exam)) != null;
        }
        public static Patient GetEqualsPatient(this Data.Archive.ArchiveContext archiveContext, Patient patient)
        {
            // With the ID1 option on and a non-empty code, the code is the key: one row with that
            // code is refreshed from the incoming names and birth date. With no row for that code,
            // a single code-less row with the same names and birth date adopts the code. Two or
            // more rows with the code throw. Otherwise only names and birth date are compared.
            if (Domain.Archive.Globals.DbOptions.OptId1AsPrimaryKeyEnabled && patient.PatientCode1 != string.Empty)
            {
                List<Patient> eqPatient = archiveContext.Patients.Where(p => p.PatientCode1 == patient.PatientCode1).ToList();
                if (eqPatient.Count == 0)
                {
                    eqPatient = archiveContext.Patients.Where(
                        p => (p.PatientCode1 == string.Empty) && p.FirstName == patient.FirstName && p.LastName == patient.LastName && p.BirthDate == patient.BirthDate).ToList();
                    // Zero or several code-less candidates give no match, so a homonym is never
                    // picked at random.
                    if (eqPatient.Count != 1)
                    {
                        return null;
                    }
                    var retPatient = eqPatient.First();
                    retPatient.PatientCode1 = patient.PatientCode1;
                    retPatient.LastName = patient.LastName;
                    retPatient.FirstName = patient.FirstName;
                    retPatient.BirthDate = patient.BirthDate;
                    // Saving here writes the patient update at once, before the caller does
                    // anything with the result.
                    archiveContext.SaveChanges();
                    return retPatient;
                }
                if (eqPatient.Count == 1)
                {
                    var retPatient = eqPatient.First();
                    retPatient.LastName = patient.LastName;
                    retPatient.FirstName = patient.FirstName;
                    retPatient.BirthDate = patient.BirthDate;
                    archiveContext.SaveChanges();
                    return retPatient;
                }
                throw new InvalidOperationException("Found more patients with same ID1 (OptId1AsPrimaryKeyEnabled enabled");
            }
            // Without the ID1 rule, the first row with equal first name, last name and birth date
            // is returned, or null when there is none.
            return archiveContext.Patients.FirstOrDefault(p => p.FirstName == patient.FirstName && p.LastName == patient.LastName && p.BirthDate == patient.BirthDate);
        }
        public static Exam GetExamPresentInArchive(this Exam exam, Data.Archive.ArchiveContext archiveContext)
        {
            if (archiveContext == null)
            {
                return null;
            }
            // Each exam file is tried in turn, and the first one that matches returns its owning
            // exam. An exam with no files returns null.
            foreach (var item in exam.ExamFiles)
            {
                // The patient lookup repeats for every file. If it fails, the method returns null
                // without checking the remaining files.
                var patientOfExam = archiveContext.GetEqualsPatient(exam.Patient);
                if (patientOfExam == null)
                {
                    return null;
                }
                // Avvio della query su database non filtrata per rv1-7 e Comment
                // in quanto per alcune tabelle (tra cui Exams) il database
                // condvertirebbe NULL in "" o viceversa, il che renderebbe
                // inservibile l'Index di unicità univoca per tali colonne
                // Filtrare anche rv1-7 e Comment invece avrebbe tolto i vantaggi
                // dell'Index stesso
                //
                // Dopo questa prima query, quindi, restringiamo il tutto ai 
                // restanti campi (inclusi i campi a scelta della licenza)
                var exf = archiveContext.ExamFiles
                    .Where(f => (f.Exam.Patient.ID == patientOfExam.ID && f.Date == item.Date))
                    .ToList()
                    .FindAll(f => f.Equals(item))
                    .FirstOrDefault(f => f.Exam.Rv_1 == exam.Rv_1 && f.Exam.Rv_2 == exam.Rv_2 && f.Exam.Rv_3 == exam.Rv_3 && f.Exam.Rv_4 == exam.Rv_4 && f.Exam.Rv_5 == exam.Rv_5 && f.Exam.Rv_6 == exam.Rv_6 && f.Exam.Rv_7 == exam.Rv_7 && f.Exam.Comment == exam.Comment);
                if (exf != null)
                {
                    return exf.Exam;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns true when an exam of the same archived patient is equal to this exam, by the
        /// same in-memory Equals check as IsEqualInArchive.
        /// </summary>
        public static bool IsAlreadyInStorage(this Exam exam, Data.Archive.ArchiveContext archiveContext)
        {
            if (archiveContext == null)
            {
                return false;
            }
            var patientOfExam = archiveContext.GetEqualsPatient(exam.Patient);
            if (patientOfExam == null)
            {
                return false;
            }
            return archiveContext.Exams.Where(e => e.Patient.ID == patientOfExam.ID).ToList().FirstOrDefault(e => e.Equals(exam)) != null;
        }
        public static Storage AddStorage(this Data.Archive.ArchiveContext archiveContext)
        {
            // Name starts empty because the ID used to build it exists only after the first save.
            var storage = new Storage { Version = "1.00", Name = "", ArchName = " Zendeza" };
            archiveContext.Storages.Add(storage);
            archiveContext.SaveChanges();
            // Assegnazione nome di storage: dopo il salvataggio c'e' l'ID di archiviazione del database e possiamo usarlo
            // (Questo evita conflitti mentre operazioni concorrenti cercano nomi inzialmente "liberi" per la cartella dello storage)
            var newId = storage.ID;
            var newStorageName = newId.ToString();
            // This check runs after the first save, so the new row is in the table, but its empty
            // name cannot equal the digits of an ID.
            if (archiveContext.Storages.FirstOrDefault(s => s.Name == newStorageName) == null)
            {
                // primo tentativo: usiamo l'ID di storage
                storage.Name = storage.ID.ToString();
            }
            else
            {
                // collisione: scegliamo un nome casuale [Qui vale ancora il commento precedente]
                storage.Name = storage.ID + "_" + Framework.Utility.StringUtility.RandomString(10);
            }
            // A second save stores the final name. Between the two saves, the row exists with an
            // empty name.
            archiveContext.SaveChanges();
            return storage;
        }
    }

    /// <summary>
    /// Reads and rewrites the video file number slots in EEG trace headers, so that the numbers
    /// point to exam file IDs in the target archive.
    /// </summary>
    public sealed class EegHeader4Helper
    {
        /// <summary>
        /// Upper bound on descriptor slots, used both as the read limit and as the largest list
        /// that can be written.
        /// </summary>
        private const int maxVideoFiles = 1024;
        private static readonly ILog log = LogManager.GetCurrentClassLogger();

        public static List<ExamFile> AdjustVideoHeaderFromConversionDictionary(List<ExamFile> examFileToModify, string resourceFolder, Dictionary<ExamFile, ExamFile> examFileConversionDictionary)
        {
            // The returned list is the converted files, and only those flagged IsEeg have their
            // headers rewritten.
            var retVal = examFileConversionDictionary.Values.ToList();
            foreach (var examFile in retVal.FindAll(f => f.IsEeg))
            {
                var fileName = examFile.GetUnconnectedFullPath(resourceFolder);
                try
                {
                    var videoFileNumbers = ReadVideoFileNumbers(fileName);
                    var fileNumberConversions = new List<int>();
                    foreach (var item in videoFileNumbers)
                    {
                        // A header number is an old ExamFile ID, mapped through the file that had
                        // that ID to its converted counterpart's ID. For example, stored [5, 9],
                        // with file 5 converted to ID 105 and no file 9, gives [105].
                        var external = examFileToModify.FirstOrDefault(f => f.ID == item);
                        if (external != null)
                        {
                            fileNumberConversions.Add(examFileConversionDictionary[external]
                                .ID);
                        }
                        else
                        {
                            // Unmatched numbers are dropped, so the rewritten list is shorter and
                            // later slots move up.
                            log.WarnFormat("[TransferProcessor.ModifyExamFileSystem] Missing Video File with ID={0}", item);
                        }
                    }
                    WriteVideoFileNumbers(fileName, fileNumberConversions);
                }
                catch (Exception ex)
                {
                    // Errors are logged per file and not rethrown, so one unreadable trace does
                    // not stop the others. This includes a converted file missing from the
                    // dictionary keys.
                    log.ErrorFormat("[TransferProcessor.ModifyExamFileSystem] Eeg4 header error; file=\"{0}\". Exception: {1}", fileName, ex.ToString());
                }
            }

            return retVal;
        }
        internal static void AdjustVideoHeaderFromTempID(ExamFile examFile, Exam exam)
        {
            // Only a header byte exactly equal to 4 is rewritten here. GetVideoDescriptorPosition
            // accepts 4 or more.
            if (!IsEeg4(examFile.FullPath))
            {
                return;
            }
            var videoFileNumbers = ReadVideoFileNumbers(examFile.FullPath);
            var fileNumberConversions = new List<int>();
            foreach (var item in videoFileNumbers)
            {
                // Header numbers are TempIDs assigned before saving, and they are replaced with
                // the IDs the files received.
                var external = exam.ExamFiles.FirstOrDefault(f => f.TempID == item);
                if (external != null)
                {
                    fileNumberConversions.Add(external.ID);
                }
                else
                {
                    log.WarnFormat("[AdjustVideoHeaderFromTempID] Missing Video File with ID={0}", item);
                }
            }
            WriteVideoFileNumbers(examFile.FullPath, fileNumberConversions);
        }

        private static bool IsEeg4(string filePath)
        {
            using (var br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                br.BaseStream.Position = 175;
                return br.ReadByte() == 4;
            }
        }
        public static List<int> ReadVideoFileNumbers(string filePath)
        {
            try
            {
                var retVal = new List<int>();
                var position = GetVideoDescriptorPosition(filePath);
                using (var br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    for (int videoFileOffset = 0; videoFileOffset < maxVideoFiles; ++videoFileOffset)
                    {
                        // Each slot is 16 bytes, and its number sits 8 bytes in. With the
                        // descriptor at 1000, slot 2 is read at 1000 + 32 + 8 = 1040.
                        br.BaseStream.Position = position + videoFileOffset * 16 + 8;
                        var value = br.ReadInt32();
                        // Either -1 or 0 ends the list, so neither value can ever be returned as a
                        // file number.
                        if (value == -1 || value == 0)
                        {
                            break;
                        }
                        retVal.Add(value);
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("error while reading video file numbers into eeg trace \"{0}\". {1}", filePath, ex);
                throw new InvalidDataException("error while reading video file numbers into eeg trace \"" + filePath + "\"", ex);
            }
        }
        public static void WriteVideoFileNumbers(string filePath, List<int> videoFileNumbers)
        {
            if (videoFileNumbers == null)
            {
                throw new ArgumentNullException(nameof(videoFileNumbers));
            }
            if (videoFileNumbers.Count == 0)
            {
                // An empty list returns before the file is opened, so the slots already in the
                // header stay as they are.
                return;
            }
            if (videoFileNumbers.Count > maxVideoFiles)
            {
                throw new ArgumentOutOfRangeException(string.Format("too much video filenumber: max is {0}", maxVideoFiles));
            }
            // This call is outside the try, so its own InvalidDataException reaches the caller
            // without the writing message.
            var position = GetVideoDescriptorPosition(filePath);
            try
            {
                using (var bw = new BinaryWriter(File.Open(filePath, FileMode.Open, FileAccess.Write, FileShare.Read)))
                {
                    long i = 0;
                    foreach (var value in videoFileNumbers)
                    {
                        bw.BaseStream.Position = position + i * 16 + 8;
                        bw.Write(value);
                        ++i;
                    }
                    // A -1 after the last number ends the list for ReadVideoFileNumbers. With all
                    // 1024 slots used, no terminator fits, and the reader stops at the slot limit
                    // instead.
                    if (i < maxVideoFiles)
                    {
                        bw.BaseStream.Position = position + i * 16 + 8;
                        bw.Write(-1);
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("error while writing video file numbers into eeg trace \"{0}\". {1}", filePath, ex);
                throw new InvalidDataException("error while writing video file numbers into eeg trace \"" + filePath + "\"", ex);
            }
        }
        private static long GetVideoDescriptorPosition(string filePath)
        {
            try
            {
                var fileExt = Path.GetExtension(filePath)?.ToLower();
                var filename = Path.GetFileName(filePath)?.ToLower();
                // The name must contain "eeg_" and the extension "trc", in any case. When either
                // part is null, this check is skipped.
                if (fileExt != null && filename != null && (!filename.Contains("eeg_") || !fileExt.Contains("trc")))
                {
                    throw new InvalidOperationException("bad file type (it is not a eeg trace file)");
                }
                using (var br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    // Files shorter than 6144 bytes are rejected before any fixed offset is read.
                    if (br.BaseStream.Length < 6144)
                    {
                        throw new InvalidDataException("file header may be corrupt (length < 6144 bytes");
                    }
                    br.BaseStream.Position = 175;
                    if (br.ReadByte() < 4)
                    {
                        throw new InvalidOperationException("can process only header type 4 or newer");
                    }
                    br.BaseStream.Position = 352;
                    // The 8 ASCII bytes at 352 must contain "DVIDEO" in any case before the 32-bit
                    // value at 360 is taken as the descriptor's byte offset.
                    if (!Encoding.ASCII.GetString(br.ReadBytes(8)).ToUpper().Contains("DVIDEO"))
                    {
                        throw new InvalidDataException("video descriptor not found");
                    }
                    br.BaseStream.Position = 360;
                    return br.ReadInt32();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the checks above, is wrapped in one
                // InvalidDataException naming the file.
                throw new InvalidDataException("error while reading the position of DVIDEO area of eeg trace \"" + filePath + "\"", ex);
            }
        }
    }
}
