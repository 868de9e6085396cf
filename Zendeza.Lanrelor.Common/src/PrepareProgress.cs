/*
 * Carries a Message and a Percentage that report progress.
 */
namespace Zendeza.Lanrelor.Common
{
    public class PrepareProgress
    {
        public string Message { get; set; }

        public int Percentage { get; set; }
    }
}
