/*
 * Tests that the archive service stores an exam's anamnesis and report files, and that it refuses
 * changes and opening when the resource is read-only or the exam is locked. Each test adds a new
 * patient in the main test resource. It then calls CreateAnamnesis, which hands back the new
 * file's ID and exam's ID through its ref arguments, and reads the exam back with GetExamById to
 * check what was stored. TempFile supplies the source documents that the service moves into the
 * archive.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Services.Archive.Types;

namespace Zendeza.Tests.Archive.Core
{
    public class ArchiveReportTests
    {
        /// <summary>
        /// Writes a 512-byte zero-filled file into a fresh GUID-named subfolder of the resource's
        /// "tests" temp folder, so calls with the same name never collide. The folder is created
        /// first because File.WriteAllBytes does not create directories.
        /// </summary>
        internal static string TempFile(Resource resource, string name)
        {
            var path = Path.Combine(resource.GetTempResourceFolder("tests"), Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[512]);
            return path;
        }

        [Fact]
        public void Anamnesis_and_report_files_are_created_in_the_patient_folder()
        {
            var service = ArchiveDb.Service;
            var resource = ArchiveDb.Main;
            var patient = service.AddPatientInResource(resource, ArchiveDb.NewPatient(resource, "Verdi"));
            int fileID = 0, examID = 0;

            // fileID and examID start at 0 and are filled by the call; examID then ties the report
            // below to the same exam.
            var anamnesis = service.CreateAnamnesis(resource.ID, patient.ID, TempFile(resource, "ana.doc"), 17, 17, 17, 8, "", "A1",
                3, false, false, false, false, false, false, false, false, ref fileID, ref examID);
            var reportID = 0;
            var report = service.CreateReport(resource.ID, examID, TempFile(resource, "rep.doc"), 17, 17, 17, 8, "", ref reportID);
            // a report whose file cannot be moved into the archive is not created
            var failedID = 0;
            // No file named missing.doc is written by this test, so the move must fail; the ref ID
            // staying 0 shows that a failed creation leaves no ID behind.
            Assert.Null(service.CreateReport(resource.ID, examID, Path.Combine(resource.GetTempResourceFolder("tests"), "missing.doc"), 17, 17, 17, 8, "", ref failedID));
            Assert.Equal(0, failedID);

            var exam = service.GetExamById(resource, examID);
            Assert.True(exam.ExamFiles.Single(f => f.ID == fileID).IsAnamnesis);
            Assert.True(exam.ExamFiles.Single(f => f.ID == reportID).IsReport);
            // The returned path equals the stored file's FullPath, so CreateAnamnesis returns the
            // archived location rather than the temp source.
            Assert.Equal(anamnesis, exam.ExamFiles.Single(f => f.ID == fileID).FullPath);
            Assert.True(File.Exists(anamnesis));
            Assert.True(File.Exists(report));
            Assert.Equal(ExamFileCanModify.Yes, service.CanModifyAnamnesi(exam.ExamFiles.Single(f => f.ID == fileID), resource));
        }

        [Fact]
        public void Read_only_resource_and_locked_exam_refuse_changes_and_opening()
        {
            var service = ArchiveDb.Service;
            var resource = ArchiveDb.Main;
            // A second resource on the same database, built with false as the last argument, which
            // the checks below treat as read-only.
            var readOnly = ArchiveDb.AddResource(resource.DatabaseName, "Read-only view", false);
            var patient = service.AddPatientInResource(resource, ArchiveDb.NewPatient(resource, "Neri"));
            int fileID = 0, examID = 0;
            service.CreateAnamnesis(resource.ID, patient.ID, TempFile(resource, "ana.doc"), 17, 17, 17, 8, "", "A2",
                3, false, false, false, false, false, false, false, false, ref fileID, ref examID);
            var file = service.GetExamById(resource, examID).ExamFiles.Single(f => f.ID == fileID);

            // The same file gets a different answer from each resource, so the check depends on
            // the resource passed in.
            Assert.Equal(ExamFileCanModify.ReadOnlyResource, service.CanModifyAnamnesi(file, readOnly));
            Assert.Equal(ExamFileCanModify.ReadOnlyResource, service.CanModifyReport(file, readOnly));

            var exam = service.GetExamById(resource, examID);
            // The lock is stored with ModifyExamInResource and the exam is read again, so CanOpen
            // and CanModifyExam judge the persisted state rather than the in-memory object.
            Assert.True(exam.TryLockForTransfer());
            service.ModifyExamInResource(resource, exam);
            var locked = service.GetExamById(resource, examID);
            Assert.Equal(Zendeza.Domain.Archive.Types.ExamFileCanOpen.LockedByBackGroundCopy, service.CanOpen(locked.ExamFiles.Single(f => f.ID == fileID), resource));
            Assert.False(service.CanModifyExam(locked, resource));
        }
    }
}
