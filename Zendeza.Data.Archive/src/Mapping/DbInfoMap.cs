using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Maps the DbInfo class to its table in the db.
    /// </summary>
    class DbInfoMap : EntityTypeConfiguration<DbInfo>
    {
        public DbInfoMap()
        {
            ToTable("T_DBversion");          
            Property(t => t.AllInfo).HasColumnName("FreeText");
            HasKey(t => t.AllInfo);
                   
        }
    }
}
