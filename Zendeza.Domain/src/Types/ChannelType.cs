/*
 * Channel kinds from Eeg through Ecg; Eeg is the zero default.
 */
namespace Zendeza.Domain.Types
{
    public enum ChannelType
    {
        Eeg,
        Polygraphic,
        Marker,
        Oxymeter,
        Ecg,
    }
}
