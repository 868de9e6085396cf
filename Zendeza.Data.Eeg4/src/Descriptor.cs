/*
 * Holds an element count and a validity flag, with no logic of its own.
 */
namespace Zendeza.Data.Eeg4
{
    internal class Descriptor
    {
        public int NumberOfElements { get; set; }
        public bool IsValid { get; set; }
    }
}
