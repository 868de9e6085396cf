/*
 * Maps Province to table T_Province, storing ID in ID_Province as the key and Name in the Province
 * column.
 */
#region Using Directives

using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

#endregion

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Province entity mapping class
    /// </summary>
    internal class ProvinceMap : EntityTypeConfiguration<Province>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ProvinceMap()
        {
            // base mapping
            ToTable("T_Province");
            // PatientMap stores ProvinceID in a column of this same name.
            Property(t => t.ID).HasColumnName("ID_Province");
            Property(t => t.Name).HasColumnName("Province");
            this.HasKey(t => t.ID);
        }

        #endregion
    }
}
