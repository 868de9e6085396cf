/*
 * Unlike the OrderRequest T_DBVersion, the text itself is the key, limited to 100 characters.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User
{
    using System.ComponentModel.DataAnnotations;
    
    public class T_DBVersion
    {
        [Key]
        [StringLength(100)]
        public string FreeText { get; set; }
    }
}
