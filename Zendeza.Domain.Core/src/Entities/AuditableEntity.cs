/*
 * Adds the creation and last-update time and user to an entity with a typed identifier, meeting
 * IAuditableEntity.
 */
using System;

namespace Zendeza.Domain.Core.Entities
{
    public abstract class AuditableEntity<TId> : Entity<TId>, IAuditableEntity
    {
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
    }
}
