using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Maps the Country class to its table in the db.
    /// </summary>
    class CountryMap : EntityTypeConfiguration<Country>
    {
        public CountryMap()
        {
            ToTable("T_Country");            
            Property(t => t.ID).HasColumnName("ID_Country");
            Property(t => t.Name).HasColumnName("Country");        
            HasKey(t => t.ID);
          
        }
    }
}
