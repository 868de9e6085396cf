/*
 * A security role with an ID, a description and a flag that marks it locked.
 */
namespace Zendeza.Domain.Archive.Entities.User
{
    using System;

    public class SecurityRole
    {
        public Int64 ID { get; set; }
        public String Description { get; set; }
        public bool IsLocked { get; set; }
    }
}
