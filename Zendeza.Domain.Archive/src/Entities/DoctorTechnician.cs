/*
 * Describes a doctor or technician by title, names and two flags, with value equality for
 * comparing staff records. Equality and the hash code use the same four fields: first name, last
 * name, IsDoctor and IsInternal. ID and Title therefore never affect either of them. GetCopy
 * returns a shallow copy.
 */
using System;



namespace Zendeza.Domain.Archive.Entities
{
    public sealed class DoctorTechnician : IEquatable<DoctorTechnician>, ICloneable
    {
        public int ID
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string FirstName
        {
            get;
            set;
        }

        public string LastName
        {
            get;
            set;
        }

        public bool IsDoctor
        {
            get;
            set;
        }

        public bool IsInternal
        {
            get;
            set;
        }

        public override string ToString()
        {
            // An empty title is left out. Title "Dr" with names "Ann" and "Lee" gives "Dr Ann
            // Lee", while an empty title gives "Ann Lee".
            return (Title != "" ? Title + ' ' : "") + FirstName + ' ' + LastName;
        }

        public bool Equals(DoctorTechnician other)
        {
            if (other is null) return false;
            if (this.FirstName != other.FirstName)
                return false;
            if (this.LastName != other.LastName)
                return false;
            if (this.IsDoctor != other.IsDoctor)
                return false;
            if (this.IsInternal != other.IsInternal)
                return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            DoctorTechnician other = obj as DoctorTechnician;
            if (other is null) return false;
            return Equals(other);
        }

        /// <summary>
        /// Starts at 17 and folds in each field by multiplying by 23 and adding its hash. Null
        /// names are skipped, so equal records with null names still get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 17;
            if (FirstName != null)
                result = result * 23 + FirstName.GetHashCode();
            if (LastName != null)
                result = result * 23 + LastName.GetHashCode();
            result = result * 23 + IsDoctor.GetHashCode();
            result = result * 23 + IsInternal.GetHashCode();
            return result;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
        public DoctorTechnician GetCopy()
        {
            return (DoctorTechnician)Clone();
        }
    }
}
