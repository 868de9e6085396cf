/*
 * Entity Framework 6 context for the archive database. It picks the connection type from the
 * connection string: Jet OLE DB, MySQL when a "Provider" key says so, and SQL Server otherwise. It
 * exposes one set per archive entity and registers each entity's mapping class when the model is
 * built. The SaveChanges overload with a flag adds a single retry after a concurrency conflict,
 * either keeping the client's values or reloading the stored ones.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using JetEntityFrameworkProvider;
using System.Data.Entity;
using System.Data.SqlClient;

using Zendeza.Domain.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Core;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Core.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Data.Archive.Mapping;
using Zendeza.Data.Archive.IntermediateEntities.OrderRequest;

namespace Zendeza.Data.Archive
{
	public class ArchiveContext : DbContext
	{
		/// <summary>
		/// If refreshOnConcurrencyException is false, a concurrency conflict is rethrown unchanged.
		/// Otherwise each conflicting entry is reconciled and the save is tried once more. A second
		/// conflict during that retry is not caught here and propagates to the caller.
		/// </summary>
		public int SaveChanges(bool refreshOnConcurrencyException, RefreshMode refreshMode = RefreshMode.ClientWins)
		{
			try
			{
				return SaveChanges();
			}
			catch (DbUpdateConcurrencyException ex)
			{
				if (!refreshOnConcurrencyException)
					throw;

				foreach (var entry in ex.Entries)
				{
					if (refreshMode == RefreshMode.ClientWins) {
						// With ClientWins, the entry's original values are replaced by the current
						// database values. The retry then writes the pending changes over the row
						// without conflicting again.
						entry.OriginalValues.SetValues(entry.GetDatabaseValues());
                    }
					else {
                        // Any other mode discards the local changes for this entry by reloading it
                        // from the database.
                        entry.Reload();
                    }
				}

				return SaveChanges();
			}
		}


		public ArchiveContext() : base("name=ArchiveContext")
		{
		}

		/// <summary>
		/// Passing true makes the context own the connection and dispose it together with the
		/// context.
		/// </summary>
		public ArchiveContext(string connectionString) : base(GetDbConnection(connectionString), true)
		{
		}

		private static DbConnection GetDbConnection(string connectionString)
		{
			// The match is case-insensitive, so "Provider=Microsoft.Jet.OLEDB.4.0;Data
			// Source=a.mdb" takes this branch. Jet connections are opened here, while the MySQL
			// and SQL Server connections below are returned closed.
			if (connectionString.IndexOf("Microsoft.Jet.OLEDB", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				var cn = new JetConnection();
				cn.ConnectionString = connectionString;
				cn.Open();
				return cn;
			}

			var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			if (builder.TryGetValue("Provider", out object provider) && string.Equals(provider as string, "MySql", StringComparison.OrdinalIgnoreCase))
			{
				// The Provider key is dropped, so the MySQL connection receives the string without
				// it.
				builder.Remove("Provider");
				ArchiveDbConfiguration.MapMariaDbCharsets();
				return new MySql.Data.MySqlClient.MySqlConnection(builder.ConnectionString);
			}

	        return new SqlConnection(connectionString);
	    }

        /// <summary>
        /// Returns true only when a connection can be built and opened. Any exception yields false,
        /// including the NullReferenceException from a null string or a parse error from a
        /// malformed one. The using block disposes the connection in every case, including a Jet
        /// connection that GetDbConnection already opened.
        /// </summary>
        public static bool TestConnection(string connectionString)
        {
            try
            {
                using (var conn = GetDbConnection(connectionString))
                {
                    if (conn.State != System.Data.ConnectionState.Open)
                        conn.Open();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public DbSet<Patient> Patients { get; set; }
        public DbSet<Exam> Exams { get; set; }
        public DbSet<ExamFile> ExamFiles { get; set; }
        public DbSet<ExamFileType> ExamFileTypes { get; set; }
        public DbSet<Marker> Markers { get; set; }
        public DbSet<Storage> Storages { get; set; }
        public DbSet<DoctorTechnician> DoctorTechnicians { get; set; }
        public DbSet<HospitalDepartment> HospitalDepartments { get; set; }
        public DbSet<City> Cities { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<Province> Provinces { get; set; }
        public DbSet<DbInfo> DbInfos { get; set; }

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			// Without this convention, tables are named after the entity types unless a map says
			// otherwise, for example Patient rather than Patients.
			modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();

			// Add the entity configurations
			modelBuilder.Configurations.Add(new PatientMap());
            modelBuilder.Configurations.Add(new ExamMap());
            modelBuilder.Configurations.Add(new ExamFileMap());
            modelBuilder.Configurations.Add(new ExamFileTypeMap());
            modelBuilder.Configurations.Add(new MarkerMap());
            modelBuilder.Configurations.Add(new StorageMap());
            modelBuilder.Configurations.Add(new CityMap());
            modelBuilder.Configurations.Add(new CountryMap());
            modelBuilder.Configurations.Add(new ProvinceMap());
            modelBuilder.Configurations.Add(new DoctorTechnicianMap());
            modelBuilder.Configurations.Add(new HospitalDepartmentMap());
            modelBuilder.Configurations.Add(new DbInfoMap());

        }
	}
}
