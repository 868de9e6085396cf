/*
 * Reads one Order3 record at the descriptor's offset and returns its first acquiredChannels order
 * entries as ints.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal static class OrderSerializer3
    {
        public static List<int> Deserialize(SafeStream stream, Descriptor4 descriptor4, int acquiredChannels)
        {
            // An offset of 0 is treated as a missing order area and throws before anything is
            // read.
            if (descriptor4.Offset == 0) throw new InvalidDataException("OrderSerializer3->Deserialize failed: order descriptor isn't invalid (offset = 0)");

            return new SerializationHelper<Order3>(stream)
                .SafeRead(descriptor4.Offset)
                .OrderArray
                .Take(acquiredChannels)
                .Select(i => (int) i)
                .ToList();
        }
    }
}
