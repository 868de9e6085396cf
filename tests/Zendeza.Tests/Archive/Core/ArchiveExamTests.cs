/*
 * Tests exam creation on the shared ArchiveDb service. Files are written to the resource's temp
 * folder as acquisition leaves them, handed to the service, and the exam is read back to check
 * that its files now lie under the patient's folder. Each test adds its own patient with a unique
 * last name, so tests sharing one database do not see each other's rows.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Types;

namespace Zendeza.Tests.Archive.Core
{
    public class ArchiveExamTests
    {
        /// <summary>A file under the resource's temp folder, as the acquisition leaves it before it is archived.</summary>
        private static string TempFile(Resource resource, string name)
        {
            // A random subfolder gives each call its own path, even when two files share a name;
            // the 512 bytes only give the file some content.
            var path = Path.Combine(resource.GetTempResourceFolder("tests"), Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[512]);
            return path;
        }

        [Fact]
        public void Exam_with_its_files_is_created_and_read_back()
        {
            var service = ArchiveDb.Service;
            var resource = ArchiveDb.Main;
            var patient = service.AddPatientInResource(resource, ArchiveDb.NewPatient(resource, "Bianchi"));
            var trace = TempFile(resource, "trace.trc");
            var recorded = new DateTime(2024, 3, 4, 10, 20, 0);

            // CreateExamFileAndExam returns only a bool, so the new exam is found afterwards
            // through its EEG file.
            Assert.True(service.CreateExamFileAndExam(resource.ID, ExamFileTypeId.EegTrace, patient.ID, trace, recorded, true));
            var exam = service.GetAllExamsInPatient(resource.ID, patient.ID).Single(e => e.ExamFiles.Any(f => f.IsEeg));
            var events = service.CreateEventFile(resource, exam, TempFile(resource, "events.evt"));

            var read = service.GetExamById(resource, exam.ID);
            Assert.Equal(patient.ID, read.PatientID);
            // Two files: the trace and the event file added after it.
            Assert.Equal(2, read.ExamFiles.Count);
            var eeg = read.PrimaryFile;
            Assert.True(eeg.IsEeg);
            Assert.True(File.Exists(eeg.FullPath));
            // The trace is gone from its temp path, so the service moved it rather than copied it.
            Assert.False(File.Exists(trace));
            Assert.StartsWith(Path.Combine(resource.PathResource, patient.GetRelativePath(resource)), eeg.FullPath);
            Assert.True(File.Exists(read.ExamFiles.Single(f => f.ID == events.ID).FullPath));
        }

        [Fact]
        public void Exams_of_a_resource_are_found_by_part_of_their_code()
        {
            var service = ArchiveDb.Service;
            var resource = ArchiveDb.Main;
            var patient = service.AddPatientInResource(resource, ArchiveDb.NewPatient(resource, "Gialli"));
            var code = Guid.NewGuid().ToString("N").Substring(0, 8);
            int fileID = 0, examID = 0;
            // The code sits between "A" and "Z" in the stored value, so the lookup by the bare
            // code checks a match on part of it; fileID and examID are filled through ref.
            service.CreateAnamnesis(resource.ID, patient.ID, TempFile(resource, "ana.doc"), 17, 17, 17, 8, "", "A" + code + "Z",
                3, false, false, false, false, false, false, false, false, ref fileID, ref examID);

            Assert.Equal(examID, service.GetAllExamsInResource(resource.ID, code).Single().ID);
        }
    }
}
