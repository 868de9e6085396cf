using System;
using System.Collections.Generic;
using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Domain.Core.Entities
{
    /// <summary>
    /// Base of the entities that carry a typed identifier. Two entities are equal when they are of
    /// the same type and have the same, non-default identifier; a transient entity (default ID) is
    /// equal only to itself.
    /// </summary>
    public abstract class Entity<TId> : EntityBase
    {
        public TId ID { get; set; }

        protected Entity() { }

        public bool IsTransient() => EqualityComparer<TId>.Default.Equals(ID, default(TId));

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (!(obj is Entity<TId> other) || other.GetType() != GetType()) return false;
            if (IsTransient() || other.IsTransient()) return false;
            return EqualityComparer<TId>.Default.Equals(ID, other.ID);
        }

        public override int GetHashCode() => IsTransient() ? base.GetHashCode() : GetType().GetHashCode() ^ ID.GetHashCode();
    }
}
