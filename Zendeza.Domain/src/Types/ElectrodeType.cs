/*
 * Electrode kinds, fifteen members; G2 is zero, so an unset ElectrodeType field reads as G2.
 */
namespace Zendeza.Domain.Types
{
    public enum ElectrodeType
    {
        G2,
        Monopolar,
        Bipolar,
        Marker,
        Oxymeter,
        DC,
        NotPresent,
        Ecg,
        Phase,
        HZ350001,
        Analog,
        Spectrum,
        Manual,
        Other,
        StimSignal,
    }
}
