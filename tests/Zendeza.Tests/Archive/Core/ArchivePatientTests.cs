/*
 * Tests patient and resource handling on the shared ArchiveDb service: reading systemResources.xml
 * back, storing a logged-in user as a doctor, and adding, reading, modifying and deleting a
 * patient. Unique last names keep rows from separate tests apart on the shared database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Tests.Archive.Core
{
    public class ArchivePatientTests
    {
        [Fact]
        public void Resources_are_read_from_systemResources_xml()
        {
            var service = ArchiveDb.Service;

            // A fresh ResourceContext reads the file directly, so the check covers what was saved
            // and not the service's own copy.
            var read = new ResourceContext(ArchiveDb.SystemResourcesPath).Resources.Single(r => r.ID == ArchiveDb.Main.ID);
            Assert.Equal("MySql", read.Provider);
            Assert.Equal(ArchiveDb.Main.ConnectionString, read.ConnectionString);
            Assert.True(read.ModeRW);
            Assert.Contains(service.GetAllResources(), r => r.ID == read.ID);
        }

        [Fact]
        public void Logged_user_not_yet_in_the_archive_is_stored_as_external_doctor()
        {
            var service = ArchiveDb.Service;
            var resource = ArchiveDb.Main;
            var lastName = "User " + Guid.NewGuid().ToString("N").Substring(0, 8);

            // The last name is unique, so the Single lookup below can only find the record this
            // call stored.
            var id = service.GetDocTechIdFromLoggedUser(resource, "Paolo", lastName, false, true);

            var stored = service.GetAllDoctorTechnicians(resource).Single(d => d.LastName == lastName);
            Assert.Equal((id, true, false), (stored.ID, stored.IsDoctor, stored.IsInternal));
        }

        [Fact]
        public void Patient_is_added_read_modified_and_deleted()
        {
            var service = ArchiveDb.Service;
            var resource = ArchiveDb.Main;
            var patient = ArchiveDb.NewPatient(resource, "Rossi");

            var added = service.AddPatientInResource(resource, patient);
            Assert.NotNull(added);
            Assert.True(added.ID > 0);

            var read = service.GetPatientById(resource, added.ID);
            Assert.Equal(patient.LastName, read.LastName);
            Assert.Equal(patient.BirthDate, read.BirthDate);
            Assert.Contains(service.GetAllPatientsInResources(new List<Guid> { resource.ID }), p => p.ID == added.ID);
            Assert.True(service.GetConnectedPatientById(resource, added.ID).IsVisibleInResource(resource));

            // A second patient is built with the same "none" lookups and given the added ID and
            // the original last name, so only FirstName differs.
            var changed = ArchiveDb.NewPatient(resource, "Rossi");
            changed.ID = added.ID;
            changed.LastName = patient.LastName;
            changed.FirstName = "Maria";
            service.ModifyPatientInResource(resource, changed);
            Assert.Equal("Maria", service.GetPatientById(resource, added.ID).FirstName);

            // After deletion GetPatientById is expected to return null rather than throw.
            service.DeletePatient(resource, read);
            Assert.Null(service.GetPatientById(resource, added.ID));
        }
    }
}
