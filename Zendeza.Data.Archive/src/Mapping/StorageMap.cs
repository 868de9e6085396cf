/*
 * Maps Storage to table T_Storage, with ID as the key in ID_Storage and Name in the Description
 * column. ArchName, Version and PathStorage are kept out of the model.
 */
#region Using Directives

using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

#endregion

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Storage entity mapping class
    /// </summary>
    internal class StorageMap : EntityTypeConfiguration<Storage>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public StorageMap()
        {
            // base mapping
            ToTable("T_Storage");
            Property(t => t.ID).HasColumnName("ID_Storage");
            Property(t => t.Name).HasColumnName("Description");
            this.HasKey(t => t.ID);

            // additional mapping
            Ignore(f => f.ArchName);
            // Like ArchName, Version and PathStorage get no column, so values set on them are lost
            // when an entity is saved and reloaded.
            Ignore(f => f.Version);
            Ignore(f => f.PathStorage);
        }

        #endregion
    }
}
