/*
 * Configures Entity Framework to map ExamFileType entities onto table T_File_Type, with ID as the
 * key in column ID_Type. Most columns carry a File_ prefix that the property names drop.
 */
using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Data.Archive.Mapping
{
    class ExamFileTypeMap : EntityTypeConfiguration<ExamFileType>
    {
        public ExamFileTypeMap()
        {
            ToTable("T_File_Type");

            this.Property(p => p.ID).HasColumnName("ID_Type");
            this.Property(p => p.Type).HasColumnName("File_Type");
            this.Property(p => p.Primary).HasColumnName("File_Primary");
            this.Property(p => p.Priority).HasColumnName("File_Priority");
            this.Property(p => p.IsVisible).HasColumnName("File_Visible");
            // File_Exclude and File_App keep the column name as the property name, unlike their
            // neighbours.
            this.Property(p => p.File_Exclude).HasColumnName("File_Exclude");
            this.Property(p => p.File_App).HasColumnName("File_App");
            this.Property(p => p.Prefix).HasColumnName("File_Prefix");
            this.Property(p => p.Extension).HasColumnName("File_Ext");
            this.HasKey(f => f.ID);
        }
    }
}
