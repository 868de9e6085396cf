/*
 * Marker text kinds; Alphanumeric is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum EventMarkerTextType
    {
        Alphanumeric,
        Numeric,
        Memo,
        FromDefinitionDescription,
        FixedOrDefault,
    }
}
