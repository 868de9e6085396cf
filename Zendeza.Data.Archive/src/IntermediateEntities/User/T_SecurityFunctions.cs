/*
 * A security function row that belongs to one macro function through ID_MacroFunction and relates
 * to many roles, while the roles in turn hold collections of their functions.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public class T_SecurityFunctions
    {
        public T_SecurityFunctions()
        {
            // Starts empty, so roles can be added to a new function without a null check.
            this.T_SecurityRoles = new HashSet<T_SecurityRoles>();
        }
    
        [Key]
        public int ID_Function { get; set; }
        [Required]
        [StringLength(150)]
        public string FunctionName { get; set; }
        public int ID_MacroFunction { get; set; }
    
        public virtual T_SecurityMacroFunctions T_SecurityMacroFunctions { get; set; }
        public virtual ICollection<T_SecurityRoles> T_SecurityRoles { get; set; }
    }
}
