/*
 * A text note tied to an absolute point in time, with auditing from its base class.
 */
using Zendeza.Domain.Core.Entities;
using System;

namespace Zendeza.Domain.Entities
{
    public sealed class Note : AuditableEntity<long>
    {
        public string Text { get; set; }
        public DateTime Position { get; set; }
        public Note() {}
    }
}
