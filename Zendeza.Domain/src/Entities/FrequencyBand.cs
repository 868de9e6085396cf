/*
 * Describes a named frequency range with lower bound Inf and upper bound Sup, plus flags for
 * predefined and archived status. Equality and hashing use only Name, Inf and Sup, so two bands
 * with the same name and bounds match whatever their ID, IsPredefined or ArchivedStatusType.
 */
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;

namespace Zendeza.Domain.Entities
{
    public class FrequencyBand : Entity<Guid>, IEquatable<FrequencyBand>
    {
        public Decimal Inf { get; set; }

        public Decimal Sup { get; set; }

        public String Name { get; set; }

        public Boolean IsPredefined { get; set; }

        public ArchivedStatusType ArchivedStatusType { get; set; }

        /// <summary>
        /// Does not set ArchivedStatusType, so it keeps the enum's default value rather than the
        /// External value the parameterless constructor assigns.
        /// </summary>
        public FrequencyBand(String name, decimal inf, decimal sup, bool isPredefined)
        {
            Name = name;
            Inf = inf;
            Sup = sup;
            IsPredefined = isPredefined;
        }

        public FrequencyBand()
        {
            ArchivedStatusType = ArchivedStatusType.External;
        }

        /// <summary>
        /// A shallow copy returned already typed. The class does not implement ICloneable.
        /// </summary>
        public FrequencyBand Clone()
        {
            return MemberwiseClone() as FrequencyBand;
        }

        public override Boolean Equals(Object other)
        {
            return Equals(other as FrequencyBand);
        }

        /// <summary>
        /// Name is compared ordinally and is case-sensitive. Inf and Sup use decimal equality, so
        /// 8.0 and 8.00 count as equal.
        /// </summary>
        public Boolean Equals(FrequencyBand other)
        {
            if (other is null)
            {
                return false;
            }

            // Comparing an instance with itself returns true right away, before any field is
            // checked.
            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (Name != other.Name)
            {
                return false;
            }

            if (Inf != other.Inf)
            {
                return false;
            }

            if (Sup != other.Sup)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares, which keeps the two consistent.
        /// </summary>
        public override Int32 GetHashCode()
        {
            unchecked
            {
                Int32 hashCode = -2008886843;

                const Int32 prime = -1521134295;

                hashCode = hashCode * prime + Inf.GetHashCode();
                hashCode = hashCode * prime + Sup.GetHashCode();
                hashCode = hashCode * prime + EqualityComparer<String>.Default.GetHashCode(Name);

                return hashCode;
            }
        }
    }
}
