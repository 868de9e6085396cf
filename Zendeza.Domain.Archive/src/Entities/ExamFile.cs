/*
 * Holds one exam file record and works out where the file is on disk. Connect stores the resource
 * and storage list that Reconnect then uses to set FullPath and CanOpen, preferring the local copy
 * under the resource folder over an archived copy in a storage; Reconnect can run again when
 * storages change. The Adjust methods rewrite PathLocal and PathArchive when a file is renamed or
 * archived, and the Can and Is helpers test the disk before transfers. Equality compares file
 * content fields, not IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zendeza.Domain.Archive.Types;

namespace Zendeza.Domain.Archive.Entities
{
    /// <summary>
    /// One file of an exam (table T_File): kept in the resource folder (PathLocal) and/or in a
    /// storage (PathArchive). Connect resolves its full path and whether it can be opened.
    /// </summary>
    public class ExamFile : IEquatable<ExamFile>
    {
        /// <summary>
        /// Set by Connect and reused by Reconnect and AdjustLocalPathFromInternalID; null until
        /// Connect runs.
        /// </summary>
        private Resource resource;
        private List<Storage> storages;

        public int ID { get; set; }
        public int ExamID { get; set; }
        public virtual Exam Exam { get; set; }
        public int? StorageID { get; set; }
        public virtual Storage Storage { get; set; }
        public bool Primary { get; set; }
        public int ExamFileTypeID { get; set; }
        public virtual ExamFileType ExamFileType { get; set; }
        public DateTime Date { get; set; }
        public int TechnicianID { get; set; }
        public virtual DoctorTechnician Technician { get; set; }
        public int DoctorID { get; set; }
        public virtual DoctorTechnician Doctor { get; set; }
        public int ReqDoctorID { get; set; }
        public virtual DoctorTechnician ReqDoctor { get; set; }
        public int HospitalDepartmentID { get; set; }
        public virtual HospitalDepartment HospitalDepartment { get; set; }
        public int Duration { get; set; }
        public string PathLocal { get; set; }
        public string PathArchive { get; set; }
        public DateTime FileDateLastModify { get; set; }
        public int FileLen { get; set; }
        public string Comment { get; set; }
        public string UsedByResource { get; set; }

        // not mapped
        public string FullPath { get; set; }
        public string TempFullPath { get; set; }
        public int TempID { get; set; }
        /// <summary>
        /// Only Connect sets it, and nothing here clears it.
        /// </summary>
        public bool IsConnected { get; private set; }
        public ExamFileCanOpen CanOpen { get; private set; }

        public bool IsEeg => ExamFileTypeID == (int)ExamFileTypeId.EegTrace;
        public bool IsVideo => ExamFileTypeID == (int)ExamFileTypeId.EegVideo;
        public bool IsEventsFile => ExamFileTypeID == (int)ExamFileTypeId.EventsFile;
        public bool IsAnalyserDataFile => ExamFileTypeID == (int)ExamFileTypeId.Fft;
        public bool IsReport => ExamFileTypeID == (int)ExamFileTypeId.ReportWord || ExamFileTypeID == (int)ExamFileTypeId.ReportDocument;
        public bool IsReportEmg => ExamFileTypeID == (int)ExamFileTypeId.ReportEmg;
        public bool IsAnamnesis => ExamFileTypeID == (int)ExamFileTypeId.Anamnesis;
        public bool IsReportAutostorage => IsReport || IsReportEmg || IsAnamnesis;
        public bool IsTempFile => !string.IsNullOrEmpty(TempFullPath);

        /// <summary>
        /// String columns start empty, so the path helpers combine empty parts instead of null.
        /// </summary>
        public ExamFile()
        {
            PathLocal = string.Empty;
            PathArchive = string.Empty;
            Comment = string.Empty;
            UsedByResource = string.Empty;
            TempFullPath = string.Empty;
        }

        public void Connect(Resource resource, List<Resource> resources, List<Storage> storages, string archiveName)
        {
            this.resource = resource;
            this.storages = storages;
            IsConnected = true;
            Reconnect();
        }

        public void Reconnect(List<Storage> storages)
        {
            this.storages = storages;
            Reconnect();
        }

        /// <summary>
        /// Checks run in order: no resource gives UndefinedResource, then a non-empty PathLocal
        /// decides alone even when an archive copy also exists, and only then is the storage copy
        /// tried.
        /// </summary>
        public void Reconnect()
        {
            if (resource == null)
            {
                FullPath = string.Empty;
                CanOpen = ExamFileCanOpen.UndefinedResource;
                return;
            }
            if (!string.IsNullOrEmpty(PathLocal))
            {
                FullPath = GetUnconnectedFullPath(resource);
                // A locked exam gives LockedByBackGroundCopy before the disk is checked, so it
                // wins even when the file exists.
                CanOpen = (Exam != null && Exam.IsLocked) ? ExamFileCanOpen.LockedByBackGroundCopy
                    : File.Exists(FullPath) ? ExamFileCanOpen.Yes : ExamFileCanOpen.FileNotPresent;
                return;
            }
            // The storage is looked up by StorageID in the stored list and falls back to the
            // Storage navigation property when the list is null or has no match.
            Storage storage = storages?.FirstOrDefault(s => s.ID == StorageID) ?? Storage;
            if (storage == null || !IsArchived())
            {
                FullPath = string.Empty;
                CanOpen = ExamFileCanOpen.OfflineResource;
                return;
            }
            // E.g. PathStorage "D:\Store" and PathArchive "P1\F5.eeg" give "D:\Store\P1\F5.eeg"; a
            // missing archive file gives OfflineResource, not FileNotPresent.
            FullPath = Path.Combine(storage.PathStorage, PathArchive);
            CanOpen = File.Exists(FullPath) ? ExamFileCanOpen.Yes : ExamFileCanOpen.OfflineResource;
        }

        public string GetUnconnectedFullPath(Resource resource) => GetUnconnectedFullPath(resource.PathResource);

        public string GetUnconnectedFullPath(string resourceFolder) => Path.Combine(resourceFolder, PathLocal ?? string.Empty);

        /// <summary>
        /// Only the file name of PathLocal is kept, so "P1\F5.eeg" maps to "&lt;storage&gt;\F5.eeg"
        /// whatever its local folder.
        /// </summary>
        public string GetUnconnectedArchiveFullPath(Storage storage) => Path.Combine(storage.PathStorage, Path.GetFileName(PathLocal ?? string.Empty));

        /// <summary>Names the local file after this file's ID: "&lt;patient folder&gt;\&lt;prefix&gt;&lt;ID&gt;&lt;extension&gt;".</summary>
        public void AdjustLocalPathFromInternalID() => AdjustLocalPathFromInternalIdDisconnected(resource);

        /// <summary>
        /// E.g. with Prefix "E", Extension "eeg" and ID 42 the name becomes "E42.eeg"; the ID is
        /// read at call time, so it must already be set. Without a type extension, that of
        /// TempFullPath (for a temp file) or of PathLocal is used, and the folder is the patient's
        /// path under the resource when both are known, otherwise the current folder of PathLocal.
        /// </summary>
        public void AdjustLocalPathFromInternalIdDisconnected(Resource resource)
        {
            string source = IsTempFile ? TempFullPath : PathLocal;
            string extension = !string.IsNullOrEmpty(ExamFileType?.Extension) ? ExamFileType.Extension : Path.GetExtension(source ?? string.Empty);
            if (extension.Length > 0 && extension[0] != '.')
                extension = "." + extension;
            string folder = (Exam?.Patient != null && resource != null) ? Exam.Patient.GetRelativePath(resource) : Path.GetDirectoryName(PathLocal ?? string.Empty);
            PathLocal = Path.Combine(folder ?? string.Empty, (ExamFileType?.Prefix ?? string.Empty) + ID + extension);
        }

        /// <summary>
        /// With root "D:\Store", "D:\Store\P1\F5.eeg" gives "P1\F5.eeg": the prefix match ignores
        /// case and leading separators are trimmed. A null storage or a path outside the root keeps
        /// only the file name, and StorageID follows the storage, becoming null with it.
        /// </summary>
        public void AdjustArchiveParameterFromStorage(string archiveFullPath, Storage storage)
        {
            Storage = storage;
            StorageID = storage?.ID;
            string root = storage?.PathStorage ?? string.Empty;
            PathArchive = (root.Length > 0 && archiveFullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                ? archiveFullPath.Substring(root.Length).TrimStart('\\', '/')
                : Path.GetFileName(archiveFullPath);
        }

        public void ClearLocalReference()
        {
            PathLocal = string.Empty;
        }

        /// <summary>
        /// Both a storage ID and an archive path are needed.
        /// </summary>
        public bool IsArchived() => StorageID.HasValue && !string.IsNullOrEmpty(PathArchive);

        public bool CanPerformTransfer(Resource resource) => !string.IsNullOrEmpty(PathLocal) && File.Exists(GetUnconnectedFullPath(resource));

        /// <summary>
        /// Archiving needs a local file that is present and not archived yet.
        /// </summary>
        public bool CanPerformArchiving(Resource resource) => !IsArchived() && CanPerformTransfer(resource);

        /// <summary>
        /// Uses the FullPath set by Reconnect and gives false when the file is missing.
        /// </summary>
        public bool IsFileReadOnlyFlag() => File.Exists(FullPath) && (File.GetAttributes(FullPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;

        /// <summary>True when the local file cannot be opened for writing (missing, read-only or in use).</summary>
        public bool IsUnconnectedFileIoLocked(Resource resource)
        {
            // Opening for read-write with FileShare.None fails while any other handle is open; the
            // stream is closed at once, and any exception, including a missing file or denied
            // access, counts as locked.
            try
            {
                using (new FileStream(GetUnconnectedFullPath(resource), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public ExamFile Duplicate()
        {
            // The copy gets no ID, navigation properties, FullPath or connection, so it must be
            // connected before CanOpen means anything.
            var copy = new ExamFile();
            DuplicateTo(copy);
            return copy;
        }

        /// <summary>Copies the data of this file (not its identity) to another file.</summary>
        public void DuplicateTo(ExamFile examFile)
        {
            examFile.ExamID = ExamID;
            examFile.StorageID = StorageID;
            examFile.Primary = Primary;
            examFile.ExamFileTypeID = ExamFileTypeID;
            examFile.Date = Date;
            examFile.TechnicianID = TechnicianID;
            examFile.DoctorID = DoctorID;
            examFile.ReqDoctorID = ReqDoctorID;
            examFile.HospitalDepartmentID = HospitalDepartmentID;
            examFile.Duration = Duration;
            examFile.PathLocal = PathLocal;
            examFile.PathArchive = PathArchive;
            examFile.FileDateLastModify = FileDateLastModify;
            examFile.FileLen = FileLen;
            examFile.Comment = Comment;
            examFile.UsedByResource = UsedByResource;
        }

        /// <summary>Same file in any database: same type, date, length and duration (IDs differ between databases).</summary>
        public bool Equals(ExamFile other)
        {
            // FileDateLastModify and Comment are compared too, Comment case-sensitively, and a
            // null other is never equal.
            if (other is null) return false;
            return ExamFileTypeID == other.ExamFileTypeID && Date == other.Date && Duration == other.Duration
                && FileLen == other.FileLen && FileDateLastModify == other.FileDateLastModify && Comment == other.Comment;
        }

        public override bool Equals(object obj) => Equals(obj as ExamFile);

        public override int GetHashCode()
        {
            // Only fields that Equals compares are hashed, so equal files always hash alike; in
            // the default unchecked context the products wrap on overflow.
            int result = 17;
            result = result * 23 + ExamFileTypeID;
            result = result * 23 + Date.GetHashCode();
            result = result * 23 + FileLen;
            return result;
        }

        public override string ToString() => "ID=" + ID + ", type=" + ExamFileTypeID + ", path=" + PathLocal;
    }
}
