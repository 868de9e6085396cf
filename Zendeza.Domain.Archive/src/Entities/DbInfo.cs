/*
 * Holds a single free-text string that describes database information.
 */
namespace Zendeza.Domain.Archive.Entities
{
   public class DbInfo
    {
        public string AllInfo
        {
            get; set;
        }
    }
}
