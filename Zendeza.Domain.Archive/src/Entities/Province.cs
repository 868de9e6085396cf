/*
 * Names a province by ID and Name; ToString shows the name and GetCopy returns a shallow copy
 * whose fields are all an int or an immutable string.
 */
using System;

namespace Zendeza.Domain.Archive.Entities
{
    public sealed class Province : ICloneable
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return (Name);
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public Province GetCopy()
        {
            return (Province)this.Clone();
        }
    }
}
