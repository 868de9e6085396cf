/*
 * Archive entity holding a country's ID and name. ToString yields the name, and GetCopy returns a
 * shallow member-wise copy typed as Country.
 */
using System;

namespace Zendeza.Domain.Archive.Entities
{
    public sealed class Country : ICloneable
    {
        public int ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
        public override string ToString()
        {
            return Name;
        }
        public object Clone()
        {
            return MemberwiseClone();
        }
        public Country GetCopy()
        {
            return (Country)Clone();
        }
    }
}
