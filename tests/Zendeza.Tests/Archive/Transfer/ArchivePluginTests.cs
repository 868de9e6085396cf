/*
 * Drives the SPESQL plugin the way an outside caller would. The trace, event and video files are
 * placed in the patient's folder of the resource. AddExam receives the resource's connection
 * details and these paths in an AddExamArguments. The test then checks that the files were moved
 * to new paths, and that the archive holds an exam with an EEG file. Finally it checks that
 * GetExam, given the patient, exam and primary file IDs, returns the same paths and the comment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Services.Archive.Common;
using Zendeza.Tests.Archive.Core;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Archive.Transfer
{
    public class ArchivePluginTests
    {
        [Fact]
        public void Plugin_adds_an_exam_with_eeg_event_and_video_files_and_gets_its_paths_back()
        {
            var service = ArchiveDb.Service;
            var resource = ArchiveDb.Main;
            // A random last name makes the patient unique across runs.
            var patient = service.AddPatientInResource(resource, ArchiveDb.NewPatient(resource, "P" + Guid.NewGuid().ToString("N")));
            var folder = Path.Combine(resource.PathResource, patient.GetRelativePath(resource));
            Directory.CreateDirectory(folder);
            var eeg = Path.Combine(folder, "new.trc");
            // TraceFixture writes the trace in a new directory; moving it puts it in the patient's
            // folder under the resource path.
            File.Move(TraceFixture.Create(TraceFixture.NewDir()), eeg);
            var events = Path.Combine(folder, "new.evt");
            var video = Path.Combine(folder, "new.avi");
            File.WriteAllText(events, "<EventFile />");
            File.WriteAllBytes(video, new byte[] { 1, 2, 3 });
            var args = new AddExamArguments
            {
                ResourceName = resource.Description, DatabaseName = resource.DatabaseName, BasePath = resource.PathResource, ServerName = resource.ServerName,
                UserName = resource.User, Password = resource.Password, UseSqlAuth = true, Provider = resource.Provider,
                PatientID = patient.ID, ExamDateTime = TraceFixture.Start, ExamComment = "from reduction", EegPath = eeg, EventPath = events,
                Videos = new List<Tuple<DateTime, string>> { Tuple.Create(TraceFixture.Start, video) },
                TechnicianID = patient.DoctorTechnicianID, DoctorID = patient.DoctorTechnicianID, ReqDoctorID = patient.DoctorTechnicianID, HospitalDepartmentID = patient.HospitalDepartmentID
            };
            // FindPlugin chooses from the candidate list by the arguments; with one candidate,
            // that plugin must accept these arguments.
            var plugin = ArchiveBase.FindPlugin(new List<ArchiveBase> { new SPESQLPlugin.SPESQLPlugin() }, args);

            var added = plugin.AddExam(args);

            Assert.True(File.Exists(added.EegPath) && File.Exists(added.EventPath) && File.Exists(added.Videos.Single().Value));
            // None of the source paths remains, so AddExam moves the files rather than copying
            // them.
            Assert.False(File.Exists(eeg) || File.Exists(events) || File.Exists(video));
            // Filtering for EEG files picks out the exam that AddExam added among the patient's
            // exams.
            var exam = service.GetAllExamsInPatient(resource.ID, patient.ID).Single(e => e.GetEegExamFiles().Any());
            var got = plugin.GetExam(new GetExamArguments
            {
                ResourceName = args.ResourceName, DatabaseName = args.DatabaseName, BasePath = args.BasePath, ServerName = args.ServerName, UserName = args.UserName,
                Password = args.Password, UseSqlAuth = true, Provider = args.Provider, PatientID = patient.ID, ExamID = exam.ID, FileID = exam.PrimaryFile.ID
            });
            Assert.Equal((added.EegPath, added.EventPath, added.Videos.Single().Value, "from reduction"), (got.EEGPath, got.EventPath, got.VideoPaths.Single(), exam.PrimaryFile.Comment));
        }
    }
}
