/*
 * Holds a single free-text value, with no key or validation attributes declared.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.OrderRequest
{
    public class T_DBVersion
    {
        public string FreeText { get; set; }
    }
}
