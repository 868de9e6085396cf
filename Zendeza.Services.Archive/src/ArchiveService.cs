/*
 * Gives the program one shared entry point to the archive: a resource list loaded from a settings
 * file, plus the patients, exams, exam files, staff and lookup tables of each resource's database,
 * read and written through short-lived ArchiveContext instances opened on that resource's
 * connection string. Init must run first: it loads the ResourceContext and builds or refreshes one
 * StorageContext per connection string, which is also saved as an XML cache file. Read methods
 * load an entity graph with Include and then call Connect with the resource list, that
 * connection's cached storages and the name from GetDbName. DeletePatient, DeleteExam, both
 * DeleteExamFile methods, AddExamToResource and AddExamFileToResource do nothing on Jet-provider
 * resources. Many methods catch exceptions, log them and return null, false or nothing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Resources;
using Common.Logging;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.SpecialCases;
using Zendeza.Domain.Archive.Types;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Utility;
using Zendeza.Services.Archive.Helpers;
using Zendeza.Services.Archive.Managers;
using Zendeza.Services.Archive.Types;

namespace Zendeza.Services.Archive
{
    public partial class ArchiveService
    {
        /// <summary>
        /// Loaded once per instance from the executing assembly. Its StrMarkerRead and
        /// StrMarkerNone texts are compared against marker names in RemovePatientStatusRead and
        /// CreateAnamnesis; StrMarkerRead is compared ignoring case.
        /// </summary>
        private readonly ResourceManager resourceManager = Framework.Utility.ResourceHelper.GetResourceManagerFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());
        private static readonly ILog log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The constructor is private, so Instance is the only way to get a service. It does no
        /// work, and the service has no resources or storages until Init loads resourceContext and
        /// storageContextDictionary.
        /// </summary>
        private ArchiveService()
        {
        }
     
        /// <summary>
        /// Double-checked locking. The first null test avoids taking syncRoot on every read after
        /// creation. The second test, inside the lock, stops two threads that both saw null from
        /// each building a service.
        /// </summary>
        public static ArchiveService Instance { get
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new ArchiveService();
                    }
                }
            }
            return instance;
        }}

        /// <summary>
        /// Must run before any method that reads resourceContext or storageContextDictionary. A
        /// second call returns at once and ignores its path, so the resource file passed by the
        /// first successful caller is the one in use.
        /// </summary>
        public void Init(string resourcesFullPath)
        {
            log.DebugFormat("Begin Init ArchiveService {0}", resourcesFullPath);
            if (isInitialized)
            {
                log.Debug("ArchiveService is already initialized");
                return;
            }
            // The resource list is loaded first because InitStorageContexts reads its connection
            // strings and resources to build the storage cache.
            resourceContext = new ResourceContext(resourcesFullPath);
            
            // The cache sits in the same folder as the resource file. For example, a
            // resourcesFullPath of C:\Cfg\res.db gives C:\Cfg\storagesCache.xml.
            string storagesCacheFile = Path.Combine(Path.GetDirectoryName(resourcesFullPath), "storagesCache.xml");
            storageContextDictionary = InitStorageContexts(resourceContext, storagesCacheFile);
            // Set only after both contexts exist. If either step throws, the flag stays false and
            // a later Init call starts again from the beginning.
            isInitialized = true;
            log.Debug("End Init ArchiveService");
        }

        /// <summary>
        /// Storages are cached per connection string, so refreshing one resource refreshes every
        /// resource that shares its database. A connection string that is not in the cache is
        /// ignored.
        /// </summary>
        public void RefreshStorages(Resource resource)
        {
            StorageContext storageContext;
            storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
            storageContext?.RefreshStorages();
        }

        #region Resource

        /// <summary>
        /// Returns resourceContext.Resources as it is held. No refresh is done here, unlike the ID
        /// lookups below.
        /// </summary>
        public List<Resource> GetAllResources()
        {
            return resourceContext.Resources;
        }

        /// <summary>
        /// Guid.Empty means no specific resource and yields a new AutoStorageResource instead of a
        /// lookup. Otherwise a miss in the cached list triggers one RefreshResources and a second
        /// search, so entries added to the resource store after the last load can still be found.
        /// If the ID is still missing, the result is null.
        /// </summary>
        public Resource GetResourceById(Guid resourceID)
        {
            if (resourceID == Guid.Empty)
                return new AutoStorageResource();
            Resource result = resourceContext.Resources.Find(r => r.ID == resourceID);
            if (result == null)
            {
                resourceContext.RefreshResources();
                result = resourceContext.Resources.Find(r => r.ID == resourceID);
            }
         
            return result;
        }

        /// <summary>
        /// Uses the same miss, refresh, retry lookup as GetResourceById, but matches on LegacyID
        /// and returns only the Guid.
        /// </summary>
        public Guid GetResourceIdByLegacyId(int resourceIdLegacy)
        {
            log.TraceFormat("GetResourceIdByLegacyId resID={0}", resourceIdLegacy);

            Resource result = resourceContext.Resources.Find(r => r.LegacyID == resourceIdLegacy);
            if (result == null)
            {
                resourceContext.RefreshResources();
                result = resourceContext.Resources.Find(r => r.LegacyID == resourceIdLegacy);
            }
            return result.ID;
        }

        /// <summary>
        /// The reverse of GetResourceIdByLegacyId: finds the resource by Guid, refreshes once on a
        /// miss, and returns its LegacyID.
        /// </summary>
        public int GetResourceLegacyIdById(Guid resourceID)
        {
            log.TraceFormat("GetResourceLegacyIdById resID={0}", resourceID);

            Resource result = resourceContext.Resources.Find(r => r.ID == resourceID);
            if (result == null)
            {
                resourceContext.RefreshResources();
                result = resourceContext.Resources.Find(r => r.ID == resourceID);
            }
            return result.LegacyID;
        }

        /// <summary>
        /// Fa la conversione del file .INI delle risorse da versioni da W98 a quelle successive
        /// </summary>
        /// <param name="pathSettings">Percorso del file delle risorse</param>
        public static void ConvertOldResourcesFile(string pathSettings)
        {
            //open old resources db
            string oldResourceFilePath = Path.Combine(pathSettings, SettingsFiles.ResourceSystem98);
            // The old file is read through ResourceContext4 and the new one is written through
            // ResourceContext. The Resource objects themselves are handed across unchanged.
            List<Resource> oldResourceList = new ResourceContext4(oldResourceFilePath).Resources;

            //create new resources db
            string newResourceFilePath = Path.Combine(pathSettings, SettingsFiles.SystemResources);
            ResourceContext newResourceContext = new ResourceContext(newResourceFilePath);
            // The new context takes over the old list instance. Each entry is then flagged New,
            // the same status AddResource sets before saving.
            newResourceContext.Resources = oldResourceList;
            foreach (Resource r in oldResourceList)
            {
                r.EntityStatus = Domain.Core.Common.Types.EntityStatus.New;
            }
            // The whole converted list is written in one SaveChanges(false) call, the same call
            // the resource add, update and delete methods use after setting EntityStatus.
            newResourceContext.SaveChanges(false);
            log.InfoFormat("Converted Resources File '{0}' to '{1}'", oldResourceFilePath, newResourceFilePath);

        }

        /// <summary>
        /// Flags the resource New, appends it to the cached list, saves the resource context and
        /// returns the same object that was passed in.
        /// </summary>
        public Resource AddResource(Resource resource)
        {
            resource.EntityStatus = Domain.Core.Common.Types.EntityStatus.New;            
            resourceContext.Resources.Add(resource);
            resourceContext.SaveChanges(false);
            return resource;
        }

        /// <summary>
        /// Matches the cached resource by ID and copies only the listed properties onto it, so ID
        /// and any property not copied keep their stored values. An unknown ID changes nothing and
        /// saves nothing.
        /// </summary>
        public void UpdateResource(Resource resource)
        {
            Resource toModify = resourceContext.Resources.FirstOrDefault(r => r.ID == resource.ID);
            if (toModify != null)
            {
                toModify.Description = resource.Description;
                toModify.PathResource = resource.PathResource;
                toModify.ServerName = resource.ServerName;
                toModify.DatabaseName = resource.DatabaseName;
                toModify.User = resource.User;
                toModify.Password = resource.Password;
               
            
                toModify.Visible = resource.Visible;
                toModify.ModeRW = resource.ModeRW;
                toModify.Removable = resource.Removable;
                toModify.DoubleSide = resource.DoubleSide;
                toModify.ResourceType = resource.ResourceType;
                toModify.Icon = resource.Icon;
                toModify.Provider = resource.Provider;

                toModify.EntityStatus = Domain.Core.Common.Types.EntityStatus.Modified;
                resourceContext.SaveChanges(false);
            }
        }

        /// <summary>
        /// Only the entry found in the cached list by ID is flagged Deleted before saving. The
        /// object passed in is not touched, and an unknown ID does nothing.
        /// </summary>
        public void DeleteResource(Resource resource)
        {
            Resource toRemove = resourceContext.Resources.FirstOrDefault(r => r.ID == resource.ID);
            if (toRemove != null)
            {
                toRemove.EntityStatus = Domain.Core.Common.Types.EntityStatus.Deleted;
                resourceContext.SaveChanges(false);
            }
        }

        #endregion

        #region Patient

        public void RemovePatient(Resource resource, Patient patient)
        {
        }

        /// <summary>
        /// Opens a context on the resource's database, deletes the patient row by ID and saves. A
        /// missing row is ignored, and any exception is logged and swallowed, so the caller cannot
        /// tell success from failure.
        /// </summary>
        public void DeletePatient(Resource resource, Patient patient)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    //only if the resource is sqlserver: on jet silently fail
                    if (!resource.IsResourceJetProvider())
                    {
                        // The row is reloaded in this context because the patient passed in may
                        // belong to another, already disposed context, and Entity Framework
                        // removes only entities the context tracks.
                        Patient p = context.Patients.SingleOrDefault(x => x.ID == patient.ID);
                        if (p != null)
                        {
                            context.Patients.Remove(p);
                            context.SaveChanges();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.DeletePatient failed: {0}", e.ToString());
            }
        }

        #endregion

        #region Exam

        /// <summary>
        /// Follows the same steps as DeletePatient for an exam row: reload by ID, remove, save. Jet
        /// resources are skipped and errors are only logged.
        /// </summary>
        public void DeleteExam(Resource resource, Exam exam)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    //only if the resource is sqlserver: on jet silently fail
                    if (!resource.IsResourceJetProvider())
                    {
                        Exam e = context.Exams.SingleOrDefault(x => x.ID == exam.ID);
                        if (e != null)
                        {
                            context.Exams.Remove(e);
                            context.SaveChanges();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.DeleteExam failed: {0}", e.ToString());
            }
        }

        #endregion
        #region ExamFile
        /// <summary>
        /// True only when IsDeletableInDbExamFile answers Yes. That method rejects the file type it
        /// singles out, files whose exam is locked, and files whose exam cannot be loaded.
        /// </summary>
        public bool CanDeleteFile(ExamFile examFile, Resource resource)
        {
            if (IsDeletableInDbExamFile(examFile, resource) != ExamFileCanModify.Yes)
                return false;
            return true;
        }

        /// <summary>
        /// The Find confirms the file row exists in this database before the context and the passed
        /// file are handed to TransferDifferentContextHelper.ModifyFile. A missing row is skipped
        /// without a log entry.
        /// </summary>
        public void ModifyFileInResource(Resource resource, ExamFile file)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    ExamFile f = context.ExamFiles.Find(file.ID);
                    if (f != null)
                    {
                        TransferDifferentContextHelper.ModifyFile(context, file);
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.ModifyFileInResource failed: {0}", e.ToString());
            }
        }
       
        /// <summary>
        /// Loads the exam's primary file with its exam, patient and every lookup eagerly, because
        /// the context is disposed on return and lazy loading no longer works after that. If
        /// several files are flagged primary, FirstOrDefault takes whichever row the database
        /// returns first.
        /// </summary>
        public ExamFile GetPrimaryFileByIdExam(Resource resource, int examID)
        {
            log.DebugFormat("GetPrimaryFileByIdExam res.{0}, examID.{1}", resource, examID);
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    ExamFile file = context.ExamFiles
                        .Include("Exam")
                        .Include("Exam.Marker")
                        .Include("Doctor")
                        .Include("Technician")
                        .Include("ReqDoctor")
                        .Include("HospitalDepartment")
                        .Include("Storage")
                        .Include("ExamFileType")
                        .Include("Exam.Patient")
                        .Include("Exam.Patient.City")
                        .Include("Exam.Patient.Country")
                        .Include("Exam.Patient.Province")
                        .Include("Exam.Patient.DoctorTechnician")
                        .Include("Exam.Patient.HospitalDepartment")
                        .Include("Exam.Patient.Marker")
                        .FirstOrDefault(f => f.ExamID == examID && f.Primary == true);
                    // An exam with no primary file gives null before any storage lookup or
                    // GetDbName call.
                    if (file == null)
                        return null;

                    // Connect is called on the owning exam, not on the file. It receives every
                    // resource, this connection's cached storages (null when none are cached) and
                    // the database name.
                    Exam exam = file.Exam;
                    // GetDbName opens a second context on the same connection to read the name
                    // row.
                    string dbName = GetDbName(resource);
                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    exam.Connect(resource, resourceContext.Resources, storageContext == null ? null : storageContext.Storages, dbName);

                    return file;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.GetPrimaryFileByIdExam failed: {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Starts from exams and pairs each one with its files, so filtering on the file ID yields
        /// the owning exam. The Include calls come after Select so they apply to the projected exam
        /// query.
        /// </summary>
        public Exam GetExamByIdFile(Resource resource, int fileID)
        {           
            log.DebugFormat("GetExamByIdFile res.{0}, fileID.{1}", resource, fileID);
            try
            {
                log.DebugFormat("GetExamByIdFile using {0} =", resource.ConnectionString);
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Exam theExam = context.Exams
                        .SelectMany(e => e.ExamFiles, (e, f) => new {e, f} )
                        .Where(h => h.f.ID == fileID)
                        .Select(h => h.e)
                        .Include("Marker")
                        .Include("Patient")
                        .Include("ExamFiles.Doctor")
                        .Include("ExamFiles.Technician")
                        .Include("ExamFiles.ReqDoctor")
                        .Include("ExamFiles.HospitalDepartment")
                        .Include("ExamFiles.Storage")
                        .Include("ExamFiles.ExamFileType")
                        .Include("Patient.City")
                        .Include("Patient.Country")
                        .Include("Patient.Province")
                        .Include("Patient.DoctorTechnician")
                        .Include("Patient.HospitalDepartment")
                        .Include("Patient.Marker")
                        .FirstOrDefault();
                    // The exam is connected the same way as in GetPrimaryFileByIdExam, with the
                    // resource list, the cached storages and the database name.
                    string dbName = GetDbName(resource);
                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    theExam.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);
                    return theExam;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.GetExamByIdFile failed: {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Loads one exam with its marker, all its files with their staff, storage and type, and
        /// its patient with lookups. Returns null when the ID is missing or the query fails.
        /// </summary>
        public Exam GetExamById(Resource resource, int examID)
        {
            log.DebugFormat("GetExamById res.{0}, examID.{1}", resource, examID);
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Exam exam=context.Exams.Include("Marker")
                        .Include("ExamFiles.Doctor")
                        .Include("ExamFiles.Technician")
                        .Include("ExamFiles.ReqDoctor")
                        .Include("ExamFiles.HospitalDepartment")
                        .Include("ExamFiles.Storage")
                        .Include("ExamFiles.ExamFileType")
                        .Include("Patient.City")
                        .Include("Patient.Country")
                        .Include("Patient.Province")
                        .Include("Patient.DoctorTechnician")
                        .Include("Patient.HospitalDepartment")
                        .Include("Patient.Marker")
                        .FirstOrDefault(f => f.ID == examID);
                    if (exam == null)
                        return null;

                    string dbName = GetDbName(resource);

                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    exam.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);


                    return exam;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.GetExamById failed: {0}", e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds the exam with the context's Create rather than new, so the context can supply its
        /// proxy type, sets the given fields and returns it without adding or saving it. Storing it
        /// takes AddExamToResource, which CreateAnamnesis and CreateExamFileAndExam call after
        /// attaching a file.
        /// </summary>
        public Exam CreateExam(Resource resource, int patientID, string code, bool rv_1,bool rv_2, bool rv_3, bool rv_4, bool rv_5, bool rv_6, bool rv_7, bool rv_8, int markerID)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    var exam = context.Exams.Create();

                    exam.Code = code;
                    exam.MarkerID = markerID;
                    exam.PatientID = patientID;
                    exam.Rv_1 = rv_1;
                    exam.Rv_2 = rv_2;
                    exam.Rv_3 = rv_3;
                    exam.Rv_4 = rv_4;
                    exam.Rv_5 = rv_5;
                    exam.Rv_6 = rv_6;
                    exam.Rv_7 = rv_7;
                    exam.Rv_8 = rv_8;
                    return exam;
                }
            }
            catch (Exception exception)
            {
                log.ErrorFormat("Archiveservice.CreateExam failed: {0}", exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// DuplicateTo copies examSource onto a fresh entity, which is then connected and returned.
        /// Nothing is written to the database here.
        /// </summary>
        public Exam DuplicateExam(Resource resource, Exam examSource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Exam exam = context.Exams.Create();
                    examSource.DuplicateTo(exam);
                    string dbName = GetDbName(resource);

                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    exam.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);

                    return exam;
                }
            }
            catch (Exception exception)
            {
                log.ErrorFormat("Archiveservice.DuplicateExam failed: {0}", exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// Loads the same eager graph as GetPrimaryFileByIdExam, selected by file ID instead of the
        /// primary flag. An unknown ID gives null.
        /// </summary>
        public ExamFile GetFileById(Resource resource, int fileID)
        {
            log.DebugFormat("GetFileById res.{0}, fileID.{1}", resource, fileID);
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    ExamFile file = context.ExamFiles
                        .Include("Exam")
                        .Include("Exam.Marker")
                        .Include("Doctor")
                        .Include("Technician")
                        .Include("ReqDoctor")
                        .Include("HospitalDepartment")
                        .Include("Storage")
                        .Include("ExamFileType")
                        .Include("Exam.Patient")
                        .Include("Exam.Patient.City")
                        .Include("Exam.Patient.Country")
                        .Include("Exam.Patient.Province")
                        .Include("Exam.Patient.DoctorTechnician")
                        .Include("Exam.Patient.HospitalDepartment")
                        .Include("Exam.Patient.Marker")
                        .FirstOrDefault(f => f.ID == fileID);
                    if (file == null)
                        return null;

                    Exam exam = file.Exam;
                    string dbName = GetDbName(resource);
                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    exam.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);

                    return file;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.GetFileById failed: {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Forwards examFile's fields to the full CreateExamFile overload, but the file date passed
        /// is always DateTime.Now, not examFile's own date.
        /// </summary>
        public ExamFile CreateExamFile(Resource resource, ExamFile examFile)
        {
          return  CreateExamFile(resource, examFile.ExamID, DateTime.Now,
                examFile.ExamFileTypeID, examFile.DoctorID, examFile.TechnicianID,
                examFile.ReqDoctorID, examFile.HospitalDepartmentID, examFile.Comment, examFile.TempFullPath);
        }
    

        /// <summary>
        /// Works like DuplicateExam for a single file: DuplicateTo fills a new, unsaved ExamFile,
        /// which is connected and returned.
        /// </summary>
        public ExamFile DuplicateExamFile(Resource resource, ExamFile examFileSource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    ExamFile exam = context.ExamFiles.Create();
                    examFileSource.DuplicateTo(exam);
                    string dbName = GetDbName(resource);
                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    exam.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);

                    return exam;
                }
            }
            catch (Exception exception)
            {
                log.ErrorFormat("Archiveservice.DuplicateExamFile failed: {0}", exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// Inserts the exam, with any files in its ExamFiles, inside one transaction. The first
        /// SaveChanges writes the rows, which gives the entities their keys, before
        /// AdjustFileSystem and ControlPrimary run. The second SaveChanges stores what those two
        /// change, and only then does the transaction commit. Any failure rolls both saves back and
        /// is rethrown to the outer catch, which logs it; the caller gets no result either way.
        /// </summary>
        public void AddExamToResource(Resource resource, Exam exam, bool hasAdjusting=true)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    //only if the resource is sqlserver: on jet silently fail
                    if (!resource.IsResourceJetProvider())
                    {
                        using (DbContextTransaction transaction = context.Database.BeginTransaction())
                        {
                            try
                            {
                                context.Exams.Add(exam);
                                context.SaveChanges();

                                // Passing false skips AdjustFileSystem. CreateExamFileAndExam
                                // passes its useTempPath argument here.
                                if (hasAdjusting)
                                {
                                    ExamManager.AdjustFileSystem(exam);
                                }

                                exam.ControlPrimary();

                                context.SaveChanges();
                                transaction.Commit();
                            }
                            catch (Exception)
                            {
                                transaction.Rollback();
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.AddExamToResource failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Storages are refreshed before the null check, so even a null file refreshes the
        /// resource's storage cache. The file's exam is then reconnected to the refreshed storages.
        /// The result is false only for a null file.
        /// </summary>
        public bool MakeExamOnline(ExamFile firstOfflineExamFile, Resource resource)
        {
            RefreshStorages(resource);
            
            if (firstOfflineExamFile == null)
                return false;
                       
            StorageContext storageContext;
            storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
            firstOfflineExamFile.Exam.Reconnect(storageContext?.Storages);

            return true;
        }

        /// <summary>
        /// Returns true only after both saves commit. Jet-provider resources return false before
        /// any transaction starts. Any failure, including a null examFile.Exam when ControlPrimary
        /// is reached, is rolled back, logged and returned as false.
        /// </summary>
        public bool AddExamFileToResource(Resource resource, ExamFile examFile, bool hasAdjusting = true)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    //only if the resource is sqlserver: on jet silently fail
                    if (resource.IsResourceJetProvider())
                        return false;

                    using (DbContextTransaction transaction = context.Database.BeginTransaction())
                    {
                        try
                        {
                            context.ExamFiles.Add(examFile);
                            context.SaveChanges();

                            if (hasAdjusting)
                            {
                                ExamManager.AdjustFileSystem(examFile);
                            }

                            examFile.Exam.ControlPrimary();
                            context.SaveChanges();
                            transaction.Commit();
                            return true;
                        }
                        catch (Exception)
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.AddExamFileToResource failed: {0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Removes only the database row, reloaded by ID; the file on disk stays.
        /// DeleteExamFileTotal removes both.
        /// </summary>
        public void DeleteExamFile(Resource resource, ExamFile examFile)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    //only if the resource is sqlserver: on jet silently fail
                    if (!resource.IsResourceJetProvider())
                    {
                        ExamFile ef = context.ExamFiles.SingleOrDefault(x => x.ID == examFile.ID);
                        if (ef != null)
                        {
                            context.ExamFiles.Remove(ef);
                            context.SaveChanges();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.DeleteExamFile failed: {0}", e.ToString());
            }       
        }

        /// <summary>
        /// Attaches the caller's own object instead of reloading it. The full path is read before
        /// Remove, and the disk file is deleted only after SaveChanges succeeds, so a failed
        /// database delete leaves the file in place.
        /// </summary>
        public void DeleteExamFileTotal(Resource resource, ExamFile examFile)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    //only if the resource is sqlserver: on jet silently fail
                    if (!resource.IsResourceJetProvider())
                    {
                        context.ExamFiles.Attach(examFile);
                        string fullPath = examFile.FullPath;
                        context.ExamFiles.Remove(examFile);
                        context.SaveChanges();
                        FileOperation.DeleteIfExists(fullPath);
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.DeleteExamFile failed: {0}", e.ToString());
            }
        }

    

        /// <summary>
        /// Looks up the resource in the cached list without refreshing. Jet and non-Jet providers
        /// use separate helper queries. The list is built inside the context and returned after it
        /// is disposed, and an unknown ID or any error gives null.
        /// </summary>
        public List<Exam> GetAllExamsInPatient(Guid resourceID, int patientID)
        {
            Resource resource = resourceContext.Resources.Find(r => r.ID == resourceID);
            try
            {              
                List<Exam> examList;
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    if (resource.IsResourceJetProvider())
                        examList = ArchiveContextHelper.GetAllExamsInPatientJet(context, patientID);
                    else
                        examList = ArchiveContextHelper.GetAllExamsInPatient(context, patientID);
                }
                return examList;
            }
            catch (Exception e)
            {
                log.ErrorFormat("Archiveservice.GetAllPatientsInResource [res={0}]. error: {1}", resource?.Description, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Only the first ID is used. An empty list makes First throw InvalidOperationException,
        /// and that exception reaches the caller.
        /// </summary>
        public List<Exam> GetAllExamsInPatient(List<Guid> resourceIDs, int patientID)
        {
            return GetAllExamsInPatient(resourceIDs.First(), patientID);
        }

        /// <summary>
        /// Unlike GetAllExamsInPatient, an error returns the empty list created up front rather
        /// than null, so callers cannot tell no exams from a failed query. filter is passed
        /// unchanged to the helper.
        /// </summary>
        public List<Exam> GetAllExamsInResource(Guid resourceID, string filter=null)
        {
            List<Exam> examList = new List<Exam>();
            Resource resource = resourceContext.Resources.Find(r => r.ID == resourceID);
            try
            {              
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    if (resource.IsResourceJetProvider())
                        examList = ArchiveContextHelper.GetAllExamsJet(context, filter);
                    else
                        examList = ArchiveContextHelper.GetAllExams(context, resource, filter);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllExams failed [res={0}]. Error: {1}", resource?.Description, e.ToString());
            }
            return examList;
        }

        /// <summary>
        /// Answers from the file's own CanOpen value; the resource is not consulted.
        /// </summary>
        public Domain.Archive.Types.ExamFileCanOpen CanOpen(ExamFile examFile, Resource resource)
        {
            return examFile.CanOpen;
        }



        [Obsolete]
        public void LoadExam(Resource resource, ExamFile examFile)
        {

            using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
            {
                 context.ExamFiles.Attach(examFile);
            }
        }
        #endregion

        /// <summary>
        /// Uses the same check-then-delegate steps as ModifyFileInResource, but calls ModifyExam
        /// after confirming the exam row exists.
        /// </summary>
        public void ModifyExamInResource(Resource resource, Exam exam)
        {
            try
            {

                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Exam e = context.Exams.Find(exam.ID);
                    if (e != null)
                    {
                        TransferDifferentContextHelper.ModifyExam(context, exam);
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.ModifyExamInResource failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Resolves the resource with GetResourceById, so Guid.Empty gives an AutoStorageResource
        /// and an unknown ID is refreshed once; a null resource skips the update. The marker is
        /// found by name, or created and saved, by the private AddMarker. Both the navigation
        /// property and MarkerID are then set before the final save.
        /// </summary>
        public void MarkExam(Guid resourceId, int examId, string marker)
        {
            var resource = GetResourceById(resourceId);
            if (resource != null)
                try
                {
                    using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                    {

                        Exam exam = context.Exams.Include("Marker").Include("Patient.Marker").FirstOrDefault(f => f.ID == examId);
                        // The private overload saves a new marker within this context first, so
                        // exam.Marker.ID already holds its key when it is copied into MarkerID.
                        exam.Marker = AddMarker(context, marker);
                        exam.MarkerID = exam.Marker.ID;
                        context.SaveChanges();
                    }
                }
                catch (Exception e)
                {
                    log.ErrorFormat("ArchiveService.MarkExam failed [res={0}]. Error: {1}", resource.Description, e.ToString());
                }
        }

        /// <summary>
        /// True only when the exam is not locked. The resource is used only in the log message.
        /// </summary>
        public bool CanDeleteExam(Exam exam, Resource resource)
        {
            if (IsDeletableInDbExam(exam, resource) != ExamFileCanModify.Yes)
                return false;
            return true;
        }

        #region Patient

        /// <summary>
        /// Writes marker.ID onto the passed patient, so the caller's copy matches, and onto the row
        /// loaded by ID in this context, then saves inside a transaction. Only marker.ID is read,
        /// and CreateAnamnesis and CreateExamFileAndExam pass a new Marker that holds only ID 3.
        /// </summary>
        public void SetPatientMarker(Resource resource, Patient patient, Marker marker)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    using (DbContextTransaction transaction = context.Database.BeginTransaction())
                    {
                        try
                        {
                            patient.MarkerID = marker.ID;                            
                            context.Patients.FirstOrDefault(p => p.ID == patient.ID).MarkerID = marker.ID;                            
                            context.SaveChanges();
                            transaction.Commit();
                        }
                        catch (Exception)
                        {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.SetPatientMarker failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Changes the patient in memory only; nothing is saved. When the loaded Marker's name
        /// equals the StrMarkerRead text, ignoring case, MarkerID becomes 3 while the Marker
        /// navigation keeps the old object. Patient.Marker must be loaded, or the name access
        /// throws.
        /// </summary>
        public void RemovePatientStatusRead(Patient patient)
        {

            if (patient.Marker.Name.ToUpper() == resourceManager.GetString("StrMarkerRead").ToUpper())
            {
                patient.MarkerID = 3;
            }           
        }

   

        public bool CanDeletePatient(Patient patient)
        {
            return false;
        }


        /// <summary>
        /// Starts from patients paired with their exams, so the exam ID filter selects the owning
        /// patient. It then eagerly loads all of that patient's exams with files, staff and
        /// lookups.
        /// </summary>
        public Patient GetPatientByIdExam(Resource resource, int examID)
        {
            log.DebugFormat("GetPatientByIdExam res.{0}, file.{1}", resource, examID);
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                   
                    Patient patient = context.Patients
                        .SelectMany(p => p.Exams, (p, e) => new { p, e })
                        .Where(c => c.e.ID == examID)
                        .Select(c => c.p)
                        .Include("Exams.Marker")
                        .Include("Exams.ExamFiles.Doctor")
                        .Include("Exams.ExamFiles.Technician")
                        .Include("Exams.ExamFiles.ReqDoctor")
                        .Include("Exams.ExamFiles.HospitalDepartment")
                        .Include("Exams.ExamFiles.Storage")
                        .Include("Exams.ExamFiles.ExamFileType")
                        .Include("City")
                        .Include("Country")
                        .Include("Province")
                        .Include("DoctorTechnician")
                        .Include("HospitalDepartment")
                        .Include("Marker")
                        .FirstOrDefault();

                    // Every exam is connected before the patient is returned. GetDbName and the
                    // cache lookup run once per exam, and each GetDbName call opens its own
                    // context.
                    foreach (Exam e in patient.Exams)
                    {
                        string dbName = GetDbName(resource);
                        StorageContext storageContext;
                        storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                        e.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);
                    }
                    return patient;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetPatientByIdExam failed: {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Loads the patient and its lookups only, without exams. GetConnectedPatientById also
        /// loads exams and files and connects them.
        /// </summary>
        public Patient GetPatientById(Resource resource, int patientID)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Patient p = context.Patients
                        .Include("City")
                        .Include("Country")
                        .Include("Province")
                        .Include("DoctorTechnician")
                        .Include("HospitalDepartment")
                        .Include("Marker")
                        .FirstOrDefault(f => f.ID == patientID);
                    return p;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetPatientById failed: {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Use this function only if you use Exam, ExamFiles, Storage
        /// </summary>
        public Patient GetConnectedPatientById(Resource resource, int patientID)
        {
            try
            {
                Patient p;
                // The context is closed before Connect runs, so every exam, file, staff and
                // storage entity used afterwards must already be loaded by the Include list.
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    p = context.Patients
                        .Include("City")
                        .Include("Country")
                        .Include("Province")
                        .Include("DoctorTechnician")
                        .Include("HospitalDepartment")
                        .Include("Marker")
                        .Include("Exams.Marker")
                        .Include("Exams.ExamFiles.Doctor")
                        .Include("Exams.ExamFiles.Technician")
                        .Include("Exams.ExamFiles.ReqDoctor")
                        .Include("Exams.ExamFiles.HospitalDepartment")
                        .Include("Exams.ExamFiles.Storage")
                        .Include("Exams.ExamFiles.ExamFileType")
                        .Include("City")
                        .Include("Country")
                        .Include("Province")
                        .Include("DoctorTechnician")
                        .Include("HospitalDepartment")
                        .Include("Marker")
                        .FirstOrDefault(f => f.ID == patientID);
                }

                // Builds a new StorageContext from the resource list instead of taking the cached
                // entry in storageContextDictionary. That call throws InvalidOperationException if
                // Init has not run, and the catch below turns it into null.
                List<Storage> storageList = GetStorageContextFromConnectionString(resource.ConnectionString).Storages;
                foreach (Exam e in p.Exams)
                {
                    // GetDbName runs once per exam, each time opening its own context on the same
                    // connection.
                    e.Connect(resource, resourceContext.Resources, storageList, GetDbName(resource));
                }

                return p;
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetConnectedPatientById failed: {0}", e.ToString());
                return null;
            }
        }
        #endregion

        #region Add/Update/Delete Patient / Resource

        /// <summary>
        /// Attaches the caller's patient as unchanged, then SetVisibleInResource alters it while it
        /// is tracked, so SaveChanges writes those changes to this resource's database.
        /// </summary>
        public void OpenPatientInResource(Resource resource, Patient patient)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    context.Patients.Attach(patient);
                    patient.SetVisibleInResource(resource);
                    context.SaveChanges();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.OpenPatientInResource failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// TransferDifferentContextHelper.AddPatient returns the entity for this context. That
        /// entity, not the argument, is marked visible, saved and returned; an error returns null.
        /// </summary>
        public Patient AddPatientInResource(Resource resource, Patient patient)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Patient addedpatient = TransferDifferentContextHelper.AddPatient(context, patient);
                    addedpatient.SetVisibleInResource(resource);
                    context.SaveChanges();
                    return addedpatient;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddPatientInResource failed: {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// The Find confirms the patient row exists before the context and the passed patient go to
        /// TransferDifferentContextHelper.ModifyPatient. A missing row is skipped, and errors are
        /// only logged.
        /// </summary>
        public void ModifyPatientInResource(Resource resource, Patient patient)
        {
            try
            {

                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Patient p = context.Patients.Find(patient.ID);
                    if (p != null)
                    {
                        TransferDifferentContextHelper.ModifyPatient(context, patient);
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.ModifyPatientInResource failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// A null list gives null. Of the cached resources whose IDs are listed, the first one of
        /// type DAT, if any, is the only one queried. Otherwise a single resource and several
        /// resources go to different loaders. IDs not in the cached list are dropped without a
        /// refresh.
        /// </summary>
        public List<Patient> GetAllPatientsInResources(List<Guid> resourceIDs)
        {
            if (resourceIDs == null)
                return null;

            // FindAll keeps the order of the cached list, not of resourceIDs, so both the DAT pick
            // and First follow resource order. Repeated IDs do not repeat a resource.
            List<Resource> resources = resourceContext.Resources.FindAll(r => resourceIDs.Exists(id => id == r.ID)).ToList();

            //if there is a database with all the patients, we use only that one
            Resource databaseWithAllPatients = resources.FirstOrDefault(r => r.ResourceType == ResourceDescriptionType.DAT);
            if (databaseWithAllPatients != null)
                return GetAllPatientsInDatabase(databaseWithAllPatients);

            //otherwise search patients in all selected resources
            if (resources.Count() == 1)
                return GetAllPatientsInResource(resources.First());
            else
                return GetAllPatientsInResourceList(resources);
        }

        /// <summary>
        /// An unknown ID passes null to the private overload, whose catch logs the failure and
        /// returns null.
        /// </summary>
        public List<Patient> GetAllPatientsInDatabase(Guid resourceId)
        {
            Resource databaseWithAllPatients = resourceContext.Resources.FirstOrDefault(r => r.ID == resourceId);
            return GetAllPatientsInDatabase(databaseWithAllPatients);
        }



        /// <summary>
        /// Starts from CanModify's resource check, and makes the file-level checks only when that
        /// check says Yes. An IO-locked resource or a read-only-flagged file wins over archiving:
        /// an archived file on a locked resource yields ReadOnlyFileSystem, not Archived.
        /// </summary>
        public ExamFileCanModify CanModifyReport(ExamFile examFile, Resource resource)
        {
            ExamFileCanModify result = CanModify(examFile, resource);
            if (result == ExamFileCanModify.Yes)
            {
                if ((resource.IsResourceIOLocked()) || (examFile.IsFileReadOnlyFlag()))
                    result = ExamFileCanModify.ReadOnlyFileSystem;                
                else if (examFile.IsArchived())
                    result = ExamFileCanModify.Archived;
            }

            return result;
        }

        /// <summary>
        /// Works like CanModifyReport without the archive test, so an archived file on a writable
        /// resource can still yield Yes here.
        /// </summary>
        public ExamFileCanModify CanModifyAnamnesi(ExamFile examFile, Resource resource)
        {
            ExamFileCanModify result = CanModify(examFile, resource);
            if (result == ExamFileCanModify.Yes)
            {
                if ((resource.IsResourceIOLocked()) || (examFile.IsFileReadOnlyFlag()))
                    result = ExamFileCanModify.ReadOnlyFileSystem;
            }

            return result;
        }
        /// <summary>
        /// A null resource throws before the try, so that case reaches the caller; later errors
        /// become false without any log entry. Each matching file with a non-empty PathLocal gets a
        /// .PDF extension in the same folder and type ID 107, so Srv\Pat\rec.xml becomes
        /// Srv\Pat\rec.PDF. When nothing matches, the method still returns true.
        /// </summary>
        public bool Change_TypeFile_PDF(Resource resource, int examFileID)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");

            try
            {

                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    foreach (ExamFile t_file in context.ExamFiles.Where(t_file => t_file.ID == examFileID))
                    {
                        if (t_file.PathLocal != "")
                        {
                            t_file.PathLocal = Path.Combine(Path.GetDirectoryName(t_file.PathLocal), Path.GetFileNameWithoutExtension(t_file.PathLocal)) + ".PDF";
                            t_file.ExamFileTypeID = 107;

                        }
                    }
                    context.SaveChanges();
                }
                return true;
            }
            catch (Exception)
            {
                return (false);
            }
        }

        /// <summary>
        /// Builds a file of type ID 11 for the exam, dated now, and inserts it with
        /// AddExamFileToResource. On success fileID receives the saved row's ID and the full path
        /// is returned. If the insert fails, the result is null and fileID is left unchanged.
        /// </summary>
        public string CreateReport(Guid resourceID, int examID, string tempPath, int selectedDoctorID, int selectedTechnicianID, int selectedRequiringDoctorID, int selectedHospitalID, string comment, ref int fileID)
        {
            Resource resource = GetResourceById(resourceID);
            ExamFile ef = CreateExamFile(resource, examID, DateTime.Now, 11, selectedDoctorID,
                selectedTechnicianID, selectedRequiringDoctorID, selectedHospitalID, comment, tempPath);
            if (!AddExamFileToResource(resource, ef))
                return null;
            fileID = ef.ID;
            return ef.FullPath;
        }

        /// <summary>
        /// Creates an exam and one file of type ID 24, links the file through exam.ExamFiles and
        /// inserts both with AddExamToResource. It then reloads the exam so Marker and Patient are
        /// loaded for the marker step. fileID and examID are set from the saved entities.
        /// </summary>
        public string CreateAnamnesis(Guid resourceID, int patientID, string tempPath, int selectedDoctorID, int selectedTechnicianID, int selectedRequiringDoctorID, int selectedHospitalID, string comment, string code, int selectedMarkerID, bool rv1, bool rv2, bool rv3, bool rv4, bool rv5, bool rv6, bool rv7, bool rv8, ref int fileID, ref int examID)
        {
            Resource resource = GetResourceById(resourceID);
            Exam exam = CreateExam(resource, patientID, code, rv1, rv2, rv3, rv4, rv5, rv6, rv7, rv8, selectedMarkerID);
            // exam.ID is still the unsaved value here. The file is tied to the exam by adding it
            // to exam.ExamFiles, which AddExamToResource inserts together with the exam.
            ExamFile examFile = CreateExamFile(resource, exam.ID, DateTime.Now, 24, selectedDoctorID, selectedTechnicianID, selectedRequiringDoctorID, selectedHospitalID, comment, tempPath);
            exam.ExamFiles = new List<ExamFile>();
            exam.ExamFiles.Add(examFile);
            AddExamToResource(resource, exam);
            // Reloading after the insert means exam.ID now holds the key assigned by the save, and
            // the patient with its marker is available.
            exam = GetExamById(resource, exam.ID);
      // The patient's marker changes only when all of these hold: the database is writable; the
      // resource is not both local-type and LocAux; the new exam's marker text is empty or equals
      // the StrMarkerNone text; and the patient's marker text matches StrMarkerRead, ignoring
      // case. In that case the patient gets marker ID 3.
      if (!resource.ReadOnlyDB())
            {
                if (!resource.TypeDbLocal() || !resource.LocAux())
                {
                    //Imposto il marchio stampato se il milestone è None
                    if (exam.Marker.ToString() == string.Empty || exam.Marker.ToString() == resourceManager.GetString("StrMarkerNone"))
                    {
                        Patient pat = exam.Patient;
                        //Legge lo stato della lettura del Paziente
                        if (pat.Marker.ToString().ToUpper() == resourceManager.GetString("StrMarkerRead").ToUpper())
                        {
                            Marker marker = new Marker();
                            marker.ID = 3;
                            SetPatientMarker(resource, pat, marker);
                        }
                    }
                }
            }
            fileID = examFile.ID;
            examID = exam.ID;
            return (examFile.FullPath);
        }

        /// <summary>
        /// Follows the same creation path as CreateAnamnesis, with fixed staff, hospital and marker
        /// IDs and a file type chosen by the caller. useTempPath is passed as AddExamToResource's
        /// hasAdjusting. After the reload, RemovePatientStatusRead runs in memory, and any change
        /// it makes is saved through SetPatientMarker. Whenever the method returns, it returns
        /// true.
        /// </summary>
        public bool CreateExamFileAndExam(Guid resourceID, ExamFileTypeId examFileTypeId, int patientID, string pathExamFile, DateTime recordingDateTime, bool useTempPath=false, string comment="")
        {
            Resource resource = GetResourceById(resourceID);

            Exam exam = CreateExam(resource, patientID, "", false, false, false, false, false, false, false, false, 3);
            ExamFile examFile = CreateExamFile(resource, exam.ID, DateTime.Now, (int)examFileTypeId, 17, 17, 17, 8, comment, pathExamFile);
            exam.ExamFiles = new List<ExamFile>();
            exam.ExamFiles.Add(examFile);
            AddExamToResource(resource, exam, useTempPath);
            exam = GetExamById(resource, exam.ID);
            // The marker ID is captured before RemovePatientStatusRead, so the comparison shows
            // whether that call changed anything that needs saving.
            var previousMarkerID = exam.Patient.MarkerID;
            RemovePatientStatusRead(exam.Patient);
            if (exam.Patient.MarkerID != previousMarkerID)
            {
                Marker marker = new Marker();
                marker.ID = 3;
                SetPatientMarker(resource, exam.Patient, marker);
            }

            return true;
        }

        /// <summary>
        /// Builds an unsaved event file of type ID 21, copying the date and staff from the exam's
        /// primary file, then inserts it with AddExamFileToResource after the building context is
        /// disposed. The file is returned even when that insert reports false. A missing primary
        /// file makes the copy throw, and the result is null.
        /// </summary>
        public ExamFile CreateEventFile(Resource resource, Exam exam, string tempFilePath)
        {
            try
            {
                ExamFile ef;
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    ef = context.ExamFiles.Create();
                    ExamFile primaryExamFile = context.ExamFiles.FirstOrDefault(f => f.ExamID == exam.ID && f.Primary);
                    ef.Primary = false;
                    ef.Comment = string.Empty;
                    ef.ExamID = exam.ID;
                    ef.Date = primaryExamFile.Date;
                    ef.FileDateLastModify = DateTime.Now;
                    ef.Duration = 0;

                    // Uses the same three-segment conversion as CreateExamFile. A temporary path
                    // with fewer than three segments throws, and the catch returns null.
                    ef.PathLocal = GetLocalFromFullPath(tempFilePath);
                    ef.PathArchive = "";

                    ef.ExamFileTypeID = 21;
                    ef.TechnicianID = primaryExamFile.TechnicianID;
                    ef.DoctorID = primaryExamFile.DoctorID;
                    ef.ReqDoctorID = primaryExamFile.ReqDoctorID;
                    ef.HospitalDepartmentID = primaryExamFile.HospitalDepartmentID;

                    ef.UsedByResource = resource.Description;
                    ef.FileLen = 0;
                    ef.StorageID = null;
                    ef.TempFullPath = tempFilePath;
                    string dbName = GetDbName(resource);
                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    ef.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);

                }
                AddExamFileToResource(resource, ef);
                return ef;

            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.CreateEventFile failed: {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns false when the row is missing, when its PathLocal is empty, or on any error,
        /// which is logged as a warning. Otherwise it stores the new path exactly as given, without
        /// the three-segment conversion, and returns true.
        /// </summary>
        public bool ChangePathLocal(Resource resource, int examFileID, string filepath)
        {
            try
            {
                log.DebugFormat("ChangePathLocal resource='{0}'; examFile ID='{1}'; fileFullPath='{2}'", resource.Description, examFileID, filepath);
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    var result = from examfile in context.ExamFiles where examfile.ID == examFileID select examfile;
                    ExamFile t_examFile = result.FirstOrDefault();
                    if (t_examFile == null)
                    {
                        return (false);
                    }
                    if (t_examFile.PathLocal == "")
                    {
                        return (false);
                    }
                    t_examFile.PathLocal = filepath;
                    context.SaveChanges();
                }
                return (true);
            }
            catch (Exception e)
            {
                log.WarnFormat("ChangePathLocal exception: {0}", e.ToString());
                return (false);
            }
        }
        #endregion

        #region Doctor
        //ottimizzazione gestione elenco del medico, leggendo solo i doctor invece che tutti i doctor/technician

        public List<DoctorTechnician> GetAllDoctors(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    // Returns doctors only, skipping entries whose first and last names are both
                    // empty, sorted by last name then first name. ToList runs the query before the
                    // context is disposed.
                    return context.DoctorTechnicians.Where(p => p.IsDoctor && (p.FirstName != "" || p.LastName != "")).OrderBy(p => p.LastName).ThenBy(p => p.FirstName).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllDoctors failed: {0}", e.ToString());
                return null;
            }
        }
        /// <summary>
        /// ottimizzazione gestione elenco del tecnico, leggendo solo i technician invece che tutti i doctor/technician
        /// </summary>
        public List<DoctorTechnician> GetAllTechnicians(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    // Uses the negation of the doctor test, with the same name filter and the same
                    // ordering.
                    return context.DoctorTechnicians.Where(p => !p.IsDoctor && (p.FirstName != "" || p.LastName != "")).OrderBy(p => p.LastName).ThenBy(p => p.FirstName).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllTechnicians failed: {0}", e.ToString());
                return null;
            }
        }
        public List<DoctorTechnician> GetAllDoctorTechnicians(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    // Returns every staff row, with no role or name filter, in the same
                    // last-name-then-first-name order.
                    return context.DoctorTechnicians.OrderBy(p => p.LastName).ThenBy(p => p.FirstName).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllDoctorTechnicians failed: {0}", e.ToString());
                return null;
            }
        }



        /// <summary>
        /// Matches exactly on the doctor flag and both names. When several rows match, the first
        /// the database returns wins; -1 means no match or an error.
        /// </summary>
        public int GetDoctorTechnicianId(Resource resource, string FirstName, string LastName, bool IntExt, bool DocTech)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    List<DoctorTechnician> docTechList = context.DoctorTechnicians.Where(p => p.IsDoctor == DocTech && p.FirstName == FirstName && p.LastName == LastName).ToList();
                    if (docTechList.Count > 0)
                        return docTechList.First().ID;
                }
                return -1;
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetDoctorTechnicianId failed: {0}", e.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Finds the staff entry by name and role, or creates it with an empty title; intExt is
        /// passed only as a new entry's internal flag. -1 means both the lookup and the creation
        /// failed.
        /// </summary>
        public int GetDocTechIdFromLoggedUser(Resource resource, string firstName, string lastName, bool intExt, bool docTech)
        {
            int id = GetDoctorTechnicianId(resource, firstName, lastName, intExt, docTech);
            if (id == -1)
            {
                DoctorTechnician doc = CreateDoctorTechnician(resource, firstName, lastName, "", docTech, intExt);
                if (doc != null)
                    return doc.ID;
                return -1;
            }
            else
                return id;
        }

        #endregion

        #region Common
        public List<City> GetAllCities(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    // This loader and the lookup loaders below read the whole table ordered by
                    // Name before the context closes, and return null on error.
                    return context.Cities.OrderBy(p => p.Name).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllCities failed: {0}", e.ToString());
                return null;
            }
        }

        public List<Province> GetAllProvinces(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    return context.Provinces.OrderBy(p => p.Name).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllProvinces failed: {0}", e.ToString());
                return null;
            }
        }

        public List<Country> GetAllCountries(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    return context.Countries.OrderBy(p => p.Name).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllCountries failed: {0}", e.ToString());
                return null;
            }
        }

        public List<HospitalDepartment> GetAllHospitalDepartments(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    return context.HospitalDepartments.OrderBy(p => p.Name).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllHospitalDepartments failed: {0}", e.ToString());
                return null;
            }
        }

        public List<Marker> GetAllMarkers(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    return context.Markers.OrderBy(p => p.Name).ToList();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetAllMarkers failed: {0}", e.ToString());
                return null;
            }
        }
        #endregion

        #region Add/Update/Delete Doctor/Technician, City, Hospital, Country, Province, Marker

        /// <summary>
        /// DbSet.Add returns the same instance it was given, so after SaveChanges the caller's
        /// object holds the new key; an error returns null. The city, province, country and
        /// hospital adders below work the same way.
        /// </summary>
        public Marker AddMarkerInResource(Resource resource, Marker marker)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Marker addedmarker = context.Markers.Add(marker);
                    context.SaveChanges();
                    return addedmarker;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddMarkerInResource failed: {0}", e.ToString());
                return null;
            }
        }

        public City AddCityInResource(Resource resource, City city)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    City addedcity = context.Cities.Add(city);
                    context.SaveChanges();
                    return addedcity;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddCityInResource failed: {0}", e.ToString());
                return null;
            }
        }

        public Province AddProvinceInResource(Resource resource, Province province)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Province addedprovince = context.Provinces.Add(province);
                    context.SaveChanges();
                    return addedprovince;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddProvinceInResource failed: {0}", e.ToString());
                return null;
            }
        }

        public Country AddCountryInResource(Resource resource, Country country)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Country addedcountry = context.Countries.Add(country);
                    context.SaveChanges();
                    return addedcountry;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddCountryInResource failed: {0}", e.ToString());
                return null;
            }
        }

        public HospitalDepartment AddHospitalDepartmentInResource(Resource resource, HospitalDepartment hospitalDepartment)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    HospitalDepartment addedHospitalDepartment = context.HospitalDepartments.Add(hospitalDepartment);
                    context.SaveChanges();
                    return addedHospitalDepartment;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddHospitalDepartmentInResource failed: {0}", e.ToString());
                return null;
            }
        }


        public DoctorTechnician AddDoctorTechnicianInResource(Resource resource, DoctorTechnician doctorTechnician)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    // Unlike the lookup adders, staff go through
                    // TransferDifferentContextHelper.AddDocTech. Its returned entity, not the
                    // argument, is saved and returned.
                    DoctorTechnician addedDoctorTechnician = TransferDifferentContextHelper.AddDocTech(context, doctorTechnician);
                    context.SaveChanges();
                    return addedDoctorTechnician;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddDoctorTechnician failed: {0}", e.ToString());
                return null;
            }
        }

        #endregion
        #region Helper

        //Read storages and then 
        internal SerializableDictionary<string, StorageContext> InitStorageContexts(ResourceContext resourceContext, string storagesCacheFile)
        {
            log.Debug("InitStorageContexts");
            // Starts empty and is replaced by the deserialized cache when the cache file exists.
            SerializableDictionary<string, StorageContext> storageContextDictionary = new SerializableDictionary<string, StorageContext>();

            if (File.Exists(storagesCacheFile))
            {
               // From the cache only the keys and objects are reused. Entries for connection
               // strings no longer in resourceContext are dropped, and each kept entry is
               // refreshed with storage paths recomputed from the current resources.
               storageContextDictionary = (SerializableDictionary<string, StorageContext>)ObjectXmlSerializer.FromXml(File.ReadAllText(storagesCacheFile), typeof(SerializableDictionary<string, StorageContext>));

                //remove history database
                foreach (KeyValuePair<string, StorageContext> pair in storageContextDictionary.ToList())
                {
                    // Iterating a ToList snapshot is what allows entries to be removed from the
                    // dictionary inside the loop.
                    if (!resourceContext.ConnectionStringList.Contains(pair.Key))
                    {
                        storageContextDictionary.Remove(pair.Key);
                    }
                    else
                    {
                        Tuple<List<string>, List<string>> storagePaths = GetStoragePathsFromConnectionString(resourceContext, pair.Key);
                        pair.Value.RefreshStorages(storagePaths.Item1, storagePaths.Item2);
                    }
                }

                //add elements
                foreach (string item in resourceContext.ConnectionStringList)
                {
                    // A connection string missing from the cache, such as one for a resource added
                    // after the file was written, gets a newly built StorageContext.
                    StorageContext storageContext;
                    if (!storageContextDictionary.TryGetValue(item, out storageContext))
                    {
                        storageContext = GetStorageContextFromConnectionString(resourceContext, item);
                        storageContextDictionary.Add(item, storageContext);
                    }
                }

            }
            else
            {
                foreach (string item in resourceContext.ConnectionStringList)
                {
                    StorageContext storageContext = GetStorageContextFromConnectionString(resourceContext, item);
                    storageContextDictionary.Add(item, storageContext);
                }

            }


            // The cache file is rewritten on every run, so after Init it holds exactly the current
            // connection strings.
            string storageContextDictionaryXml = ObjectXmlSerializer.ToXml(storageContextDictionary);
            File.WriteAllText(storagesCacheFile, storageContextDictionaryXml); 
            return storageContextDictionary;
        }

        #region Manage Storage
        /// <summary>
        /// find all storage paths for a connection string
        /// </summary>
        private Tuple<List<string>, List<string>> GetStoragePathsFromConnectionString(IResourceContext resourceContext, string connectionString)
        { 
            // Item1 collects one storage file path per STO resource on this connection. Item2
            // collects MULTISTORAGEDIRLIMIT candidate paths per STM resource, whether or not those
            // folders exist.
            List<string> monoStoragePathList = new List<string>();
            List<string> multiStoragePathList = new List<string>();

            log.Trace("GetStoragePathsFromConnectionString create storage list");
            //add mono-storage paths
            foreach (Resource r in resourceContext.Resources
                .Where(r => r.ResourceType == ResourceDescriptionType.STO && r.ConnectionString == connectionString)
                .ToList())
            {
                    monoStoragePathList.Add(Path.Combine(r.PathResource, SettingsFiles.StorageSystem98));
            }
            log.Trace("GetStoragePathsFromConnectionString create multiStorage list");
            //add multi-storage paths
            foreach (Resource r in resourceContext.Resources
                .Where(r => r.ResourceType == ResourceDescriptionType.STM && r.ConnectionString == connectionString)
                .ToList())
            {

                for (int i = 0; i < MULTISTORAGEDIRLIMIT; i++)
                {
                    // Folder names are padded to two digits, Storage00 to Storage49 with the limit
                    // of 50; i = 7 gives PathResource\Storage07 followed by the storage file name.
                    // Two STM resources on one connection give 100 paths.
                    multiStoragePathList.Add(Path.Combine(r.PathResource, "Storage" + i.ToString("00"), SettingsFiles.StorageSystem98));
                }
            }

            return new Tuple<List<string>, List<string>>(monoStoragePathList, multiStoragePathList);
        }

        /// <summary>
        /// Builds a new StorageContext from the current path lists; the result is not added to the
        /// cache.
        /// </summary>
        private StorageContext GetStorageContextFromConnectionString(IResourceContext resourceContext, string connectionString)
        {
           Tuple< List<string>, List < string >> storagePaths = GetStoragePathsFromConnectionString(resourceContext, connectionString);
            return new StorageContext(storagePaths.Item1, storagePaths.Item2);
        }
        
        /// <summary>
        /// Requires Init to have loaded resourceContext. Each call returns a new StorageContext
        /// rather than the cached one.
        /// </summary>
        public StorageContext GetStorageContextFromConnectionString(string connectionString)
        {
            if (resourceContext == null)
                throw new InvalidOperationException("ResourceContext is null. perform initialize");

            return GetStorageContextFromConnectionString(resourceContext, connectionString);
        }


      

        #endregion

        /// <summary>
        /// Combines the lock check over the patient's exams and stops at the first locked one, so a
        /// patient with no exams counts as modifiable. The exams come from GetAllExamsInPatient, so
        /// resource.ID must be in the cached list.
        /// </summary>
        public bool CanModifyPatient(Patient patient, Resource resource)
        {
            bool result = true;
            foreach (Exam exam in GetAllExamsInPatient(resource.ID, patient.ID))
            {
                result &= IsModifiableInDbExam(exam, resource) == ExamFileCanModify.Yes ? true : false;
                if (!result)
                    break;
            }

            return result;
        }







        /// <summary>
        /// Only the lock flag on the passed exam object decides; nothing is reloaded from the
        /// database.
        /// </summary>
        public bool CanModifyExam(Exam exam, Resource resource)
        {
            if (IsModifiableInDbExam(exam, resource) != ExamFileCanModify.Yes)
                return false;

            return true;
        }

        /// <summary>
        /// The answer comes from the owning exam reloaded from the database, not from any lock
        /// state on the caller's objects.
        /// </summary>
        public bool CanModifyFile(ExamFile examFile, Resource resource)
        {           
            if (IsModifiableInDbExamFile(examFile, resource) != ExamFileCanModify.Yes)
                return false;

            return true;
        }

        /// <summary>
        /// Reads the lock flag already on the passed exam: Yes when unlocked, otherwise No with an
        /// info log.
        /// </summary>
        private ExamFileCanModify IsDeletableInDbExam(Exam exam, Resource resource)
        {
            ExamFileCanModify result = ExamFileCanModify.No;
            if (!exam.IsLocked)
                result = ExamFileCanModify.Yes;
            else
            {
                log.InfoFormat("The exam '{0}' in database '{1}' is locked by background copy ", exam.ID.ToString(), resource.DatabaseName);
            }

            return result;
        }

        /// <summary>
        /// Files of type ID 130 are refused outright. Any other file is judged by its owning exam,
        /// reloaded through GetExamByIdFile, and an exam that cannot be loaded counts as No.
        /// </summary>
        private ExamFileCanModify IsDeletableInDbExamFile(ExamFile examFile, Resource resource)
        {
            ExamFileCanModify result = ExamFileCanModify.No;

            //NOTE: Lanrelor file can not be delete only exam because there are two files  (File-->Delete All Files)
            if (examFile.ExamFileTypeID == 130)
            {
                log.InfoFormat("The file '{0}' in database '{1}' is a Lanrelor file. It is not possible to delete the single file", examFile.ID.ToString(), resource.DatabaseName);
                return result;
            }

            Exam exam = GetExamByIdFile(resource, examFile.ID);
            if (exam == null)
                return result;
            if (!exam.IsLocked)
                result = ExamFileCanModify.Yes;
            else
            {
                log.InfoFormat("The exam '{0}' in database '{1}' is locked by background copy ", exam.ID.ToString(), resource.DatabaseName);
            }

            return result;
        }

        /// <summary>
        /// Reloads the owning exam so the lock state is current. An exam that cannot be loaded
        /// gives No, and a locked exam gives No with an info log.
        /// </summary>
        private ExamFileCanModify IsModifiableInDbExamFile(ExamFile examFile, Resource resource)
        {
            ExamFileCanModify result = ExamFileCanModify.No;
            //only check of exam because another file can be locked
            //note: exam should always have a single file          
            Exam exam = GetExamByIdFile(resource, examFile.ID);
            if (exam == null)
                return result;
            if (!exam.IsLocked)
                result = ExamFileCanModify.Yes;
            else
            {
                log.InfoFormat("The exam '{0}' in database '{1}' is locked by background copy ", exam.ID.ToString(), resource.DatabaseName);
            }

            return result;
        }


        /// <summary>
        /// Yes only when the resource is read-write and not Jet-provided. Failing either test gives
        /// ReadOnlyResource; both tests set the same value, so their order does not change the
        /// result.
        /// </summary>
        private ExamFileCanModify CanModify(ExamFile examFile, Resource resource)
        {
            ExamFileCanModify result = ExamFileCanModify.Yes;

            //check resource
            if (!resource.ModeRW)
                result = ExamFileCanModify.ReadOnlyResource;

            //check resource
            if (resource.IsResourceJetProvider())
                result = ExamFileCanModify.ReadOnlyResource;

            return result;
        }

        private ExamFileCanModify IsModifiableInDbExam(Exam exam, Resource resource)
        {
            ExamFileCanModify result = ExamFileCanModify.No;

            if (!exam.IsLocked)
                result = ExamFileCanModify.Yes;
            else
            {
                log.InfoFormat("The exam '{0}' in database '{1}' is locked by background copy ", exam.ID.ToString(), resource.DatabaseName);
            }

            return result;
        }

        /// <summary>
        /// Jet resources return an empty string without opening a context. Otherwise the first
        /// DbInfos row whose AllInfo starts with NAME: is split on colons and the second piece
        /// returned: NAME:Main gives Main, and NAME:A:B gives A. No such row gives null, and an
        /// error gives an empty string.
        /// </summary>
        public string GetDbName(Resource resource)
        {
            log.TraceFormat("GetDbName {0}", resource);
            if (resource.IsResourceJetProvider())
                return string.Empty;

            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    DbInfo dbInfos = context.DbInfos.FirstOrDefault(f => f.AllInfo.StartsWith("NAME:"));
                    return dbInfos?.AllInfo.Split(':')[1];
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.GetDbName failed: {0}", e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds an unsaved, non-primary file with zero length and duration and an empty archive
        /// path. PathLocal keeps the last three segments of tempFullPath, while TempFullPath keeps
        /// the whole path. The file is connected and returned without being added, so it is stored
        /// only through AddExamFileToResource or AddExamToResource. Any error, including a path
        /// that is too short, returns null.
        /// </summary>
        public ExamFile CreateExamFile(Resource resource, int examID, DateTime fileDate, int examFileTypeID,
            int doctorID, int technicianID, int requiringDoctorID, int hospitalID, string comment, string tempFullPath)
        {
            try
            {               
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    ExamFile ef = context.ExamFiles.Create();
                    ef.Primary = false;
                    ef.Comment = comment;
                    ef.ExamID = examID;
                    ef.Date = fileDate;
                    ef.FileDateLastModify = DateTime.Now;
                    ef.Duration = 0;

                    ef.PathLocal = GetLocalFromFullPath(tempFullPath);
                    ef.PathArchive = "";

                    ef.ExamFileTypeID = examFileTypeID;

                    ef.TechnicianID = technicianID;
                    ef.DoctorID = doctorID;
                    ef.ReqDoctorID = requiringDoctorID;
                    ef.HospitalDepartmentID = hospitalID;

                    ef.UsedByResource = resource.Description;
                    ef.FileLen = 0;
                    ef.TempFullPath = tempFullPath;
                    string dbName = GetDbName(resource);

                    StorageContext storageContext;
                    storageContextDictionary.TryGetValue(resource.ConnectionString, out storageContext);
                    ef.Connect(resource, resourceContext.Resources, storageContext?.Storages, dbName);
                    return ef;
                }
                

            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.CreateExamFile failed: {0}", e.ToString());
                return null;
            }
        }

        //Srv.-Path
        private string GetLocalFromFullPath(string tempFullPath)
        {
            // Splits on both slash kinds and rejoins the last three pieces with the platform
            // separator: D:\Root\Srv\Pat\rec.dat gives Srv\Pat\rec.dat. a\b has only two pieces
            // and throws ArgumentException. A trailing separator leaves an empty last piece, which
            // still counts.
            string[] parts = tempFullPath.Split('\\', '/');
            if (parts.Length < 3)
                throw new ArgumentException("full path '" + tempFullPath + "' has no correct format (need to have at least two subfolders)");
            return Path.Combine(parts[parts.Length - 3], parts[parts.Length - 2], parts[parts.Length - 1]);
        }

        /// <summary>
        /// Null arguments throw before the try and so reach the caller; database errors are logged
        /// and return null. The new entry is saved at once, so its ID is set on return.
        /// </summary>
        private DoctorTechnician CreateDoctorTechnician(Resource resource, string firstName, string lastName, string title, bool isDoctor, bool isInternal)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");
            if (firstName == null)
                throw new ArgumentNullException("firstName");
            if (lastName == null)
                throw new ArgumentNullException("lastName");
            if (title == null)
                throw new ArgumentNullException("title");
           
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    DoctorTechnician doctorTechnician = context.DoctorTechnicians.Create();
                    doctorTechnician.FirstName = firstName;
                    doctorTechnician.LastName = lastName;
                    doctorTechnician.IsInternal = isInternal;
                    doctorTechnician.IsDoctor = isDoctor;
                    doctorTechnician.Title = title;                
                    context.DoctorTechnicians.Add(doctorTechnician);
                    context.SaveChanges();
                    return doctorTechnician;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.CreateDoctorTechnician failed: {0}", e.ToString());
                return null;
            }
        }
        #endregion
        #region Patient
        /// <summary>
        /// Loads every patient of the database with lookups, with no filter and no exams.
        /// GetAllPatientsInResources uses it when a DAT resource is selected.
        /// </summary>
        private List<Patient> GetAllPatientsInDatabase(Resource resource)
        {
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    var query = context.Patients
                        .Select(p => p)
                            .Include("City")
                            .Include("Country")
                            .Include("Province")
                            .Include("DoctorTechnician")
                            .Include("HospitalDepartment")
                            .Include("Marker");

                    return query.ToList();


                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("GetAllPatientsInDatabase [res={0}]. error: {1}", resource?.Description, e.ToString());
                return null;
            }
        }
        #endregion
        #region Common
        /// <summary>
        /// Runs inside the caller's context and reuses a marker whose name matches exactly as the
        /// database compares strings. A new marker is saved immediately so it has its key before
        /// the caller uses it.
        /// </summary>
        private Marker AddMarker(ArchiveContext context, string markerString)
        {

            Marker m = context.Markers.FirstOrDefault(m1 => m1.Name == markerString);

            if (m != null) return m;

            Marker newMarker = new Marker { Name = markerString };

            context.Markers.Add(newMarker);
            context.SaveChanges();

            return newMarker;
        }

        /// <summary>
        /// Standalone form with its own context: returns an existing marker of the same name, or
        /// creates and saves one. Returns null on error.
        /// </summary>
        public Marker AddMarker(Resource resource, string markerString)
        {
            Marker m = null;
            try
            {
                using (ArchiveContext context = new ArchiveContext(resource.ConnectionString))
                {
                    Marker existingMarker = context.Markers.FirstOrDefault(m1 => m1.Name == markerString);
                    if (existingMarker != null)
                        return existingMarker;

                    m = new Marker { Name = markerString };

                    context.Markers.Add(m);
                    context.SaveChanges();
                }

            }
            catch (Exception e)
            {
                log.ErrorFormat("ArchiveService.AddMarker failed: {0}", e.ToString());
                m = null;
            }

            return m;
        }

        #endregion


        #region Members

        /// <summary>
        /// Set by Init from the resource settings file. Every resource lookup in this class
        /// searches its Resources list.
        /// </summary>
        private ResourceContext resourceContext;
         /// <summary>
         /// Keyed by connection string, so resources that share a database share one
         /// StorageContext. Filled by InitStorageContexts and mirrored in storagesCache.xml.
         /// </summary>
         private SerializableDictionary<string, StorageContext> storageContextDictionary;
        /// <summary>
        /// The number of StorageNN folders probed under each STM resource; 50 yields Storage00
        /// through Storage49.
        /// </summary>
        private const int MULTISTORAGEDIRLIMIT = 50;

        #region Singleton
        /// <summary>
        /// volatile, so the unlocked read in Instance does not see a partly built service.
        /// </summary>
        private static volatile ArchiveService instance = null;
        /// <summary>
        /// Private lock object that serializes creation in Instance.
        /// </summary>
        private static readonly object syncRoot = new object();
        #endregion
        /// <summary>
        /// Stops Init from running twice; nothing in this class resets it.
        /// </summary>
        bool isInitialized = false;

        #endregion
    }
}
