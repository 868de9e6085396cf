using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Common.Logging;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;
using Exam = Zendeza.Domain.Archive.Entities.Exam;

namespace Zendeza.Services.Archive.Helpers
{
    static class ArchiveContextHelper
    {
        static private readonly ILog log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The exams of a patient, with their files and the rows they refer to.
        /// </summary>
        public static List<Exam> GetAllExamsInPatient(ArchiveContext context, int patientID)
        {
            return ExamsWithIncludes(context).Where(e => e.PatientID == patientID).ToList();
        }

        /// <summary>
        /// The exams of a patient in a Jet (Access) archive.
        /// </summary>
        public static List<Exam> GetAllExamsInPatientJet(ArchiveContext context, int patientID)
        {
            return GetAllExamsInPatient(context, patientID);
        }

        /// <summary>
        /// All the exams of a resource; with a filter, only those whose code contains it.
        /// </summary>
        public static List<Exam> GetAllExams(ArchiveContext context, Resource resource, string filter)
        {
            var query = ExamsWithIncludes(context);
            if (!string.IsNullOrEmpty(filter))
            {
                // IndexOf, not Contains: MySql.Data.Entity 6.9 sends Contains(variable) as LIKE '%p__linq__0%'.
                query = query.Where(e => e.Code.IndexOf(filter) >= 0);
            }
            return query.ToList();
        }

        /// <summary>
        /// All the exams of a Jet (Access) archive; with a filter, only those whose code contains it.
        /// </summary>
        public static List<Exam> GetAllExamsJet(ArchiveContext context, string filter)
        {
            return GetAllExams(context, null, filter);
        }

        private static IQueryable<Exam> ExamsWithIncludes(ArchiveContext context)
        {
            return context.Exams
                .Include("Marker")
                .Include("Patient")
                .Include("ExamFiles.Doctor")
                .Include("ExamFiles.Technician")
                .Include("ExamFiles.ReqDoctor")
                .Include("ExamFiles.HospitalDepartment")
                .Include("ExamFiles.Storage")
                .Include("ExamFiles.ExamFileType");
        }
    }
}
