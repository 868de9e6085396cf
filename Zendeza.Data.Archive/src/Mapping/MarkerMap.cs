/*
 * Maps Marker to table T_Marker, with ID stored in ID_Marker as the key and Name in the Marker
 * column.
 */
#region Using Directives

using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

#endregion

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Marker entity mapping class
    /// </summary>
    internal class MarkerMap : EntityTypeConfiguration<Marker>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public MarkerMap()
        {
            // base mapping
            ToTable("T_Marker");
            // The same column name, ID_Marker, holds MarkerID in both ExamMap and PatientMap.
            Property(t => t.ID).HasColumnName("ID_Marker");
            Property(t => t.Name).HasColumnName("Marker");
            this.HasKey(t => t.ID);
        }

        #endregion
    }
}
