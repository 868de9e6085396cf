/*
 * One row per ID, holding a required password string of at most 64 characters.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User
{
    using System.ComponentModel.DataAnnotations;
    
    public class T_AdminPassword
    {
        [Key]
        public int ID_AdminPasswd { get; set; }

        [Required]
        [StringLength(64)]
        public string Admin_Passwd { get; set; }
    }
}
