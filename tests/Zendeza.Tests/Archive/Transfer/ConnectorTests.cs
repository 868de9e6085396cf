/*
 * Tests Connector and MultiExamEegUnitOfWork against exams added through ArchivedTrace. Visit
 * builds the VisitContext that a review session starts from: one exam context pointing at the
 * exam's primary trace, with no videos. The tests check three things. The primary exam context
 * names the comment and doctors. Event and analysis files written through the unit of work are
 * registered in the archive and leave their temporary paths. A report whose file was deleted is
 * reported as missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zendeza.ArchiveHelper;
using Zendeza.Data.Exam;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Services.Dto.Types;
using Zendeza.Tests.Archive.Core;
using Zendeza.Tests.Data.Eeg;
using P = Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionPredefined;

namespace Zendeza.Tests.Archive.Transfer
{
    public class ConnectorTests
    {
        /// <summary>
        /// PathFileEvents and PathFileAnalysis are left unset here; the second test reads them
        /// right after the unit of work is built, and again after it is disposed.
        /// </summary>
        private static VisitContext Visit(Resource resource, Exam exam) => new VisitContext
        {
            ResourceId = resource.ID,
            PatientId = exam.PatientID,
            ExamFiles = new List<ExamContext> { new ExamContext { ExamId = exam.ID, PathFileEeg = exam.PrimaryFile.FullPath, ListPathFileVideo = new List<string>() } }
        };

        [Fact]
        public void Primary_exam_context_of_a_visit_names_the_exam_doctor_and_comment()
        {
            var resource = ArchiveDb.Main;
            var doctor = ArchiveDb.Service.AddDoctorTechnicianInResource(resource, new DoctorTechnician { Title = "Dr", FirstName = "Luca", LastName = "Bianchi", IsDoctor = true, IsInternal = true });
            var visit = Visit(resource, ArchivedTrace.Add(resource, "night recording", doctor));

            // ArchivedTrace passes the same doctor as technician, doctor and requester, so
            // ExamDoctor and ExamRequiring both read "Luca, Bianchi". ExamFileDate is the
            // TraceFixture.Start given to CreateExamFile.
            var context = Connector.GetPrimaryExamContext(visit.ResourceId, visit.ExamFiles[0].ExamId);

            Assert.Equal(("night recording", "Luca, Bianchi", "Luca, Bianchi", TraceFixture.Start), (context.ExamComment, context.ExamDoctor, context.ExamRequiring, context.ExamFileDate));
            // An exam ID of -1 matches no exam, and the call returns null rather than throwing.
            Assert.Null(Connector.GetPrimaryExamContext(visit.ResourceId, -1));
        }

        [Fact]
        public void Events_and_fft_files_created_by_the_open_exam_are_registered_in_the_archive()
        {
            var resource = ArchiveDb.Main;
            var exam = ArchivedTrace.Add(resource, "");
            var visit = Visit(resource, exam);
            var unitOfWork = new MultiExamEegUnitOfWork(visit, FileOpenMode.Edit);
            // These are the temporary paths held before commit; after Dispose the same context
            // fields hold the archived paths the assertions compare against.
            string tempEvents = visit.ExamFiles[0].PathFileEvents, tempFft = visit.ExamFiles[0].PathFileAnalysis;
            try
            {
                unitOfWork.ExternalEventRepository.Add(new EventMarker(P.DefinitionEyesOpen, TraceFixture.Start.AddSeconds(2), ""));
                unitOfWork.ArchivedAnalyserProtocolRepository.Add(new AnalyserProtocol { ID = Guid.NewGuid(), Name = "Trend", GrandEpochPeriod = TimeSpan.FromSeconds(1), PageLength = TimeSpan.FromMinutes(10), CellDefinitions = new List<AnalyserCellDefinition>(), EntityStatus = EntityStatus.New });
                // Dispose runs in the finally block so the unit of work is released even if Commit
                // throws; the archive is only checked after Dispose.
                unitOfWork.Commit();
            }
            finally
            {
                unitOfWork.Dispose();
            }

            var archived = ArchiveDb.Service.GetExamById(resource, exam.ID);
            Assert.Equal(visit.ExamFiles[0].PathFileEvents, archived.EventFile.FullPath);
            Assert.Equal(visit.ExamFiles[0].PathFileAnalysis, archived.AnalyserDataFile.FullPath);
            Assert.True(File.Exists(archived.EventFile.FullPath) && File.Exists(archived.AnalyserDataFile.FullPath));
            // The temporary events and analysis files no longer exist once the unit of work is
            // disposed.
            Assert.False(File.Exists(tempEvents) || File.Exists(tempFft));
        }

        [Fact]
        public void Report_whose_file_was_deleted_is_reported_missing()
        {
            var resource = ArchiveDb.Main;
            var exam = ArchivedTrace.Add(resource, "");
            var reportID = 0;
            // CreateReport returns the archived report path; deleting that file leaves the report
            // registered without its file.
            File.Delete(ArchiveDb.Service.CreateReport(resource.ID, exam.ID, ArchiveReportTests.TempFile(resource, "rep.doc"), 17, 17, 17, 8, "", ref reportID));

            // The storage check passed in always returns true, so FileNotPresent can come only
            // from the deleted report file.
            Assert.Equal(ExamFileCanOpenDto.FileNotPresent, Connector.CanOpenReportExt(resource.ID, exam.PrimaryFile.ID, storage => true));
        }
    }
}
