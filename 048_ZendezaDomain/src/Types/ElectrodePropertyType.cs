namespace Zendeza.Domain.Types
{
    public enum ElectrodePropertyType
    {
        Unknown,
        Eeg,
        Eog,
        Emg,
        EcgBeat,
        PngRsp,
        DcPulse,
        SpO2SaO2,
        Ac,
        SEeg,
        Ecog,
        Micro,
        Marker,
    }
}
