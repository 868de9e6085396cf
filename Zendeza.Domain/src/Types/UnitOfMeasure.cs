/*
 * Units for physical values, such as the one ElectrodeAdcConverter stores; Adimensional is zero,
 * so an unset unit reads Adimensional.
 */
namespace Zendeza.Domain.Types
{
    public enum UnitOfMeasure
    {
        Adimensional,
        MicroVolt,
        Percent,
        BeatPerMinute,
        CmH2O,
        MmHg,
        CelsiusDegree,
        MilliVolt,
        Volt,
        Gauss,
        MilliGauss,
        MicroGauss,
        Hertz,
        Millimeters,
        Second,
        Milliseconds
    }
}
