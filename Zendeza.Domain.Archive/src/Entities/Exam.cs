/*
 * Represents one patient exam with its files, flag fields and comment, and connects those files to
 * a storage resource. Connect stores the current resource, resource list, storages and archive
 * name and passes them to every exam file. After that, Reconnect can swap storages and
 * GetRandomFileName can use the stored resource. Rv_8 doubles as a transfer lock:
 * TryLockForTransfer sets it atomically and BackgroundTransferUnlock clears it. Several accessors,
 * Date and the doctor names among them, read the primary file, and ControlPrimary keeps that
 * choice to a single file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;



namespace Zendeza.Domain.Archive.Entities
{
    public class Exam : IEquatable<Exam>
    {
        #region private
        /// <summary>
        /// Set only by Connect. The four fields below keep what the last effective Connect
        /// received, and Disconnect leaves them in place.
        /// </summary>
        private List<Resource> resources;

        private Resource resource;

        private List<Storage> storages;

        private string archiveName;
        #endregion

        public int ID
        {
            get;
            set;
        }

        public int PatientID
        {
            get;
            set;
        }

        public virtual Patient Patient
        {
            get;
            set;
        }


        public virtual ICollection<ExamFile> ExamFiles
        {
            get;
            set;
        }

        //EXAM
        public string Code
        {
            get;
            set;
        }

        public bool Rv_1
        {
            get;
            set;
        }

        public bool Rv_2
        {
            get;
            set;
        }

        public bool Rv_3
        {
            get;
            set;
        }

        public bool Rv_4
        {
            get;
            set;
        }

        public bool Rv_5
        {
            get;
            set;
        }

        public bool Rv_6
        {
            get;
            set;
        }

        public bool Rv_7
        {
            get;
            set;
        }

        public bool Rv_8
        {
            get;
            set;
        }


        //Linked to Markers
        public int MarkerID
        {
            get;
            set;
        }

        public virtual Marker Marker
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }

        public bool IsConnected
        {
            get;
            private set;
        }

        /// <summary>
        /// Defaults are an empty code and comment, every flag false, marker ID 3 and patient ID 0.
        /// </summary>
        public Exam() : this("", false, false, false, false, false, false, false, false,"", 3, 0)
        {
        }

        /// <summary>
        /// Guards only the test-and-set in TryLockForTransfer. IsLocked and
        /// BackgroundTransferUnlock read and write Rv_8 without taking it.
        /// </summary>
        readonly object syncOnbject = new object();

        public Exam(string code, bool rv_1, bool rv_2, bool rv_3, bool rv_4, bool rv_5, bool rv_6, bool rv_7, bool rv_8, string comment, int markerID, int patientID)
        {
            Code = code;
            Rv_1 = rv_1;
            Rv_2 = rv_2;
            Rv_3 = rv_3;
            Rv_4 = rv_4;
            Rv_5 = rv_5;
            Rv_6 = rv_6;
            Rv_7 = rv_7;
            Rv_8 = rv_8;
            Comment = comment;
            MarkerID = markerID;
            PatientID = patientID;
        }

        /// <summary>
        /// Copies the same fields as DuplicateTo. ID, Patient, Marker and ExamFiles are not carried
        /// over.
        /// </summary>
        public Exam(Exam previousExam) : this(previousExam.Code, previousExam.Rv_1, previousExam.Rv_2, previousExam.Rv_3, previousExam.Rv_4, previousExam.Rv_5, previousExam.Rv_6, previousExam.Rv_7, previousExam.Rv_8, previousExam.Comment, previousExam.MarkerID,previousExam.PatientID) { }


        /// <summary>
        /// Overwrites the target's code, flags, comment, marker ID and patient ID. The target's ID,
        /// Patient and files are left as they were.
        /// </summary>
        public void DuplicateTo(Exam exam)
        {
            exam.Code = Code;
            exam.Rv_1 = Rv_1;
            exam.Rv_2 = Rv_2;
            exam.Rv_3 = Rv_3;
            exam.Rv_4 = Rv_4;
            exam.Rv_5 = Rv_5;
            exam.Rv_6 = Rv_6;
            exam.Rv_7 = Rv_7;
            exam.Rv_8 = Rv_8;
            exam.Comment = Comment;
            exam.MarkerID = MarkerID;
            exam.PatientID = PatientID;
        }

        public bool IsLocked
        {
            get
            {
                return Rv_8;
            }
        }

        /// <summary>
        /// Returns true only for the caller that flips Rv_8 from false to true. A second caller, or
        /// any call while the exam is already locked, gets false and changes nothing.
        /// </summary>
        public bool TryLockForTransfer()
        {
            lock (syncOnbject)
            {
                if (Rv_8)
                    return false;
                Rv_8 = true;
                return true;
            }
        }

        /// <summary>
        /// Clears Rv_8 no matter who set it, so a later TryLockForTransfer can succeed again.
        /// </summary>
        public void BackgroundTransferUnlock()
        {
            Rv_8 = false;
        }

        public override string ToString()
        {
            // The date part appears only when ExamFiles is set and a primary file exists. It is
            // formatted with the invariant culture, so the output does not vary by locale.
            return "ID=" + ID.ToString() + ", patient=" + (this.Patient != null ? this.Patient.ToString() : "<undefined>") + ", rec. date=" + (this.ExamFiles != null && this.PrimaryFile != null ? this.Date.ToString(CultureInfo.InvariantCulture) : "<undefined>");
        }

        public List<ExamFile> GetFilesCanPerformTransfer(Resource resource)
        {
            // Each call builds a new list from ExamFiles, so changing the result does not change
            // the exam's own collection.
            return ExamFiles.ToList().FindAll(f => f.CanPerformTransfer(resource));
        }

        public List<ExamFile> GetFilesCanPerformArchiving(Resource resource)
        {
            return ExamFiles.ToList().FindAll(f => f.CanPerformArchiving(resource));
        }

        public List<ExamFile> GetReportExamFiles()
        {
            return ExamFiles.Where(f => f.IsReport).ToList();
        }

        public List<ExamFile> GetEegExamFiles()
        {
            return ExamFiles.Where(f => f.IsEeg).ToList();
        }

        /// <summary>
        /// Uses the resource stored by Connect rather than a parameter. Before the first Connect
        /// that field is still null.
        /// </summary>
        public string GetRandomFileName(Types.ExamFileTypeId type)
        {
            return this.Patient.GetRandomFileName(resource, type);
        }

        public string GetRelativePath(Resource resource)
        {
            return this.Patient.GetRelativePath(resource);
        }

        /// <summary>
        /// Combines the given folder with the patient's relative path, which is chosen by the
        /// isJetProvider flag.
        /// </summary>
        public string GetExamFullPath(string resourceFolder, bool isJetProvider)
        {
            return Path.Combine(resourceFolder, Patient.GetRelativePath(isJetProvider));
        }



        /// <summary>
        /// Roots the patient's relative path for the given resource under that resource's
        /// PathResource folder.
        /// </summary>
        public string GetExamFullPath(Resource resource)
        {
            return Path.Combine(resource.PathResource, GetRelativePath(resource));
        }

        /// <summary>
        /// Picks one primary file: the lowest ExamFileType.Priority wins, ties go to the lowest ID,
        /// and every other file is cleared. For example, files (priority 2, ID 5), (1, 9) and (1,
        /// 3) sort so that ID 3 becomes primary and IDs 9 and 5 do not. An exam with no files is
        /// left unchanged.
        /// </summary>
        public void ControlPrimary()
        {
            List<ExamFile> examFiles = ExamFiles.OrderBy(f => f.ExamFileType.Priority).ThenBy(f => f.ID).ToList();
            if (examFiles.Count == 0)
                return;
            if (!examFiles.First().Primary)
                examFiles.First().Primary = true;
            for (int i = 1; i < examFiles.Count; i++)
            {
                examFiles[i].Primary = false;
            }
        }
        private static readonly Common.Logging.ILog log = Common.Logging.LogManager.GetCurrentClassLogger();

        public void Connect(Resource resource, List<Resource> resources, List<Storage> storages, string archiveName)
        {
            // Logs before the IsConnected test, so repeated calls still log. An exam that is
            // already connected keeps the resource and lists from its first Connect.
            log.DebugFormat("Exam Connect ID={0} res={1}", ID, resource.Description);
            if (IsConnected)
                return;
            this.resources = resources;
            this.resource = resource;
            this.storages = storages;
            this.archiveName = archiveName;
            foreach (ExamFile examFile in this.ExamFiles)
            {
                examFile.Connect(resource, resources, storages, archiveName);
            }
            IsConnected = true;
        }

        /// <summary>
        /// Connects only the primary file. It neither stores the arguments nor sets IsConnected, so
        /// Reconnect and GetRandomFileName see no change. The exam must already have a primary
        /// file.
        /// </summary>
        public void ConnectPrimaryOnly(Resource resource, List<Resource> resources, List<Storage> storages, string archiveName)
        {
            this.PrimaryFile.Connect(resource, resources, storages, archiveName);
        }

        /// <summary>
        /// Only a connected exam takes the new storages. The resource, resource list and archive
        /// name from Connect stay as they were.
        /// </summary>
        public void Reconnect(List<Storage> storages)
        {
            if (!this.IsConnected)
                return;
            this.storages = storages;
            foreach (ExamFile examFile in this.ExamFiles)
            {
                examFile.Reconnect(storages);
            }
        }

        /// <summary>
        /// Only clears the flag, so a later Connect runs in full again and replaces the stored
        /// references.
        /// </summary>
        public void Disconnect()
        {
            IsConnected = false;
        }

        /// <summary>
        /// Compares Rv_1 to Rv_7, Comment, Patient and the files, but not ID, Code, MarkerID or the
        /// Rv_8 lock flag, so locking an exam never changes its equality. The file counts must
        /// match, and each file here must equal some file in the other exam, in any order. Two null
        /// patients count as equal.
        /// </summary>
        public bool Equals(Exam other)
        {
            if (other is null)
                return false;
            if (this.Rv_1 != other.Rv_1)
                return false;
            if (this.Rv_2 != other.Rv_2)
                return false;
            if (this.Rv_3 != other.Rv_3)
                return false;
            if (this.Rv_4 != other.Rv_4)
                return false;
            if (this.Rv_5 != other.Rv_5)
                return false;
            if (this.Rv_6 != other.Rv_6)
                return false;
            if (this.Rv_7 != other.Rv_7)
                return false;
            if (this.Comment != other.Comment)
                return false;
            if (this.Patient is null ? !(other.Patient is null) : !this.Patient.Equals(other.Patient)) return false;
            if (this.ExamFiles.Count != other.ExamFiles.Count)
                return false;
            foreach (ExamFile examFileThis in this.ExamFiles)
            {
                if (other.ExamFiles.FirstOrDefault(f => examFileThis.Equals(f)) is null)
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            Exam other = obj as Exam;
            if (other is null)
                return false;
            return Equals(other);
        }

        /// <summary>
        /// Mixes in the same fields Equals compares, starting at 17 and scaling by 23. A null
        /// Patient or Comment is skipped.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 17;
            result = result * 23 + Rv_1.GetHashCode();
            result = result * 23 + Rv_2.GetHashCode();
            result = result * 23 + Rv_3.GetHashCode();
            result = result * 23 + Rv_4.GetHashCode();
            result = result * 23 + Rv_5.GetHashCode();
            result = result * 23 + Rv_6.GetHashCode();
            result = result * 23 + Rv_7.GetHashCode();
            if (this.Patient != null)
                result = result * 23 + this.Patient.GetHashCode();
            if (this.Comment != null)
                result = result * 23 + this.Comment.GetHashCode();
            foreach (ExamFile examFile in this.ExamFiles)
            {
                result = result * 23 * examFile.GetHashCode();
            }
            return result;
        }

        #region Attributes accessors with file connection
        /// <summary>
        /// Each file accessor in this region returns the first matching file, or null when none
        /// matches.
        /// </summary>
        public ExamFile EventFile
        {
            get { return this.ExamFiles.FirstOrDefault(f => f.IsEventsFile); }
        }

        public ExamFile AnalyserDataFile
        {
            get { return this.ExamFiles.FirstOrDefault(f => f.IsAnalyserDataFile); }
        }

        /// <summary>
        /// Gets the primary file.
        /// </summary>
        public ExamFile PrimaryFile
        {
            // Null when no file is flagged primary. When files exist, ControlPrimary makes sure
            // exactly one of them is flagged.
            get { return this.ExamFiles.FirstOrDefault(f => f.Primary); }
        }

        public DateTime Date
        {
            // Date and the two doctor-name accessors below go through PrimaryFile and need it to
            // be present.
            get { return this.PrimaryFile.Date; }
        }

        public string ExamDoctorFirstName
        {
            get
            {
                return this.PrimaryFile.Doctor.FirstName;
            }
        }

        public string ExamDoctorLastName
        {
            get
            {
                return this.PrimaryFile.Doctor.LastName;
            }
        }

        public bool HasVideo
        {
            get { return this.ExamFiles.Any(f => f.IsVideo); }
        }

        public bool HasReport
        {
            get
            {
                // Counts both ordinary and EMG report files.
                return this.ExamFiles.Any(f => ((f.IsReport) || (f.IsReportEmg)));
            }
        }

        public bool HasAnalysis
        {
            get
            {
                return this.ExamFiles.Any(f => f.IsAnalyserDataFile);
            }
        }

        public bool HasEvents
        {
            get
            {
                return this.ExamFiles.Any(f => f.IsEventsFile);
            }
        }
        #endregion
    }
}
