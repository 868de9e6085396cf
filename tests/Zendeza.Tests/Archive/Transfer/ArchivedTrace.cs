using System;
using System.Collections.Generic;
using System.IO;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Types;
using Zendeza.Tests.Archive.Core;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Archive.Transfer
{
    /// <summary>
    /// A new patient with one exam whose primary file is a trace written by the project's writers, added through ArchiveService
    /// the way an acquisition leaves it: the trace waits as a temporary file in the patient's folder of the resource.
    /// </summary>
    internal static class ArchivedTrace
    {
        public static Exam Add(Resource resource, string comment, DoctorTechnician doctor = null)
        {
            var service = ArchiveDb.Service;
            var patient = service.AddPatientInResource(resource, ArchiveDb.NewPatient(resource, "P" + Guid.NewGuid().ToString("N")));
            doctor = doctor ?? patient.DoctorTechnician;
            var temp = Path.Combine(resource.PathResource, patient.GetRelativePath(resource), "tmp_" + Guid.NewGuid().ToString("N") + ".trc");
            Directory.CreateDirectory(Path.GetDirectoryName(temp));
            File.Move(TraceFixture.Create(TraceFixture.NewDir()), temp);

            var exam = service.CreateExam(resource, patient.ID, "", false, false, false, false, false, false, false, false, patient.MarkerID);
            exam.ExamFiles = new List<ExamFile>
            {
                service.CreateExamFile(resource, exam.ID, TraceFixture.Start, (int)ExamFileTypeId.EegTrace, doctor.ID, doctor.ID, doctor.ID,
                    patient.HospitalDepartmentID, comment, temp)
            };
            service.AddExamToResource(resource, exam);
            return service.GetExamById(resource, exam.ID);
        }
    }
}
