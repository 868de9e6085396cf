/*
 * A role row with a lock flag, linked on one side to its users and on the other to its security
 * functions.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public class T_SecurityRoles
    {
        public T_SecurityRoles()
        {
            // Both collections start empty, so a new role can take users and functions without
            // null checks.
            this.T_GenericUser = new HashSet<T_GenericUser>();
            this.T_SecurityFunctions = new HashSet<T_SecurityFunctions>();
        }
    
        [Key]
        public int ID_Role { get; set; }
        [Required]
        [StringLength(50)]
        public string RoleName { get; set; }
        public bool IsLocked { get; set; }
    
        public virtual ICollection<T_GenericUser> T_GenericUser { get; set; }
        public virtual ICollection<T_SecurityFunctions> T_SecurityFunctions { get; set; }
    }
}
