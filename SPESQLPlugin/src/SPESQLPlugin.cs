/*
 * Records exams and their files in an archive database, and reads them back, through one
 * ArchiveContext per call. Both operations first build a Resource from the connection arguments,
 * open a context on its connection string and dispose of it before returning. AddExam builds an
 * exam with an EEG file, an event file and one file per supplied video. It saves, moves temporary
 * files to their final names, saves again and returns the final paths. GetExam loads an exam by ID
 * and one of its EEG files by file ID, and returns patient, exam, staff and path data. The two
 * IsSupported overloads decide which provider strings this plugin accepts.
 */
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Services.Archive.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPESQLPlugin
{
    /// <summary>
    /// Archive plugin that serves the two operations on SQL or MySQL providers; every public member
    /// brackets its work with Begin and End trace entries.
    /// </summary>
    public class SPESQLPlugin : ArchiveBase
    {
        /// <summary>
        /// Gets the name of the plugin
        /// </summary>
        public override string Name
        {
            get { return "SystemPLUS Evolution SQL Plugin"; }
        }

        /// <summary>
        /// Check is the plugin can be used for a certain resource's provider (Add)
        /// </summary>
        /// <param name="arguments">Add exam arguments</param>
        /// <returns>Result</returns>
        public override bool IsSupported(AddExamArguments arguments)
        {
            LOG.Trace("Begin");
            try
            {
                // The provider is upper-cased before comparing, so "sql" and "MySql" both match;
                // any other provider value returns false.
                return arguments.Provider.ToUpper() == "SQL" || arguments.Provider.ToUpper() == "MYSQL";
            }
            finally
            {
                LOG.Trace("End");
            }
        }

        /// <summary>
        /// Check is the plugin can be used for a certain resource's provider (Get)
        /// </summary>
        /// <param name="arguments">Get exam arguments</param>
        /// <returns>Result</returns>
        public override bool IsSupported(GetExamArguments arguments)
        {
            LOG.Trace("Begin");
            try
            {
                // Same provider rule as for adding, so a resource usable for adding an exam is
                // also usable for reading one.
                return arguments.Provider.ToUpper() == "SQL" || arguments.Provider.ToUpper() == "MYSQL";
            }
            finally
            {
                LOG.Trace("End");
            }
        }

        /// <summary>
        /// Add exam to the DB
        /// </summary>
        /// <param name="arguments">Add exam arguments</param>
        /// <returns>Result</returns>
        public override AddExamResult AddExam(AddExamArguments arguments)
        {
            LOG.Trace("Begin");
            try
            {
                // Validation happens before any database work; when SQL authentication is off, an
                // empty user name is accepted.
                if (arguments.UseSqlAuth && string.IsNullOrWhiteSpace(arguments.UserName))
                {
                    throw AddExamFailed(new Exception("SQL Authentication was enabled however the Username is null, empty or whitespace."));
                }
                // The Resource is only a carrier here: its ConnectionString opens the context, and
                // its Description is reused as the resource name for Connect and UsedByResource.
                Resource res = new Resource()
                {
                    DatabaseName = arguments.DatabaseName,
                    Description = arguments.ResourceName,
                    Password = arguments.Password,
                    PathResource = arguments.BasePath,
                    Provider = arguments.Provider,
                    ServerName = arguments.ServerName,
                    User = arguments.UserName,
                    UseSqlAuthentication = arguments.UseSqlAuth
                };

                AddExamResult result = new AddExamResult();
                // All three SaveChanges calls run inside this block, and the context is disposed
                // of before the result is returned.
                using (ArchiveContext context = new ArchiveContext(res.ConnectionString))
                {
                    Exam exam = context.Exams.Create();
                    exam.PatientID = arguments.PatientID;
                    // The collection is created up front so the EEG, event and video files can be
                    // added to it below.
                    exam.ExamFiles = new List<ExamFile>();
                    context.SaveChanges();
                   
                    ExamFile eegFile = context.ExamFiles.Create();
                    eegFile.ExamID = exam.ID;
                    eegFile.Date = arguments.ExamDateTime;
                    eegFile.Comment = arguments.ExamComment;
                    eegFile.FileDateLastModify = DateTime.Now;
                    // The EEG file is given a duration of -1, while the event and video files get
                    // 0.
                    eegFile.Duration = -1;
                    eegFile.TempFullPath = GetLocalFromFullPath(arguments.EegPath);
                    eegFile.PathLocal = GetLocalFromFullPath(arguments.EegPath);
                    eegFile.PathArchive = "";
                    eegFile.ExamFileTypeID = 1;
                    eegFile.TechnicianID = arguments.TechnicianID;
                    eegFile.DoctorID = arguments.DoctorID;
                    eegFile.ReqDoctorID = arguments.ReqDoctorID;
                    eegFile.HospitalDepartmentID = arguments.HospitalDepartmentID;
                    eegFile.UsedByResource = res.Description;
                    // The length is read from disk, so a file must exist at EegPath when this
                    // runs.
                    eegFile.FileLen = (int)new System.IO.FileInfo(arguments.EegPath).Length;
                    // TempFullPath is reassigned to the full path; that value is the source
                    // File.Move uses later.
                    eegFile.TempFullPath = arguments.EegPath;
                    // Each file is connected to this single resource and to every storage
                    // currently in the database.
                    eegFile.Connect(res, new List<Resource>() { res }, context.Storages.ToList(), res.Description);
                    // Only the EEG file is marked primary; the event file is set false and video
                    // files leave the flag untouched.
                    eegFile.Primary = true;
                    exam.ExamFiles.Add(eegFile);

                    ExamFile eventFile = context.ExamFiles.Create();
                    eventFile.ExamID = exam.ID;
                    // The event file copies its date and staff IDs from the EEG file, so all files
                    // of the exam share them.
                    eventFile.Date = eegFile.Date;
                    eventFile.Comment = "";
                    eventFile.FileDateLastModify = DateTime.Now;
                    eventFile.Duration = 0;
                    eventFile.TempFullPath = GetLocalFromFullPath(arguments.EventPath);
                    eventFile.PathLocal = GetLocalFromFullPath(arguments.EventPath);
                    eventFile.PathArchive = "";
                    eventFile.ExamFileTypeID = 21;
                    eventFile.TechnicianID = eegFile.TechnicianID;
                    eventFile.DoctorID = eegFile.DoctorID;
                    eventFile.ReqDoctorID = eegFile.ReqDoctorID;
                    eventFile.HospitalDepartmentID = eegFile.HospitalDepartmentID;
                    eventFile.UsedByResource = res.Description;
                    eventFile.FileLen = 0;
                    eventFile.TempFullPath = arguments.EventPath;
                    eventFile.Connect(res, new List<Resource>() { res }, context.Storages.ToList(), res.Description);
                    eventFile.Primary = false;
                    exam.ExamFiles.Add(eventFile);
                    
                    // Each tuple is a video's date (Item1) and its path (Item2); with no videos
                    // the exam has just the EEG and event files.
                    foreach (Tuple<DateTime, string> video in arguments.Videos)
                    {
                        ExamFile videoFile = context.ExamFiles.Create();
                        videoFile.ExamID = exam.ID;
                        videoFile.Date = video.Item1;
                        videoFile.FileDateLastModify = DateTime.Now;
                        videoFile.Duration = 0;
                        videoFile.TempFullPath = GetLocalFromFullPath(video.Item2);
                        videoFile.PathLocal = GetLocalFromFullPath(video.Item2);
                        videoFile.PathArchive = "";
                        videoFile.ExamFileTypeID = 5;
                        videoFile.TechnicianID = eegFile.TechnicianID;
                        videoFile.DoctorID = eegFile.DoctorID;
                        videoFile.ReqDoctorID = eegFile.ReqDoctorID;
                        videoFile.HospitalDepartmentID = eegFile.HospitalDepartmentID;
                        videoFile.UsedByResource = res.Description;
                        videoFile.FileLen = 0;
                        videoFile.TempFullPath = video.Item2;
                        videoFile.Connect(res, new List<Resource>() { res }, context.Storages.ToList(), res.Description);
                        exam.ExamFiles.Add(videoFile);
                    }

                    // The exam is added to the context only after all its files are attached, so
                    // this save persists the exam together with its files.
                    context.Exams.Add(exam);
                    context.SaveChanges();
                    foreach (ExamFile file in exam.ExamFiles)
                    {
                        // Runs after the save, since the local path is adjusted from the stored
                        // internal ID, and the file is then reconnected.
                        file.AdjustLocalPathFromInternalID();
                        file.Reconnect();
                        if (file.IsTempFile)
                        {
                            // The name is trimmed from its first dot up to its last dot:
                            // "rec.tmp.eeg" gives dotIndex 3 and lastIndex 7, Remove(3, 4) yields
                            // "rec.eeg"; a name with a single dot has equal indexes and is left
                            // unchanged.
                            string name = System.IO.Path.GetFileName(file.FullPath);
                            int dotIndex = name.IndexOf('.');
                            int lastIndex = name.LastIndexOf('.');
                            file.FullPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file.FullPath), name.Remove(dotIndex, lastIndex - dotIndex));
                            file.PathLocal = GetLocalFromFullPath(file.FullPath);
                            // The file is moved from its temporary path to the new name, and
                            // TempFullPath is cleared so the file no longer counts as temporary.
                            System.IO.File.Move(file.TempFullPath, file.FullPath);
                            file.TempFullPath = string.Empty;
                        }
                    }
                    // Third save persists the renamed full paths and updated local paths.
                    context.SaveChanges();

                    result.EegPath = eegFile.FullPath;
                    result.EventPath = eventFile.FullPath;
                    result.Videos = new Dictionary<int, string>();
                    // Video paths are keyed by file ID so the caller can match each returned path
                    // to its stored record.
                    foreach (ExamFile video in exam.ExamFiles.Where(f => f.IsVideo))
                    {
                        result.Videos.Add(video.ID, video.FullPath);
                    }
                }
                return result;
            }
            finally
            {
                LOG.Trace("End");
            }
        }

        /// <summary>
        /// Get the path of the exam
        /// </summary>
        /// <param name="arguments">Get exam arguments</param>
        /// <returns>Result</returns>
        public override GetExamResult GetExam(GetExamArguments arguments)
        {
            LOG.Trace("Begin");
            try
            {
                GetExamResult result = new GetExamResult();
                // Same user-name rule as AddExam, checked before any database work.
                if (arguments.UseSqlAuth && string.IsNullOrWhiteSpace(arguments.UserName))
                {
                    throw GetExamFailed(new Exception("SQL Authentication was enabled however the Username is null, empty or whitespace."));
                }
                Resource res = new Resource()
                {
                    DatabaseName = arguments.DatabaseName,
                    Description = arguments.ResourceName,
                    Password = arguments.Password,
                    PathResource = arguments.BasePath,
                    Provider = arguments.Provider,
                    ServerName = arguments.ServerName,
                    User = arguments.UserName,
                    UseSqlAuthentication = arguments.UseSqlAuth
                };
                using (ArchiveContext context = new ArchiveContext(res.ConnectionString))
                {
                    // Find looks the exam up by its primary key; a missing exam raises the
                    // exam-not-found error below.
                    Exam exam = context.Exams.Find(arguments.ExamID);

                    if (exam == null)
                    {
                        throw ExamIDNotFound(arguments.ExamID);
                    }
                    // The exam is connected to the resource before its properties are read.
                    exam.Connect(res, new List<Resource>() { res }, context.Storages.ToList(), res.Description);
                    result.PatientFirstName = exam.Patient.FirstName;
                    result.PatientLastName = exam.Patient.LastName;
                    result.ExamDateTime = exam.Date;
                    result.ExamComment = exam.Comment;

                    // The file ID must belong to one of this exam's EEG files; an ID from another
                    // exam or of a non-EEG file raises the file-not-found error.
                    ExamFile eeg = exam.GetEegExamFiles().FirstOrDefault(f => f.ID == arguments.FileID);
                    if (eeg == null)
                    {
                        throw FileIDNotFound(arguments.FileID);
                    }
                    eeg.Connect(res, new List<Resource>() { res }, context.Storages.ToList(), res.Description);
                    result.TechnicianID = eeg.TechnicianID;
                    result.DoctorID = eeg.DoctorID;
                    result.ReqDoctorID = eeg.ReqDoctorID;
                    result.HospitalDepartmentID = eeg.HospitalDepartmentID;

                    result.EEGPath = eeg.FullPath;
                    // An exam without an event file reports an empty event path instead of null.
                    if (exam.EventFile != null)
                    {
                        result.EventPath = exam.EventFile.FullPath;
                    }
                    else
                    {
                        result.EventPath = "";
                    }
                    // All video files of the exam are returned, whichever EEG file was requested.
                    result.VideoPaths = exam.ExamFiles.Where(f => f.IsVideo).Select(f => f.FullPath).ToArray();
                }
                return result;
            }
            finally
            {
                LOG.Trace("End");
            }
        }
    }
}
