/*
 * Archive entity that pairs a numeric ID with a name. ID and Name take part in optimistic
 * concurrency checks, ToString shows the name, and GetCopy returns a shallow member-wise copy.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Zendeza.Domain.Archive.Entities
{
    public sealed class City : ICloneable
    {
        [ConcurrencyCheck]
        public int ID
        {
            get;
            set;
        }

        [ConcurrencyCheck]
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
        public City GetCopy()
        {
            return (City)Clone();
        }
    }
}
