/*
 * Holds a user account tied to a security role through RoleID and the Role navigation property,
 * and keyed by UserName.
 */
namespace Zendeza.Domain.Archive.Entities.User
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class GenericUser
    {
        public virtual SecurityRole Role { get; set; }
        public int RoleID { get; set; }

        /// <summary>
        /// The data-annotations Key attribute makes UserName, not a numeric ID, the primary key, so
        /// each user name must be unique.
        /// </summary>
        [Key]
        public string UserName { get; set; }

        public string UserPassword { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public DateTime BirthDate { get; set; }
        public string Title { get; set; }
        public bool DochTech { get; set; }
        public bool IntExt { get; set; }

        /* Internal: *************/
        public string RoleBits { get; set; }
        public string DecryptedUserPassword { get; set; }
    }
}
