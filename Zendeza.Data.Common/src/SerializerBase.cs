/*
 * Static helpers that bracket serialization of a list of Guid-keyed auditable entities.
 * PrepareEntitiesToSerialize runs first: it reports whether anything needs writing, drops deleted
 * entries, and stamps IDs and audit fields. PrepareEntitiesAfterSerialization then marks every
 * remaining entity Unchanged.
 */
using System;
using System.Collections.Generic;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Common
{
    public abstract class SerializerBase<T>
        where T : AuditableEntity<Guid>
    {
        public static bool PrepareEntitiesToSerialize(List<T> t)
        {
            if (t == null)
                return false;
            // This returns false when every entity is Unchanged, which includes an empty list, so
            // callers can skip the write.
            if (!t.Exists(n => n.EntityStatus != EntityStatus.Unchanged))
                return false;

            // Deleted entries are removed from the caller's own list, not from a copy.
            t.RemoveAll(n => n.EntityStatus == EntityStatus.Deleted);

            var configuration = IocServiceContainer.GetService<UserManagerService>();
            foreach (T auditable in t)
            {
                if (auditable.IsTransient())
                    auditable.ID = Guid.NewGuid();
                if (auditable is IAuditableEntity auditableEntity)
                {
                    var username = configuration.Username;
                    // The time is read once per entity, so entities in one batch can get slightly
                    // different stamps.
                    var utcNow = DateTime.UtcNow;
                    if (auditable.EntityStatus == EntityStatus.New)
                    {
                        auditableEntity.CreatedBy = username;
                        auditableEntity.CreatedDate = utcNow;
                    }
                    // A New entity gets both its created and its updated stamps, with the same
                    // values.
                    if (auditable.EntityStatus == EntityStatus.New ||
                        auditable.EntityStatus == EntityStatus.Modified)
                    {
                        auditableEntity.UpdatedBy = username;
                        auditableEntity.UpdatedDate = utcNow;
                    }
                }
            }
            return true;
        }

        public static void PrepareEntitiesAfterSerialization(List<T> t)
        {
            foreach (T type in t)
                type.EntityStatus = EntityStatus.Unchanged;
        }
    }
}
