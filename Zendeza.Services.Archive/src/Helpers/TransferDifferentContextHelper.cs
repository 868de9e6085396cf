/*
 * Copies exams, their files and patients into a target ArchiveContext, or writes edited values
 * onto rows that the context already holds. The add path starts at AddExam. It resolves the
 * patient and marker, saves the new exam so that it has an ID, then inserts one file row per input
 * file and saves again. Every lookup entity (doctor or technician, department, marker, city,
 * province, country, storage, file type) passes through a find-or-copy helper. That helper reuses
 * a row in the context that matches by name or similar fields, and otherwise adds a copy and saves
 * it at once. The Modify methods find the row by ID, overwrite its fields, remap its lookups
 * through the same helpers and save.
 */
namespace Zendeza.Services.Archive.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;

    using Data.Archive;

    using Domain.Archive.Entities;

    public static class TransferDifferentContextHelper
    {
        #region Modify

        /// <summary>
        /// Finds the file by ID in sourceContext and overwrites only Comment, the three people and
        /// the department on that row; all its other fields stay as they are. An ID with no row
        /// raises InvalidOperationException.
        /// </summary>
        internal static ExamFile ModifyFile(ArchiveContext sourceContext, ExamFile file)
        {
            if (sourceContext == null)
            {
                throw new ArgumentNullException("sourceContext");
            }

            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            var sourceFile = sourceContext.ExamFiles.Find(file.ID);

            if (sourceFile == null)
            {
                throw new InvalidOperationException(string.Format("file not found (file=\"{0}\", ID={1}", file, file.ID));
            }

            sourceFile.Comment = file.Comment;
            // Each helper saves any row it adds before returning, so the ID read on the next line
            // is the one the entity was saved with.
            sourceFile.Doctor = AddDocTech(sourceContext, file.Doctor);
            sourceFile.DoctorID = sourceFile.Doctor.ID;
            sourceFile.ReqDoctor = AddDocTech(sourceContext, file.ReqDoctor);
            sourceFile.ReqDoctorID = sourceFile.ReqDoctor.ID;
            sourceFile.Technician = AddDocTech(sourceContext, file.Technician);
            sourceFile.TechnicianID = sourceFile.Technician.ID;
            sourceFile.HospitalDepartment = AddHospDep(sourceContext, file.HospitalDepartment);
            sourceFile.HospitalDepartmentID = sourceFile.HospitalDepartment.ID;

            // Saves the edits to the file row itself; any lookup rows the helpers added were saved
            // one by one before this point.
            sourceContext.SaveChanges();

            return sourceFile;
        }

        /// <summary>
        /// Overwrites Code, Comment, Rv_1 to Rv_8 and the marker on the exam found by ID. The
        /// patient and file links of the exam are not touched.
        /// </summary>
        internal static Exam ModifyExam(ArchiveContext sourceContext, Exam exam)
        {
            if (sourceContext == null)
            {
                throw new ArgumentNullException("sourceContext");
            }

            if (exam == null)
            {
                throw new ArgumentNullException("exam");
            }

            var sourceExam = sourceContext.Exams.Find(exam.ID);

            if (sourceExam == null)
            {
                throw new InvalidOperationException(string.Format("exam not found (exam=\"{0}\", ID={1}", exam, exam.ID));
            }

            sourceExam.Code = exam.Code;
            sourceExam.Comment = exam.Comment;
            sourceExam.Rv_1 = exam.Rv_1;
            sourceExam.Rv_2 = exam.Rv_2;
            sourceExam.Rv_3 = exam.Rv_3;
            sourceExam.Rv_4 = exam.Rv_4;
            sourceExam.Rv_5 = exam.Rv_5;
            sourceExam.Rv_6 = exam.Rv_6;
            sourceExam.Rv_7 = exam.Rv_7;
            sourceExam.Rv_8 = exam.Rv_8;

            // The marker is resolved by name in this context, so a marker name that does not exist
            // there yet is inserted as a new row.
            sourceExam.Marker = AddMarker(sourceContext, exam.Marker);
            sourceExam.MarkerID = sourceExam.Marker.ID;

            sourceContext.SaveChanges();

            return sourceExam;
        }

        #endregion

        #region Add

        /// <summary>
        /// Add exam & examFile from context to current context
        /// </summary>
        public static Exam AddExam(ArchiveContext context, List<ExamFile> examFileToAdd)
        {
            // An empty list returns null without touching the context, so callers must check for
            // null. A null list throws.
            if (examFileToAdd.Count == 0)
            {
                return null;
            }

            // Patient, code, marker and comment all come from the first file's Exam; the other
            // files' Exam references are never read, so every file in the list ends up attached to
            // this one new exam.
            var examSource = examFileToAdd.First().Exam;

            var exam = new Exam { ExamFiles = new Collection<ExamFile>() };
            // Reuses the patient that context.GetEqualsPatient returns, or else adds a copy (see
            // AddPatient).
            exam.Patient = AddPatient(context, examSource.Patient);
            exam.PatientID = exam.Patient.ID;
            exam.Code = examSource.Code;
            exam.Rv_1 = examSource.Rv_1;
            exam.Rv_2 = examSource.Rv_2;
            exam.Rv_3 = examSource.Rv_3;
            exam.Rv_4 = examSource.Rv_4;
            exam.Rv_5 = examSource.Rv_5;
            exam.Rv_6 = examSource.Rv_6;
            exam.Rv_7 = examSource.Rv_7;
            exam.Rv_8 = examSource.Rv_8;
            exam.Marker = AddMarker(context, examSource.Marker);
            exam.MarkerID = exam.Marker.ID;
            exam.Comment = examSource.Comment;

            // The exam is saved before its files are created so that exam.ID is already set when
            // AddExamFile copies it into each file's ExamID.
            context.Exams.Add(exam);
            context.SaveChanges();

            AddExamFiles(context, examFileToAdd, exam);
            // ControlPrimary runs only after all files are attached, and the SaveChanges that
            // follows persists whatever it changed.
            exam.ControlPrimary();
            context.SaveChanges();

            return exam;
        }

        private static ICollection<ExamFile> AddExamFiles(ArchiveContext context, IEnumerable<ExamFile> examFiles, Exam examSource)
        {
            // ToList forces the lazy Select to run; without it no AddExamFile call would run and
            // no file would be inserted.
            return examFiles.Select(item => AddExamFile(context, item, examSource)).ToList();
        }

        /// <summary>
        /// Builds a new file row for the target exam, copies its plain values and remaps each
        /// lookup through the find-or-copy helpers. It then adds and saves the row, so N files cost
        /// at least N saves.
        /// </summary>
        private static ExamFile AddExamFile(ArchiveContext context, ExamFile examFile, Exam examSource)
        {
            var examFileDestination = new ExamFile();
            examFileDestination.Exam = examSource;
            // Reads a valid ID only because AddExam has already saved the exam.
            examFileDestination.ExamID = examFileDestination.Exam.ID;
            examFileDestination.Storage = AddStorage(context, examFile.Storage);

            // Storage is the only optional lookup: when the source file has none, AddStorage
            // returns null and both Storage and StorageID are left unset.
            if (examFileDestination.Storage != null)
            {
                examFileDestination.StorageID = examFileDestination.Storage.ID;
            }

            examFileDestination.Primary = examFile.Primary;
            examFileDestination.ExamFileType = AddExamFileType(context, examFile.ExamFileType);
            examFileDestination.ExamFileTypeID = examFileDestination.ExamFileType.ID;
            examFileDestination.Date = examFile.Date;
            examFileDestination.Technician = AddDocTech(context, examFile.Technician);
            examFileDestination.TechnicianID = examFileDestination.Technician.ID;
            examFileDestination.Doctor = AddDocTech(context, examFile.Doctor);
            examFileDestination.DoctorID = examFileDestination.Doctor.ID;
            examFileDestination.ReqDoctor = AddDocTech(context, examFile.ReqDoctor);
            examFileDestination.ReqDoctorID = examFileDestination.ReqDoctor.ID;
            examFileDestination.HospitalDepartment = AddHospDep(context, examFile.HospitalDepartment);
            examFileDestination.HospitalDepartmentID = examFileDestination.HospitalDepartment.ID;
            examFileDestination.Duration = examFile.Duration;
            examFileDestination.PathLocal = examFile.PathLocal;
            examFileDestination.PathArchive = examFile.PathArchive;
            examFileDestination.FileDateLastModify = examFile.FileDateLastModify;
            examFileDestination.FileLen = examFile.FileLen;
            examFileDestination.Comment = examFile.Comment;
            examFileDestination.UsedByResource = examFile.UsedByResource;

            context.ExamFiles.Add(examFileDestination);
            context.SaveChanges();

            return examFileDestination;
        }

        /// <summary>
        /// Add patient from context to current context
        /// </summary>
        public static Patient AddPatient(ArchiveContext context, Patient patient)
        {
            var patDest = context.GetEqualsPatient(patient);

            if (patDest != null)
            {
                return patDest;
            }

            var patientSource = Patient.CreateNew();
            patientSource.Title = patient.Title;
            patientSource.LastName = patient.LastName;
            patientSource.FirstName = patient.FirstName;
            patientSource.MiddleName = patient.MiddleName;
            patientSource.BirthDate = patient.BirthDate;
            patientSource.SexMale = patient.SexMale;
            patientSource.Height = patient.Height;
            patientSource.Weight = patient.Weight;
            patientSource.Address = patient.Address;
            patientSource.City = AddCity(context, patient.City);
            patientSource.CityID = patientSource.City.ID;
            patientSource.Province = AddProvince(context, patient.Province);
            patientSource.ProvinceID = patientSource.Province.ID;
            patientSource.ZipCode = patient.ZipCode;
            patientSource.Country = AddCountry(context, patient.Country);
            patientSource.CountryID = patientSource.Country.ID;
            patientSource.TelephoneHome = patient.TelephoneHome;
            patientSource.TelephoneWork = patient.TelephoneWork;
            patientSource.InsuranceNumber = patient.InsuranceNumber;
            patientSource.InsuranceCompany = patient.InsuranceCompany;
            patientSource.PatientCode1 = patient.PatientCode1;
            patientSource.PatientCode2 = patient.PatientCode2;
            patientSource.HospitalDepartment = AddHospDep(context, patient.HospitalDepartment);
            patientSource.HospitalDepartmentID = patientSource.HospitalDepartment.ID;
            patientSource.Comment = patient.Comment;
            patientSource.DoctorTechnician = AddDocTech(context, patient.DoctorTechnician);
            patientSource.DoctorTechnicianID = patientSource.DoctorTechnician.ID;
            patientSource.Free1 = patient.Free1;
            patientSource.Free2 = patient.Free2;
            patientSource.Marker = AddMarker(context, patient.Marker);
            patientSource.MarkerID = patientSource.Marker.ID;
            patientSource.UsedByResource = patient.UsedByResource;

            patientSource.RecDate = patient.RecDate;
            // The source patient's exams are not copied. The list starts empty, and AddExam links
            // an exam by setting exam.Patient.
            patientSource.Exams = new List<Exam>();

            context.Patients.Add(patientSource);
            context.SaveChanges();

            return patientSource;
        }

        #endregion

        /// <summary>
        /// Applies the same field copy as AddPatient, but to the row found by ID, and throws
        /// InvalidOperationException when no row has that ID.
        /// </summary>
        public static Patient ModifyPatient(ArchiveContext context, Patient patient)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (patient == null)
            {
                throw new ArgumentNullException("patient");
            }

            var patientSource = context.Patients.Find(patient.ID);

            if (patientSource == null)
            {
                throw new InvalidOperationException(string.Format("patient not found (patient=\"{0}\", ID={1}", patient, patient.ID));
            }

            patientSource.Title = patient.Title;
            patientSource.LastName = patient.LastName;
            patientSource.FirstName = patient.FirstName;
            patientSource.MiddleName = patient.MiddleName;
            patientSource.BirthDate = patient.BirthDate;
            patientSource.SexMale = patient.SexMale;
            patientSource.Height = patient.Height;
            patientSource.Weight = patient.Weight;
            patientSource.Address = patient.Address;
            patientSource.City = AddCity(context, patient.City);
            patientSource.CityID = patientSource.City.ID;
            patientSource.Province = AddProvince(context, patient.Province);
            patientSource.ProvinceID = patientSource.Province.ID;
            patientSource.ZipCode = patient.ZipCode;
            patientSource.Country = AddCountry(context, patient.Country);
            patientSource.CountryID = patientSource.Country.ID;
            patientSource.TelephoneHome = patient.TelephoneHome;
            patientSource.TelephoneWork = patient.TelephoneWork;
            patientSource.InsuranceNumber = patient.InsuranceNumber;
            patientSource.InsuranceCompany = patient.InsuranceCompany;
            patientSource.PatientCode1 = patient.PatientCode1;
            patientSource.PatientCode2 = patient.PatientCode2;
            patientSource.HospitalDepartment = AddHospDep(context, patient.HospitalDepartment);
            patientSource.HospitalDepartmentID = patientSource.HospitalDepartment.ID;
            patientSource.Comment = patient.Comment;
            patientSource.DoctorTechnician = AddDocTech(context, patient.DoctorTechnician);
            patientSource.DoctorTechnicianID = patientSource.DoctorTechnician.ID;
            patientSource.Free1 = patient.Free1;
            patientSource.Free2 = patient.Free2;
            patientSource.Marker = AddMarker(context, patient.Marker);
            patientSource.MarkerID = patientSource.Marker.ID;
            patientSource.UsedByResource = patient.UsedByResource;

            patientSource.RecDate = patient.RecDate;
            // Replaces the exam list with the rows this context holds for each incoming exam ID
            // and drops IDs with no row. For example, incoming exams 3 and 9, where only 3 exists,
            // leave a list holding just exam 3.
            patientSource.Exams = patient.Exams.Select(e => context.Exams.Find(e.ID)).Where(e => e != null).ToList();

            context.SaveChanges();

            return patientSource;
        }

        #region Private

        /// <summary>
        /// Matches on Type alone. When a row with that Type exists, it is returned and the other
        /// values of item are ignored; otherwise the copy from item.GetCopy() is added and saved.
        /// </summary>
        private static ExamFileType AddExamFileType(ArchiveContext context, ExamFileType item)
        {
            var destItem = context.ExamFileTypes.FirstOrDefault(m => m.Type == item.Type);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.ExamFileTypes.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        /// <summary>
        /// Unlike the other helpers, this one accepts null and returns null for it. Storages are
        /// matched by Name.
        /// </summary>
        private static Storage AddStorage(ArchiveContext context, Storage item)
        {
            if (item == null)
            {
                return null;
            }

            var destItem = context.Storages.FirstOrDefault(m => m.Name == item.Name);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.Storages.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        /// <summary>
        /// Public, unlike the other helpers. A row matches only when FirstName, LastName, IsDoctor
        /// and IsInternal all agree. For example, the same name with IsDoctor true and with
        /// IsDoctor false gives two separate rows.
        /// </summary>
        public static DoctorTechnician AddDocTech(ArchiveContext context, DoctorTechnician item)
        {
            var destItem = context.DoctorTechnicians.FirstOrDefault(m => m.FirstName == item.FirstName &&
                                                                         m.LastName == item.LastName &&
                                                                         m.IsDoctor == item.IsDoctor &&
                                                                         m.IsInternal == item.IsInternal);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.DoctorTechnicians.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        /// <summary>
        /// Matches on Name only, so repeated calls with the same name return the same row instead
        /// of adding duplicates.
        /// </summary>
        private static Marker AddMarker(ArchiveContext context, Marker item)
        {
            var destItem = context.Markers.FirstOrDefault(m => m.Name == item.Name);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.Markers.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        /// <summary>
        /// Departments are matched by Name; a department name not yet in the context gets a new
        /// saved row.
        /// </summary>
        private static HospitalDepartment AddHospDep(ArchiveContext context, HospitalDepartment item)
        {
            var destItem = context.HospitalDepartments.FirstOrDefault(m => m.Name == item.Name);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.HospitalDepartments.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        /// <summary>
        /// Countries are matched by Name, with the same find-or-copy steps as the other helpers.
        /// </summary>
        private static Country AddCountry(ArchiveContext context, Country item)
        {
            var destItem = context.Countries.FirstOrDefault(m => m.Name == item.Name);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.Countries.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        /// <summary>
        /// Provinces are matched by Name only, with no check against the country.
        /// </summary>
        private static Province AddProvince(ArchiveContext context, Province item)
        {
            var destItem = context.Provinces.FirstOrDefault(m => m.Name == item.Name);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.Provinces.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        /// <summary>
        /// Cities are matched by Name only, so cities with the same name in different provinces
        /// resolve to the first row returned.
        /// </summary>
        private static City AddCity(ArchiveContext context, City item)
        {
            var destItem = context.Cities.FirstOrDefault(m => m.Name == item.Name);

            if (destItem != null)
            {
                return destItem;
            }

            var newDestItem = item.GetCopy();

            context.Cities.Add(newDestItem);
            context.SaveChanges();

            return newDestItem;
        }

        #endregion
    }
}
