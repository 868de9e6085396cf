/*
 * Scale kinds: linear, logarithmic or decibel; Linear is zero.
 */
namespace Zendeza.Domain.Types
{
    public enum ScaleType
    {
        Linear,
        Logarithmic,
        Decibel,
    }
}
