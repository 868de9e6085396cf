/*
 * Maps HospitalDepartment to table T_Hosp_Dep, keyed by the ID_Hosp_Dep column, with the name read
 * from Hosp_Dep.
 */
#region Using Directives

using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

#endregion

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// HospitalDepartment entity mapping class
    /// </summary>
    internal class HospitalDepartmentMap : EntityTypeConfiguration<HospitalDepartment>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public HospitalDepartmentMap()
        {
            // base mapping
            ToTable("T_Hosp_Dep");
            // PatientMap uses this same column name for HospitalDepartmentID, though neither map
            // sets up a relationship.
            Property(t => t.ID).HasColumnName("ID_Hosp_Dep");
            Property(t => t.Name).HasColumnName("Hosp_Dep");
            this.HasKey(t => t.ID);
        }

        #endregion
    }
}
