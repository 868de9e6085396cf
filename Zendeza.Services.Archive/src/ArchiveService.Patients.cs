/*
 * Looks up the archive patients whose exams have a patient-marker file used by one of the given
 * resources. Each distinct database is queried once and the results are joined, so a patient shows
 * up once per database. A database that fails is logged and skipped, so the list may be partial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Services.Archive
{
    public partial class ArchiveService
    {
        /// <summary>
        /// The patients visible in the resource: those with a patient-marker (PATMKR) file used by it.
        /// </summary>
        private List<Patient> GetAllPatientsInResource(Resource resource)
        {
            return GetAllPatientsInResourceList(new List<Resource> { resource });
        }

        /// <summary>
        /// The patients visible in any of the resources, each patient once per resource database.
        /// </summary>
        private List<Patient> GetAllPatientsInResourceList(List<Resource> resources)
        {
            var patients = new List<Patient>();
            // Resources that share a connection string are one database. Grouping opens one
            // context per database and matches all of its resource descriptions in a single query.
            // For example, three resources on two connection strings give two queries.
            foreach (var database in resources.GroupBy(r => r.ConnectionString))
            {
                var descriptions = database.Select(r => r.Description).ToList();
                try
                {
                    // The context is disposed after ToList, so related entities must already be
                    // loaded by the Include calls before the block ends.
                    using (ArchiveContext context = new ArchiveContext(database.Key))
                    {
                        patients.AddRange(context.Patients
                            .Include("City")
                            .Include("Country")
                            .Include("Province")
                            .Include("DoctorTechnician")
                            .Include("HospitalDepartment")
                            .Include("Marker")
                            .Where(p => p.Exams.Any(e => e.ExamFiles.Any(f => f.ExamFileType.Type == ExamFileType.strPatMkr && descriptions.Contains(f.UsedByResource))))
                            .ToList());
                    }
                }
                catch (Exception e)
                {
                    // A failure skips only this database: the other groups are still queried and
                    // the patients found so far are still returned.
                    log.ErrorFormat("GetAllPatientsInResourceList [res={0}]. error: {1}", string.Join(",", descriptions), e.ToString());
                }
            }
            return patients;
        }
    }
}
