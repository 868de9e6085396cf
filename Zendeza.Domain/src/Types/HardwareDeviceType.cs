/*
 * Hardware device categories; AcquiringDevice is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum HardwareDeviceType
    {
        AcquiringDevice,
        StimulationgDevice,
        CommunicationInterface,
        Accessory,
    }
}
