/*
 * Entity Framework 6 context over the exchange database, exposing the version, request and patient
 * exchange tables, with table names taken unpluralized from the type names. Unlike the archive
 * context, it does no provider detection.
 */
using System.Collections.Generic;
using Zendeza.Domain.Archive.Entities;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using Zendeza.Domain.Core;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Archive;
using System.Data.SqlClient;
using IntermediateEntities = Zendeza.Data.Archive.IntermediateEntities.OrderRequest;

namespace Zendeza.Data.Archive
{
    public class ExchangeContext : DbContext
    {
        public ExchangeContext()
            : base("name=ExchangeContext")
        {
        }

        /// <summary>
        /// The string goes straight to DbContext, which accepts either a full connection string or
        /// a "name=" configuration entry.
        /// </summary>
        public ExchangeContext(string connectionString)
            : base(connectionString)
        {
        }
        public DbSet<IntermediateEntities.OrderRequest.T_DBVersion> T_DBVersions { get; set; }
        public DbSet<IntermediateEntities.OrderRequest.T_RequestExchange> T_Exchanges { get; set; }
        public DbSet<IntermediateEntities.OrderRequest.T_PatientExchange> T_PatientExchanges { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
        }
    }
}
