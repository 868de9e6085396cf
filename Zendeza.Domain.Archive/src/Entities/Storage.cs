/*
 * Describes a storage archive and the location of its Access database; equality and hashing both
 * use ID and Name, so the two stay consistent.
 */
using System;

namespace Zendeza.Domain.Archive.Entities
{
    public sealed class Storage : IEquatable<Storage>, ICloneable
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string ArchName { get; set; }
        public string Version { get; set; }
        public string PathStorage { get; set; }

        public string ConnectionString
        {
            get
            {
                // PathStorage is concatenated directly, so it must end with a separator: "C:\Sto\"
                // gives "...Data Source=C:\Sto\Storage System98.mdb".
                return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + this.PathStorage + "Storage System98.mdb";
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public bool Equals(Storage other)
        {
            if (other == null) return false;

            // Name is compared ordinally and case-sensitively; Version, ArchName and PathStorage
            // play no part.
            if (this.ID != other.ID) return false;
            if (this.Name != other.Name) return false;

            return true;
        }

        public override bool Equals(Object obj)
        {
            Storage otherHospitalDepartment = obj as Storage;
            if (otherHospitalDepartment == null)
                return false;
            else
                return Equals(otherHospitalDepartment);
        }

        public override int GetHashCode()
        {
            // Example: ID 5 and a null Name give ((391 + 5) * 23) + 0 = 9108, because an int
            // hashes to its own value.
            return (((17 * 23) + this.ID.GetHashCode()) * 23 + (this.Name == null ? 0 : this.Name.GetHashCode()));
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public Storage GetCopy()
        {
            return (Storage)this.Clone();
        }
    }
}
