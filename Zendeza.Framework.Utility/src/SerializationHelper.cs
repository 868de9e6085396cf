using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Reads and writes a marshalled structure at a position of a stream.
    /// </summary>
    /// <typeparam name="T">Structure with a sequential or explicit layout.</typeparam>
    public class SerializationHelper<T> where T : struct
    {
        private readonly SafeStream stream;

        public SerializationHelper(Stream stream)
        {
            this.stream = stream as SafeStream ?? new SafeStream(stream);
            ObjectSize = Marshal.SizeOf(typeof(T));
        }

        /// <summary>
        /// Size in bytes of the marshalled structure.
        /// </summary>
        public int ObjectSize { get; private set; }

        public T SafeRead(long position)
        {
            var buffer = new byte[ObjectSize];
            stream.SafeRead(position, buffer, ObjectSize);
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        public void SafeWrite(T value, long position)
        {
            var buffer = new byte[ObjectSize];
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            stream.SafeWrite(position, buffer, ObjectSize);
        }
    }
}
