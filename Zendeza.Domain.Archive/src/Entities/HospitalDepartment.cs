/*
 * Holds a hospital department whose equality and hash both rest on Name alone, so two departments
 * with different IDs but the same name compare equal and fall into the same hash bucket.
 */
using System;

namespace Zendeza.Domain.Archive.Entities
{
    public sealed class HospitalDepartment : ICloneable
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public bool Equals(HospitalDepartment other)
        {
            if (other == null) return false;

            return this.Name == other.Name;
        }


        public override bool Equals(Object obj)
        {
            HospitalDepartment otherHospitalDepartment = obj as HospitalDepartment;
            if (otherHospitalDepartment == null)
                return false;
            else
                return Equals(otherHospitalDepartment);
        }

        public override int GetHashCode()
        {
            // With a null Name the hash stays 17, which matches Equals, where two null names
            // compare equal.
            int hash = 17;
            if (Name != null)
                hash = hash * 23 + Name.GetHashCode();
            return hash;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public HospitalDepartment GetCopy()
        {
            return (HospitalDepartment)this.Clone();
        }
    }
}
