/*
 * Configures how Entity Framework stores Exam: in table T_Exam, with each property's column name
 * set and ID as the key. IsConnected is left out of the model. The constructor does all the work,
 * and it takes effect only once an instance is added to the model builder's configurations.
 */
#region Using Directives

using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

#endregion

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Exam entity mapping class
    /// </summary>
    internal class ExamMap : EntityTypeConfiguration<Exam>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ExamMap()
        {
            // base mapping
            ToTable("T_Exam");
            Property(t => t.ID).HasColumnName("ID_Multi");
            Property(t => t.PatientID).HasColumnName("ID_Patient");
            Property(t => t.MarkerID).HasColumnName("ID_Marker");
            Property(t => t.Comment).HasColumnName("Comment");
            Property(t => t.Code).HasColumnName("Code");
            // The rv column names differ from the property names only in case, and they are set
            // here explicitly.
            Property(t => t.Rv_1).HasColumnName("rv_1");
            Property(t => t.Rv_2).HasColumnName("rv_2");
            Property(t => t.Rv_3).HasColumnName("rv_3");
            Property(t => t.Rv_4).HasColumnName("rv_4");
            Property(t => t.Rv_5).HasColumnName("rv_5");
            Property(t => t.Rv_6).HasColumnName("rv_6");
            Property(t => t.Rv_7).HasColumnName("rv_7");
            Property(t => t.Rv_8).HasColumnName("rv_8");
            this.HasKey(t => t.ID);

            // additional mapping
            Ignore(f => f.IsConnected);
        }

        #endregion
    }
}
