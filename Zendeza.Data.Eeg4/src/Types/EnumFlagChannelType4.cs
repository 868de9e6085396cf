/*
 * Byte-sized flag set in which Monopolar is zero, meaning no bits set, so HasFlag(Monopolar) is
 * always true.
 */
using System;

namespace Zendeza.Data.Eeg4.Types
{
    [Flags]
    enum EnumFlagChannelType4 : byte
    {
        Monopolar = 0x00,
        Bipolar = 0x01,
        Marker = 0x02,
        Oxymeter = 0x04,
        Dc16 = 0x08,
        BipolarToEeg = 0x10,
        Button = 0x20,
        Finometer = 0x40
    }
}
