/*
 * Base for stream serializers: holds the SafeStream they read and write, and rejects null at
 * construction.
 */
using Zendeza.Framework.Utility;
using System;

namespace Zendeza.Data.Eeg4.Serializers
{
    public class StreamSerializerBase
    {
        protected readonly SafeStream stream;

        public StreamSerializerBase(SafeStream stream)
        {
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }
    }
}
