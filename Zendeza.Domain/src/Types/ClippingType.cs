/*
 * Clipping modes; None is zero and Auto is one.
 */
namespace Zendeza.Domain.Types
{
    public enum ClippingType
    {
        None,
        Auto,
    }
}
