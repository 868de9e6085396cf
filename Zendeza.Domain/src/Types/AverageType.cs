/*
 * Averaging modes; Normal is zero and Unknown, the last member, is 2.
 */
namespace Zendeza.Domain.Types
{
    public enum AverageType
    {
        Normal,
        Weighted,
        Unknown,
    }
}
