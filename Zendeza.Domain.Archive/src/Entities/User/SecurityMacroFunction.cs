/*
 * A security macro-function, identified by ID and described by Description.
 */
namespace Zendeza.Domain.Archive.Entities.User
{
    using System;

    public class SecurityMacroFunction
    {
        public Int64 ID { get; set; }
        public String Description { get; set; }
    }
}
