/*
 * Configures Entity Framework to read and write DoctorTechnician entities in table T_Doc_Tech,
 * with ID as the key in column ID_Doc_Tech. Each property goes to a column whose name differs from
 * the property name in most cases.
 */
using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Maps the DoctorTechnician class to its table in the db.
    /// </summary>
    class DoctorTechnicianMap : EntityTypeConfiguration<DoctorTechnician>
    {
        public DoctorTechnicianMap()
        {
            ToTable("T_Doc_Tech");            
            Property(t => t.ID).HasColumnName("ID_Doc_Tech");
            Property(t => t.Title).HasColumnName("Title");
            Property(t => t.FirstName).HasColumnName("F_Name");      
            Property(t => t.LastName).HasColumnName("L_Name");
            // The IsDoctor and IsInternal flags live in columns Doc_Tech and Int_Ext, so queries
            // on the flags go through these columns.
            Property(t => t.IsDoctor).HasColumnName("Doc_Tech");
            Property(t => t.IsInternal).HasColumnName("Int_Ext");
            HasKey(t => t.ID);
          
        }
    }
}
