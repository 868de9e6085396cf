/*
 * Contract for entities that record who created and last updated them, and when.
 */
using System;

namespace Zendeza.Domain.Core.Entities
{
    public interface IAuditableEntity
    {
        DateTime CreatedDate { get; set; }
        string CreatedBy { get; set; }
        DateTime UpdatedDate { get; set; }
        string UpdatedBy { get; set; }
    }
}
