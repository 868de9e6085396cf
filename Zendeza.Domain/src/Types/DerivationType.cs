/*
 * Derivation kinds; NotPresent is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum DerivationType
    {
        NotPresent,
        ReferenceReference,
        ReferenceNotInv,
        InvReference,
        InvNotInv,
        GeneratedMarker
    }
}
