using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Services.Archive
{
    public partial class ArchiveService
    {
        /// <summary>
        /// The patients of the resource's database.
        /// </summary>
        private List<Patient> GetAllPatientsInResource(Resource resource)
        {
            return GetAllPatientsInDatabase(resource);
        }

        /// <summary>
        /// The patients of several resources, each patient once per resource database.
        /// </summary>
        private List<Patient> GetAllPatientsInResourceList(List<Resource> resources)
        {
            return resources.GroupBy(r => r.ConnectionString)
                            .SelectMany(g => GetAllPatientsInResource(g.First()) ?? new List<Patient>())
                            .ToList();
        }
    }
}
