/*
 * Configures Entity Framework to map ExamFile entities onto table T_File, naming the column for
 * each stored property. It declares ID as the key, held in column ID_Exam. It excludes five
 * properties from the model so that they exist only in memory.
 */
using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Data.Archive.Mapping
{
    class ExamFileMap : EntityTypeConfiguration<ExamFile>
    {
        public ExamFileMap()
        {
            ToTable("T_File");


            // The entity key ID is stored in ID_Exam, while ExamID is a separate column, ID_Multi,
            // so the two must not be confused when writing queries.
            this.Property(f => f.ID).HasColumnName("ID_Exam");
            this.Property(f => f.ExamID).HasColumnName("ID_Multi");
            this.Property(t => t.StorageID).HasColumnName("ID_Storage");
            this.Property(t => t.Primary).HasColumnName("Primary");
            // The foreign-key style IDs here are plain scalar mappings; no navigation or
            // relationship is configured in this class.
            this.Property(t => t.ExamFileTypeID).HasColumnName("ID_Type");
            this.Property(t => t.Date).HasColumnName("Date");
            this.Property(t => t.TechnicianID).HasColumnName("ID_Tech");
            this.Property(t => t.DoctorID).HasColumnName("ID_Doc");
            this.Property(t => t.ReqDoctorID).HasColumnName("ID_Doc_Req");
            this.Property(t => t.HospitalDepartmentID).HasColumnName("ID_Hosp_Dep");
            this.Property(t => t.Duration).HasColumnName("Duration");
            this.Property(t => t.PathLocal).HasColumnName("Path_Local");
            this.Property(t => t.PathArchive).HasColumnName("Path_Archive");
            this.Property(t => t.FileDateLastModify).HasColumnName("FileDateLastModify");
            this.Property(t => t.FileLen).HasColumnName("FileLen");
            this.Property(t => t.Comment).HasColumnName("Comment");
            this.Property(t => t.UsedByResource).HasColumnName("Used_By");
            this.HasKey(f => f.ID);

            // These properties are ignored, so Entity Framework never reads or writes them, and
            // they keep whatever value the code sets at runtime.
            this.Ignore(f => f.FullPath);
            this.Ignore(f => f.TempFullPath);
            this.Ignore(f => f.TempID);
            this.Ignore(f => f.IsConnected);
            this.Ignore(f => f.CanOpen);
        }
    }
}
