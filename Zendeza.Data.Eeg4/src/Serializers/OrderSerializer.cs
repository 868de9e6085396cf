/*
 * Reads one Order4 record at the descriptor's offset and returns the first acquiredChannels
 * entries of its order array as ints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal static class OrderSerializer
    {
        public static List<int> Deserialize(SafeStream stream, Descriptor4 descriptor4, int acquiredChannels)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            // Take returns fewer entries when the array is shorter than acquiredChannels.
            return new SerializationHelper<Order4>(stream)
                .SafeRead(descriptor4.Offset)
                .OrderArray
                .Take(acquiredChannels)
                .Select(i => (int)i)
                .ToList();
        }
    }
}
