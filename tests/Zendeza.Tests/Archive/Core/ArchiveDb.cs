using System;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Types;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Services.Archive;

namespace Zendeza.Tests.Archive.Core
{
    /// <summary>
    /// The archive on MariaDB for the tests: the server named by ZENDEZA_TEST_DB (.ci/run starts it), one database per
    /// resource made with the schema script, and ArchiveService initialised once from a systemResources.xml.
    /// An unreachable server makes the tests fail. The resources keep the user's password in systemResources.xml, so the
    /// tests reach the database through the stored password.
    /// </summary>
    public static class ArchiveDb
    {
        private static readonly object sync = new object();
        private static readonly string root = Path.Combine(Path.GetTempPath(), "zendeza-archive-tests-" + Guid.NewGuid().ToString("N"));

        public static string ConnectionString =>
            Environment.GetEnvironmentVariable("ZENDEZA_TEST_DB") ?? "server=127.0.0.1;port=3306;database=zendeza_test;uid=zendeza;pwd=zendeza-test;SslMode=None";

        public static string SystemResourcesPath => Path.Combine(root, "systemResources.xml");

        /// <summary>Read-write resource on the test database (created with the service).</summary>
        public static Resource Main => Service.GetResourceById(MainId);

        private static Guid MainId;

        /// <summary>ArchiveService initialised from systemResources.xml holding the main resource.</summary>
        public static ArchiveService Service
        {
            get
            {
                lock (sync)
                {
                    if (MainId == Guid.Empty)
                    {
                        Directory.CreateDirectory(root);
                        var main = NewResource(new MySqlConnectionStringBuilder(ConnectionString).Database, "Archive tests", true);
                        var context = new ResourceContext(SystemResourcesPath);
                        context.Resources.Add(main);
                        context.SaveChanges();
                        ArchiveService.Instance.Init(SystemResourcesPath);
                        MainId = main.ID;
                    }
                    return ArchiveService.Instance;
                }
            }
        }

        /// <summary>
        /// Adds a resource (its own folder; database <paramref name="database"/> on the test server, made with the schema if absent)
        /// to the initialised service and its systemResources.xml.
        /// </summary>
        public static Resource AddResource(string database, string description, bool modeRW)
        {
            var service = Service;
            lock (sync)
            {
                return service.AddResource(NewResource(database, description, modeRW));
            }
        }

        /// <summary>A new patient (not yet stored; its last name made unique) with the resource's "none" city, province, country, department, doctor and marker.</summary>
        public static Patient NewPatient(Resource resource, string lastName)
        {
            var service = Service;
            var patient = Patient.CreateNew();
            patient.LastName = lastName + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
            patient.FirstName = "Anna";
            patient.BirthDate = new DateTime(1970, 5, 17);
            patient.RecDate = DateTime.Today;
            patient.City = service.GetAllCities(resource).First();
            patient.Province = service.GetAllProvinces(resource).First();
            patient.Country = service.GetAllCountries(resource).First();
            patient.HospitalDepartment = service.GetAllHospitalDepartments(resource).First();
            patient.DoctorTechnician = service.GetAllDoctorTechnicians(resource).First();
            patient.Marker = service.GetAllMarkers(resource).First();
            return patient;
        }

        private static Resource NewResource(string database, string description, bool modeRW)
        {
            var cs = new MySqlConnectionStringBuilder(ConnectionString);
            ApplySchema(cs, database);
            var folder = Path.Combine(root, description);
            Directory.CreateDirectory(folder);
            return new Resource
            {
                ID = Guid.NewGuid(),
                EntityStatus = EntityStatus.New,
                Description = description,
                PathResource = folder,
                // Not enlisted in ambient transactions: MySql.Data refuses a second connection inside one.
                ServerName = (cs.Port == 3306 ? cs.Server : cs.Server + ";Port=" + cs.Port) + ";AutoEnlist=false",
                DatabaseName = database,
                User = cs.UserID,
                Password = cs.Password,
                UseSqlAuthentication = true,
                Visible = true,
                ModeRW = modeRW,
                ResourceType = ResourceDescriptionType.LOC,
                Provider = "MySql",
            };
        }

        private static void ApplySchema(MySqlConnectionStringBuilder cs, string database)
        {
            var server = new MySqlConnectionStringBuilder(cs.ConnectionString) { Database = "" };
            var script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "ArchiveMariaDb.sql"));
            ArchiveDbConfiguration.MapMariaDbCharsets();
            using (var connection = new MySqlConnection(server.ConnectionString))
            {
                connection.Open();
                new MySqlCommand("CREATE DATABASE IF NOT EXISTS `" + database + "`", connection).ExecuteNonQuery();
                connection.ChangeDatabase(database);
                new MySqlCommand(script, connection).ExecuteNonQuery();
            }
        }
    }
}
