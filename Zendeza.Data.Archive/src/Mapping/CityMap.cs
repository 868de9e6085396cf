using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Maps the City class to its table in the db.
    /// </summary>
    class CityMap : EntityTypeConfiguration<City>
    {
        public CityMap()
        {
            ToTable("T_City");            
            Property(t => t.ID).HasColumnName("ID_City");
            Property(t => t.Name).HasColumnName("City");                    
            HasKey(t => t.ID);
          
        }
    }
}
