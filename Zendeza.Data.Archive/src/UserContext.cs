/*
 * Entity Framework context for the user and security tables. The parameterless constructor takes
 * its connection from the configuration entry named UserContext, and the other constructor takes
 * the connection string it is given. OnModelCreating adds the two relationships the sets alone
 * don't express.
 */
using System.Data.Entity;
using Zendeza.Data.Archive.IntermediateEntities.User;
using Zendeza.Domain.Archive.Entities.User;

namespace Zendeza.Data.Archive
{
    public class UserContext : DbContext
    {
        #region ctors

        public UserContext() : base("name=UserContext")
        {}

        public UserContext(string connectionString) : base(connectionString)
        {
        }
        #endregion


        #region Tables

        public virtual DbSet<T_AdminPassword> T_AdminPassword { get; set; }
        public virtual DbSet<T_GenericUser> T_GenericUser { get; set; }
        public virtual DbSet<GenericUser> GenericUser { get; set; }
        public virtual DbSet<T_GenPasswords> T_GenPasswords { get; set; }
        public virtual DbSet<T_SecurityFunctions> T_SecurityFunctions { get; set; }
        public virtual DbSet<T_SecurityMacroFunctions> T_SecurityMacroFunctions { get; set; }
        public virtual DbSet<T_SecurityRoles> T_SecurityRoles { get; set; }

        public virtual DbSet<T_DBVersion> T_DBVersion { get; set; }

        #endregion

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Functions and roles are many-to-many through join table T_SecurityRolesFunctions,
            // with ID_Function on the function side and ID_Role on the role side.
            modelBuilder.Entity<T_SecurityFunctions>()
                .HasMany(e => e.T_SecurityRoles)
                .WithMany(e => e.T_SecurityFunctions)
                .Map(m => m.ToTable("T_SecurityRolesFunctions").MapLeftKey("ID_Function").MapRightKey("ID_Role"));

            // Every T_GenericUser must have a role, linked through its Access_Type foreign key,
            // and a role can have many users.
            modelBuilder.Entity<T_SecurityRoles>()
                .HasMany(e => e.T_GenericUser)
                .WithRequired(e => e.T_SecurityRoles)
                .HasForeignKey(e => e.Access_Type);
        }
    }
}
