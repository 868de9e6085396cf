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
    }
}
