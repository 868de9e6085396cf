/*
 * Groups security functions under one ID, with a description of at most 50 characters.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public class T_SecurityMacroFunctions
    {
        public T_SecurityMacroFunctions()
        {
            // An empty set from the start means a new group can take functions at once.
            this.T_SecurityFunctions = new HashSet<T_SecurityFunctions>();
        }
    
        [Key]
        public int ID_MacroFunction { get; set; }
        [Required]
        [StringLength(50)]
        public string Description { get; set; }
    
        public virtual ICollection<T_SecurityFunctions> T_SecurityFunctions { get; set; }
    }
}
